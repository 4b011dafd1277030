/*
 * Resolves reader drivers by name from a single loader that all callers share, created when the
 * class is first used.
 */
using System.Collections.Generic;
using System.Linq;
using CardReader.Interfaces;

namespace CardReader.Core.Compose
{
    public static class ReaderFactory
    {
        private static readonly CardReaderLoader Loader = new CardReaderLoader();

        public static IEnumerable<ICardReader> GetDevices()
        {
            return Loader.Devices;
        }

        public static ICardReader GetDevice(string uniqueName)
        {
            // Returns the first driver whose UniqueName equals uniqueName by an ordinal,
            // case-sensitive comparison, or null if none matches.
            return Loader.Devices.FirstOrDefault(d => d.UniqueName == uniqueName);
        }
    }
}
