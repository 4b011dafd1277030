/*
 * Wraps the card terminal's native CT-API functions in Ct_Api.dll and exposes them through MEF as
 * an ICardReader. Each interface method passes its arguments straight through and returns the
 * library's signed status code. Callers open a terminal number with Initialize, exchange commands
 * with Data using that number, then release it with Close.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel.Composition;
using CardReader.Interfaces;
namespace CardReader.Devices
{
    class CherryG801502
    {
        [DllImport("Ct_Api.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_init(ushort ctn, ushort port);
        [DllImport("Ct_Api.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response);
        [DllImport("Ct_Api.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_close(ushort ctn);
    }
    /// <summary>
    /// The Export attribute lets a MEF container find this reader under the ICardReader contract.
    /// </summary>
    [Export(typeof(ICardReader))]
    public class CherryG801502Reader : ICardReader
    {
        public string UniqueName
        {
            get { return "Cherry G801502"; }
        }

        public string Description
        {
            get
            {
                // The platform newline splits the text onto two display lines.
                return string.Format("{0}{1}{2}", "Cherry Tastatur G80-1502 mit PS2 und seriellem Anschluss", Environment.NewLine, "Portnummer im Gerätemanager unter Anschlüsse(COM und LPT) nachschlagen");
            }
        }

        public string Manufacturer
        {
            get { return "Cherry"; }
        }

        public sbyte Initialize(ushort ctn, ushort port)
        {
            return CherryG801502.CT_init(ctn, port);
        }

        /// <summary>
        /// Each ref byte passes the address of the first element of a caller's buffer. The command
        /// buffer must hold lenc bytes, and the response buffer must hold at least lenr bytes. lenr
        /// then carries back the response length.
        /// </summary>
        public sbyte Data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response)
        {
            return CherryG801502.CT_data(ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);
        }

        public sbyte Close(ushort ctn)
        {
            return CherryG801502.CT_close(ctn);
        }
    }
}
