/*
 * Virtual terminal for function tests. Initialize and Close report success with 0, while Data
 * throws NotSupportedException, so no command can be sent through it. CardReaderDevice.Reset
 * returns TerminalType.Test for it before sending anything. It is exported to MEF as an
 * ICardReader.
 */
using CardReader.Interfaces;
using System;
using System.ComponentModel.Composition;

namespace CardReader.Core.Devices
{
    [Export(typeof(ICardReader))]
    public class TestReader : ICardReader
    {
        public string UniqueName => "Test";

        public string Description => $@"Virtueller Leser für Funktionstest. Die gelesenene Daten dürfen nicht in Abrechnungen übernommen werden.{Environment.NewLine}Die Portnummer ist hier bedeutungslos";

        public string Manufacturer => "Contoso Software";

        public sbyte Initialize(ushort ctn, ushort port)
        {
            return 0;
        }

        public sbyte Data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response)
        {
            throw new NotSupportedException();
        }

        public sbyte Close(ushort ctn)
        {
            return 0;
        }
    }
}
