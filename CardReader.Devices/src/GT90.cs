/*
 * Exposes a native card-terminal library as a pluggable ICardReader. GT90Reader's methods pass
 * their arguments straight to the matching extern in GT90, which calls into ctgt900.dll, and
 * return the native signed status byte unchanged. The same ctn value ties the Initialize, Data and
 * Close calls together.
 */
using System;
using System.ComponentModel.Composition;
using CardReader.Interfaces;
using System.Runtime.InteropServices;

namespace CardReader.Devices
{
    class GT90
    {
        /// <summary>
        /// The DLL is located only when a method is first called, so a missing file surfaces as
        /// DllNotFoundException at that call.
        /// </summary>
        [DllImport("ctgt900.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_init(UInt16 ctn, UInt16 port);

        /// <summary>
        /// Buffers are passed as a ref to their first byte, and lenr is by reference so the native
        /// side can write back a length.
        /// </summary>
        [DllImport("ctgt900.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_data(UInt16 ctn, ref byte dad, ref byte sad, UInt16 lenc, ref byte command, ref UInt16 lenr, ref byte response);

        [DllImport("ctgt900.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_close(UInt16 ctn);
    }

    /// <summary>
    /// MEF discovers this class through the Export attribute, and it composes as an ICardReader.
    /// </summary>
    [Export(typeof(ICardReader))]
    public class GT90Reader : ICardReader
    {
        public string UniqueName
        {
            get { return "GT90"; }
        }

        public string Description
        {
            get { return "German Telematics GT90 mobil" + Environment.NewLine + "Portnummer: 0 (Autoscan)"; }
        }

        public string Manufacturer 
        {
            get { return "German Telematics"; }
        }

        public sbyte Initialize(ushort ctn, ushort port)
        {
            return GT90.CT_init(ctn, port);
        }

        public sbyte Data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response)
        {
            return GT90.CT_data(ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);
        }

        public sbyte Close(ushort ctn)
        {
            return GT90.CT_close(ctn);
        }
    }

}
