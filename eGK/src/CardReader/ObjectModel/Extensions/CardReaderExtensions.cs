/*
 * Helpers that turn card text into typed values and read or write XML attributes. GetShort,
 * GetDate and GetGermanDate return null for null, empty or unparsable input instead of throwing.
 * GetAttributeVersion and GetAttributeDate return null only when the attribute is missing or
 * empty, and throw on malformed text. GetAttribute and FindNode build and look up XML nodes.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace CardReader.ObjectModel.Extensions
{
    public static class CardReaderExtensions
    {
        public static short? GetShort(this string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            short erg;
            if (short.TryParse(text, out erg))
                return erg;
            return null;
        }

        /// <summary>
        /// yyyyMMdd
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DateTime? GetDate(this string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DateTime erg;
            // The input must match yyyyMMdd exactly with the invariant culture, so a seven-digit
            // string or one with separators yields null.
            if (DateTime.TryParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out erg))
                return erg;
            return null;
        }

        public static DateTime? GetGermanDate(this string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            DateTime erg;
            // The same strict parse with the day first (ddMMyyyy), the order used by KVK fields.
            if (DateTime.TryParseExact(text, "ddMMyyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out erg))
                return erg;
            return null;
        }

        public static XAttribute GetAttribute<T>(this T value, string name)
        {
            // Returning null for a null value lets callers pass the result straight into an
            // XElement constructor, which ignores null content, so optional values simply produce
            // no attribute.
            if (value != null)
                return new XAttribute(name, value);
            return null;
        }

        public static Version GetAttributeVersion(this XElement element, string name)
        {
            var text = element.GetAttributeString(name);

            if (!string.IsNullOrEmpty(text))
                return Version.Parse(text);
            return null;

        }

        public static DateTime? GetAttributeDate(this XElement element, string name)
        {
            var text = element.GetAttributeString(name);

            if (!string.IsNullOrEmpty(text))
                return DateTime.Parse(text);
            return null;
        }

        public static string GetAttributeString(this XElement element, string name)
        {
            // The string converts to an XName with no namespace, so only attributes without a
            // namespace can match; the first match wins.
            var attribute = element.Attributes().FirstOrDefault(a=> a.Name == name);

            if (attribute != null)
                return attribute.Value;
            return null;
        }

        public static XElement FindNode(this XDocument document, string nodeName)
        {
            // The match uses the local name only, ignoring namespaces. SingleOrDefault returns
            // null when no element matches and throws when two or more descendants share the name.
            return document.Descendants().SingleOrDefault(p => p.Name.LocalName == nodeName);
        }
    }
}
