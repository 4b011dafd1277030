/*
 * Gathers the static sample documents into one array; entries are the same shared instances, not
 * copies.
 */
using System.Xml.Linq;

namespace CardReader.Dummy
{
    public class Versichertendaten
    {
        public static XDocument[] Dokumente = {
            Musterfrau.Versichertendaten,
            Sigmuntowski.Versichertendaten,
            Sinutkin.Versichertendaten,
            Testmeier.Versichertendaten
        };
    }
}
