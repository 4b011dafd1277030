/*
 * Wraps the CT-API card terminal functions of the native ctdeutin.dll and offers them as an
 * ICardReader that MEF composition can discover. Each reader method hands its arguments straight
 * to the matching extern declaration and returns the signed native status unchanged.
 */
using System;

using System.Runtime.InteropServices;
using System.ComponentModel.Composition;
using CardReader.Interfaces;

namespace CardReader.Devices
{
    class Omnikey
    {
        
        [DllImport("ctdeutin.dll", CharSet = CharSet.Auto, SetLastError = false)]
        public static extern SByte CT_init(UInt16 ctn, UInt16 port);

        /// <summary>
        /// Each ref Byte argument passes the address of a single byte, so callers pass the first
        /// element of a byte array to hand over a whole command or response buffer.
        /// </summary>
        [DllImport("ctdeutin.dll", CharSet = CharSet.Auto, SetLastError = false)]
        public static extern SByte CT_data(UInt16 ctn, ref Byte dad, ref Byte sad, UInt16 lenc, ref Byte command, ref UInt16 lenr, ref Byte response);

        [DllImport("ctdeutin.dll", CharSet = CharSet.Auto, SetLastError = false)]
        public static extern SByte CT_close(UInt16 ctn);
    }

    /// <summary>
    /// The export lets a MEF container that imports ICardReader find this reader.
    /// </summary>
    [Export(typeof(ICardReader))]
    public class OmnikeyReader : ICardReader
    {
        public string UniqueName
        {
            get { return "Omnikey"; }
        }

        public string Description
        {
            get
            {
                return $"Omnikey (wenn baugleich mit Cherry XX44){Environment.NewLine}Übliche Portnummer: 1 oder 255";
            }
        }

        public string Manufacturer
        {
            get
            {
                return "Omnikey";
            }
        }

        public SByte Initialize(UInt16 ctn, UInt16 port)
        {
            return Omnikey.CT_init(ctn :ctn, port:port);
        }

        public SByte Data(UInt16 ctn, ref Byte dad, ref Byte sad, UInt16 lenc, ref Byte command, ref UInt16 lenr, ref Byte response)
        {
            // The same ctn value given to Initialize selects the terminal here, and the ref
            // arguments let the native call write back into the caller's variables.
            return Omnikey.CT_data(ctn:ctn, dad:ref dad, sad: ref sad, lenc:lenc, command: ref command, lenr:ref lenr, response:ref response);
        }

        public SByte Close(UInt16 ctn)
        {
            return Omnikey.CT_close(ctn:ctn);
        }
    }
}
