/*
 * Builds the list of reader implementations on offer. If any constructor throws, the list falls
 * back to only the test and offline readers.
 */
using CardReader.Core.Devices;
using CardReader.Devices;
using CardReader.Interfaces;
using System;

namespace CardReader.Core.Compose
{
    public class CardReaderLoader
    {
        public CardReaderLoader()
        {
            try
            {
                Devices = new ICardReader[]
                {
                    new TestReader(),
                    new OfflineReader(),
                    new CardStarCOMReader(),
                    new CardStarUSBReader(),
                    new CherryG801502Reader(),
                    new CherryST2000Reader(),
                    new GT90Reader(),
                    new HyperComReader(),
                    new OmnikeyReader(),
                    new OrgaReader(),
                    new ZemoVMLGK2Reader()
                };
            }
            catch (Exception)
            {
                Devices = new ICardReader[]
                {
                    new TestReader(),
                    new OfflineReader()
                };
            }
        }

        /// <summary>
        /// Settable, so the list can be replaced after construction.
        /// </summary>
        public ICardReader[] Devices { get; set; }
    }
}
