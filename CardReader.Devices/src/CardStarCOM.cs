/*
 * Wraps the native ct_api_com.dll card terminal functions and exposes them through MEF as an
 * ICardReader. CardStarCOMReader forwards each call unchanged to the CardStarCOM imports and
 * returns the library's signed status code. The same ctn number links Initialize, Data and Close
 * for one terminal, so Initialize must run before Data.
 */
using System;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;

namespace CardReader.Devices
{
    internal class CardStarCOM
    {
        [DllImport("ct_api_com.dll", EntryPoint = "CT_init", CharSet = CharSet.Auto)]
        public static extern sbyte CT_init(ushort ctn, ushort port);

        /// <summary>
        /// Each ref byte passes the address of one byte, so callers pass a buffer's first element:
        /// the library reads lenc command bytes and writes response bytes from there. lenr carries
        /// the buffer size in and the response length out.
        /// </summary>
        [DllImport("ct_api_com.dll", EntryPoint = "CT_data", CharSet = CharSet.Auto)]
        public static extern sbyte CT_data(
            ushort ctn,
            ref byte dad,
            ref byte sad,
            ushort lenc,
            ref byte command,
            ref ushort lenr,
            ref byte response
            );

        [DllImport("ct_api_com.dll", EntryPoint = "CT_close", CharSet = CharSet.Auto)]
        public static extern sbyte CT_close(ushort ctn);
    }

    /// <summary>
    /// MEF discovers this class through the export and supplies it wherever an ICardReader is
    /// imported.
    /// </summary>
    [Export(typeof(CardReader.Interfaces.ICardReader))]
    public class CardStarCOMReader : CardReader.Interfaces.ICardReader
    {
        public string UniqueName
        {
            get
            {
                return "CardStar COM";
            }
        }

        public string Description
        {
            get
            {
                // Puts the two description parts on separate lines.
                return string.Format(
                    "{0}{1}{2}",
                    "Card Star Medic 2 Memo COM oder virtueller USB-Port",
                    Environment.NewLine,
                    "Portnummer im Gerätemanager unter Anschlüsse(COM und LPT) nachschlagen"
                    );
            }
        }

        public string Manufacturer
        {
            get
            {
                return "Celectronic eHealth Division";
            }
        }

        public sbyte Initialize(ushort ctn, ushort port)
        {
            return CardStarCOM.CT_init(ctn, port);
        }

        public sbyte Data(
            ushort ctn,
            ref byte dad,
            ref byte sad,
            ushort lenc,
            ref byte command,
            ref ushort lenr,
            ref byte response
            )
        {
            return CardStarCOM.CT_data(ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);

        }

        public sbyte Close(ushort ctn)
        {
            return CardStarCOM.CT_close(ctn);
        }
    }
}
