/*
 * Exposes the Cherry reader as an ICardReader with fixed display text and methods that pass each
 * call unchanged to the native functions, returning their signed status codes.
 */
using CardReader.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace CardReader.Devices
{
    /// <summary>
    /// MEF discovers this class through the ICardReader contract.
    /// </summary>
    [Export(typeof(ICardReader))]
    public class CherryST2000Reader : ICardReader
    {

        #region ICardreader Implement

        public string UniqueName
        {
            get { return "Cherry ST2000"; }
        }

        public string Description
        {
            // The second line suggests port 1 to whoever sees the description.
            get { return "Cherry ST20XX" + Environment.NewLine + "Übliche Portnummer: 1"; }
        }

        public string Manufacturer
        {
            get { return "Cherry"; }
        }

        #endregion

        public sbyte Initialize(ushort ctn, ushort port)
        {
            return CherryST2000.CT_init(ctn, port);
        }

        public sbyte Data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response)
        {
            // The ref arguments are passed straight through, so native writes to them reach the
            // caller's variables.
            return CherryST2000.CT_data(ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);
        }

        public sbyte Close(ushort ctn)
        {
            return CherryST2000.CT_close(ctn);
        }

    }
}
