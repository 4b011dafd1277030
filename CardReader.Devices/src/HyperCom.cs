/*
 * Makes a native card-terminal driver available to MEF consumers as an ICardReader. HyperCom holds
 * the P/Invoke declarations, and HyperComReader forwards each call to them unchanged, returning
 * the library's status codes as they come back.
 */
using System.Runtime.InteropServices;

namespace CardReader.Devices
{
    using CardReader.Interfaces;
    using System.ComponentModel.Composition;

    class HyperCom
    {
        [DllImport("cthyc32.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_init(ushort ctn, ushort port);

        /// <summary>
        /// Each ref byte passes one byte's address, so callers pass the first element of the
        /// command or response buffer. lenc gives the command length, and lenr is by reference so
        /// the library can update it.
        /// </summary>
        [DllImport("cthyc32.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_data(
            ushort ctn,
            ref byte dad,
            ref byte sad,
            ushort lenc,
            ref byte command,
            ref ushort lenr,
            ref byte response
        );

        [DllImport("cthyc32.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_close(ushort ctn);
    }

    /// <summary>
    /// Export lets MEF composition find this reader through the ICardReader contract.
    /// </summary>
    [Export(typeof(ICardReader))]
    public class HyperComReader : ICardReader
    {
        public string UniqueName
        {
            get { return "HyperCom"; }
        }

        public string Description
        {
            // The two description lines are joined with the platform newline.
            get { return string.Format("{0}{1}{2}", "HyperCom medCompact, medHybrid, medMobile", System.Environment.NewLine, "Portnummer: 0 (Autoscan)" ); }
        }

        public string Manufacturer
        {
            get { return "HyperCom"; }
        }

        public sbyte Initialize(
            ushort ctn,
            ushort port
        )
        {
            return HyperCom.CT_init( ctn, port );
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
            return HyperCom.CT_data( ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response );
        }

        public sbyte Close(
            ushort ctn
        )
        {
            return HyperCom.CT_close( ctn );
        }
    }
}
