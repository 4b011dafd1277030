using System;
using System.Globalization;
using System.Web.Http.Tracing;
using System.Windows.Data;

namespace CardReader.Host
{
    public class VisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the record and values[1] the fallback; warnings, errors and Debug traces
        /// are always shown, all else follows the fallback.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var obj = values.GetValue(0);

            if (obj is TraceRecord)
            {
                var record = obj as TraceRecord;
                switch (record.Level)
                {
                    case TraceLevel.Warn:
                    case TraceLevel.Error:
                    case TraceLevel.Fatal:
                        return true;
                    default:
                        if (record.Level == TraceLevel.Debug && record.Kind == TraceKind.Trace)
                            return true;
                        break;
                }
            }
            return values.GetValue(1);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
