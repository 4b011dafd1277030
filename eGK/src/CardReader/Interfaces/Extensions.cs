/*
 * Derives a card generation number from a Version: 0 for null or all-zero versions, otherwise
 * chosen by the major number.
 */
using System;

namespace CardReader.Interfaces
{
    public static class Extensions
    {
        public static Int16 GetCardGeneration(this Version version)
        {
            if (version == null ||
                version == new Version(0, 0) ||
                version == new Version(0, 0, 0) ||
                version == new Version(0, 0, 0, 0))
            {
                return 0;
            }

            switch (version.Major)
            {
                case 3:
                    return version.Revision != 3 ? (Int16)1 : (Int16)2;
                case 4:
                    return 3;
                default:
                    return 1;
            }
        }
    }
}
