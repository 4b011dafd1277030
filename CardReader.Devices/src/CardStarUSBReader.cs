/*
 * Exposes the CardStar USB terminal as an ICardReader exported through MEF, so a composition
 * container can discover it; each operation forwards its arguments unchanged to the matching
 * native call and returns that call's status code.
 */
using System;
using System.ComponentModel.Composition;
using CardReader.Interfaces;

namespace CardReader.Devices {
    [Export(typeof(ICardReader))]
    public class CardStarUSBReader : ICardReader {
        #region ICardReader Members

        public string UniqueName => "CardStar USB";

        public string Description => "Card Star USB" + Environment.NewLine +
                                     "Portnummer im Gerätemanager unter Anschlüsse(COM und LPT) nachschlagen";

        public string Manufacturer => "Celectronic eHealth Division";

        public sbyte Initialize (ushort ctn, ushort port) {
            return CardStarUSB.CT_init (ctn, port);
        }

        public sbyte Data (
            ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr,
            ref byte response) {
            // All ref arguments are passed through by reference, so any values the native call
            // writes back reach this method's caller.
            return CardStarUSB.CT_data (ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);
        }

        public sbyte Close (ushort ctn) {
            return CardStarUSB.CT_close (ctn);
        }

        #endregion
    }
}
