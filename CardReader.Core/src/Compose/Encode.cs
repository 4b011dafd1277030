/*
 * Shared ISO-8859-15 encoding used to read card XML streams and to encrypt, decrypt and write
 * saved card files.
 */
using System.Text;

namespace CardReader.Core.Compose
{
    public static class Encode
    {
        public static Encoding ISO885915 = Encoding.GetEncoding("ISO-8859-15");
    }
}
