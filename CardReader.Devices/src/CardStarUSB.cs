/*
 * Declares P/Invoke bindings to three native functions in ct_api_usb.dll that open, exchange data
 * with, and close a card terminal identified by a terminal number.
 */
namespace CardReader.Devices {
    using System.Runtime.InteropServices;

    internal class CardStarUSB {
        [DllImport("ct_api_usb.dll")]
        public static extern sbyte CT_init(ushort ctn, ushort port);

        [DllImport("ct_api_usb.dll")]
        public static extern sbyte CT_data(
            ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command,
            ref ushort lenr, ref byte response);

        [DllImport("ct_api_usb.dll")]
        public static extern sbyte CT_close(ushort ctn);
    }
}
