/*
 * Holds the saved reader choice; the constructor defaults apply when no settings file loads, and
 * Newtonsoft keeps them for any property missing from the JSON.
 */
namespace CardReader.Core.Compose
{
    public class CardReaderSettings : Serializer<CardReaderSettings>
    {
        public string UniqueName { get; set; }
        public ushort ReaderNumber { get; set; }
        public ushort ReaderPortNumber { get; set; }

        public CardReaderSettings()
        {
            UniqueName = "Omnikey";
            ReaderNumber = 1;
            ReaderPortNumber = 150;
        }
    }
}
