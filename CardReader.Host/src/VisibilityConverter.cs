/*
 * Multi-value converter that returns true for records at level Warn, Error or Fatal and for Debug
 * traces, and otherwise passes the second bound value through unchanged.
 */
using System;
using System.Globalization;
using System.Web.Http.Tracing;
using System.Windows.Data;

namespace CardReader.Host
{
    public class VisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first bound value is expected to be the record. A second value must also be
            // bound, because it is read below.
            var value = values[0];

            if (value is TraceRecord)
            {
                var record = value as TraceRecord;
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
            // For example, an Info record, or a value that is not a record, returns values[1] as
            // given.
            return values[1];
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
