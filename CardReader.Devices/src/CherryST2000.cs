/*
 * Declares the native entry points in CTPCSC32KV.dll for opening, exchanging data over and closing
 * a card terminal identified by ctn.
 */
using System.Runtime.InteropServices;

namespace CardReader.Devices
{
    internal class CherryST2000
    {
        [DllImport("CTPCSC32KV.dll")]
        public static extern sbyte CT_init(ushort ctn, ushort port);

        /// <summary>
        /// Each ref byte is marshalled as a pointer, so callers pass the first element of a buffer,
        /// and the native side can write back through dad, sad, lenr and response.
        /// </summary>
        [DllImport("CTPCSC32KV.dll")]
        public static extern sbyte CT_data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response);

        [DllImport("CTPCSC32KV.dll")]
        public static extern sbyte CT_close(ushort ctn);

    }
}
