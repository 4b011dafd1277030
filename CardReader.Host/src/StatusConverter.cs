/*
 * Binding converter that picks a status image for a trace record. The level is checked first, then
 * exception, HTTP status and kind. The four images are loaded once per converter instance.
 */
using System;
using System.Globalization;
using System.Net;
using System.Web.Http.Tracing;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace CardReader.Host
{
    public class StatusConverter : IValueConverter
    {
        private readonly BitmapImage unknownImage = new BitmapImage(new Uri("pack://application:,,,/CardReader.Host;component/images/Unknown.png"));
        private readonly BitmapImage errorImage = new BitmapImage(new Uri("pack://application:,,,/CardReader.Host;component/images/Error.png"));
        private readonly BitmapImage warningImage = new BitmapImage(new Uri("pack://application:,,,/CardReader.Host;component/images/Warning.png"));
        private readonly BitmapImage successImage = new BitmapImage(new Uri("pack://application:,,,/CardReader.Host;component/images/Success.png"));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TraceRecord)
            {
                var record = value as TraceRecord;
                // Warn maps to the warning image, and Error or Fatal to the error image, whatever
                // else the record holds.
                switch (record.Level)
                {
                    case TraceLevel.Warn:
                        return warningImage;
                    case TraceLevel.Error:
                    case TraceLevel.Fatal:
                        return errorImage;
                    default:
                        // Lower levels are checked in order. An exception gives the error image,
                        // SeeOther gives the unknown image, and a Debug trace gives success. So an
                        // Info record with status SeeOther shows the unknown image.
                        if (record.Exception != null)
                            return errorImage;
                        if (record.Status == HttpStatusCode.SeeOther)
                            return unknownImage;
                        if (record.Level == TraceLevel.Debug && record.Kind == TraceKind.Trace)
                            return successImage;
                        // Any other record, such as Info without an exception, falls through to
                        // null and shows no image.
                        break;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
