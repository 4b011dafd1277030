/*
 * Binding converter that turns a trace record into its display text through GetMessage. Any other
 * value, including null, converts to null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Web.Http.Tracing;
using System.Windows.Data;

namespace CardReader.Host
{
    public class MessageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TraceRecord)
                return (value as TraceRecord).GetMessage();
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
