/*
 * Exposes the native CT_init, CT_data and CT_close functions of ctVML32.dll as an ICardReader that
 * MEF composition can discover. The reader keeps no state: each call forwards its arguments
 * unchanged to the native function and returns its signed status code, with ctn naming the
 * terminal across calls.
 */
using CardReader.Interfaces;
using System;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace CardReader.Devices
{
    internal class CtVmlInterop
    {
        #region Win32

        [DllImport("ctVML32.dll", EntryPoint = "CT_init", CharSet = CharSet.Auto)]
        static public extern sbyte CT_init(ushort ctn, ushort port);

        /// <summary>
        /// Each ref byte parameter is marshalled as a pointer, so passing a ref to element 0 of an
        /// array lets native code read or write the whole buffer; lenr may be changed by the native
        /// side.
        /// </summary>
        [DllImport("ctVML32.dll", EntryPoint = "CT_data", CharSet = CharSet.Auto)]
        static public extern sbyte CT_data(ushort ctn, ref byte dad, ref byte sad, ushort lenc,
                   ref byte command, ref ushort lenr, ref byte response);

        [DllImport("ctVML32.dll", EntryPoint = "CT_close", CharSet = CharSet.Auto)]
        static public extern sbyte CT_close(ushort ctn);

        #endregion

    }

    [Export(typeof(ICardReader))]
    public class ZemoVMLGK2Reader : ICardReader
    {
        public string UniqueName
        {
            get { return "ZEMO VML-GK2"; }
        }

        public string Description
        {
            // Yields two lines: the reader name, then "0 (Autoscan)".
            get { return String.Format("{0}{1}{2}", "ZEMO VML-GK2", Environment.NewLine, "0 (Autoscan)"); }
        }

        public string Manufacturer
        {
            get { return "ZEMO GmbH"; }
        }

        public sbyte Initialize(ushort ctn, ushort port) 
        {
            return CtVmlInterop.CT_init(ctn, port);
        }

        /// <summary>
        /// Buffers and lengths go straight to CT_data, so the caller must size the command and
        /// response arrays to match lenc and lenr.
        /// </summary>
        public sbyte Data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response) 
        {
            return CtVmlInterop.CT_data(ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);
        }

        public sbyte Close(ushort ctn) 
        {
            return CtVmlInterop.CT_close(ctn);
        }
    }
}
