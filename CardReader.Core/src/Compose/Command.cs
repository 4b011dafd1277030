/*
 * Pairs a byte sequence with a destination and a source address, and predefines one shared Command
 * for each operation the reader code issues. Reset, Request and Eject are sent to the terminal;
 * all other predefined commands go to the card. Every predefined command uses source address 0x02.
 */
namespace CardReader.Core.Compose
{
    public class Command
    {
        public byte[] Bytecode { get; private set; }
        public byte DestinationAddress { get; set; } // Destination
        public byte SourceAddress { get; set; } // Source

        public Command(Destination destination, byte sourceAddress, byte[] bytecode)
        {
            // Card becomes 0 and Terminal becomes 1, the enum's implicit values.
            DestinationAddress = (byte)destination;
            SourceAddress = sourceAddress;
            Bytecode = bytecode;
        }

        /// <summary>
        /// The private arrays must stay declared above the public commands. Static initializers run
        /// in textual order, so moving the arrays below would build the commands with null
        /// bytecode.
        /// </summary>
        private static readonly byte[] ResetBytecode = { 0x20, 0x11, 0x00, 0x00, 0x00 };
        private static readonly byte[] RequestBytecode = { 0x20, 0x12, 0x01, 0x00, 0x01, 0x01 };
        private static readonly byte[] EjectBytecode = { 0x20, 0x15, 0x01, 0x00, 0x01, 0x01 };
        private static readonly byte[] SelectCard = { 0x20, 0x12, 0x01, 0x00, 0x01, 0x05 };

        /// <summary>
        /// Holds the same bytes as SelectFileEgkRootBytecode, so SelectEgkRootCommand and
        /// SelectFileEgkRootCommand send identical sequences.
        /// </summary>
        private static readonly byte[] SelectEgkRoot =
            { 0x00, 0xA4, 0x04, 0x0C, 0x07, 0xD2, 0x76, 0x00, 0x01, 0x44, 0x80, 0x00 };

        private static readonly byte[] SelectFileEgkBytecode =
            { 0x00, 0xA4, 0x04, 0x0C, 0x06, 0xD2, 0x76, 0x00, 0x00, 0x01, 0x02 };

        private static readonly byte[] SelectFileEgkRootBytecode =
            { 0x00, 0xA4, 0x04, 0x0C, 0x07, 0xD2, 0x76, 0x00, 0x01, 0x44, 0x80, 0x00 };

        private static readonly byte[] SelectFileKvkBytecode =
            { 0x00, 0xA4, 0x04, 0x00, 0x06, 0xD2, 0x76, 0x00, 0x00, 0x01, 0x01 };

        private static readonly byte[] ReadBinaryStatusDataEgkBytecode = { 0x00, 0xB0, 0x8C, 0x00, 0x00 };
        private static readonly byte[] ReadBinaryKvkBytecode = { 0x00, 0xB0, 0x00, 0x00, 0x00 };
        private static readonly byte[] EreaseBinaryBytecode = { 0x00, 0x0E, 0x00, 0x00 };
        private static readonly byte[] ReadEgkInsuranceBytecode = { 0x00, 0xB0, 0x82, 0x00, 0x00 };
        /// <summary>
        /// Each mobile read variant is the matching standard read sequence with two extra trailing
        /// zero bytes. AdpuSizePersonalBytecode matches ReadMobileEgkPersonalBytecode byte for
        /// byte.
        /// </summary>
        private static readonly byte[] ReadMobileEgkInsuranceBytecode = { 0x00, 0xB0, 0x82, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] ReadEgkPersonalBytecode = { 0x00, 0xB0, 0x81, 0x00, 0x00 };
        private static readonly byte[] ReadMobileEgkPersonalBytecode = { 0x00, 0xB0, 0x81, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] AdpuSizePersonalBytecode = { 0x00, 0xB0, 0x81, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] Version1Bytecode = { 0x00, 0xB2, 0x01, 0x84, 0x00 };
        private static readonly byte[] Version2Bytecode = { 0x00, 0xB2, 0x02, 0x84, 0x00 };
        private static readonly byte[] Version3Bytecode = { 0x00, 0xB2, 0x03, 0x84, 0x00 };

        /// <summary>
        /// One instance per operation, shared by every caller that sends it.
        /// </summary>
        public static Command ResetCommand = new Command(Destination.Terminal, 0x02, ResetBytecode);
        public static Command RequestCommand = new Command(Destination.Terminal, 0x02, RequestBytecode);
        public static Command EjectCommand = new Command(Destination.Terminal, 0x02, EjectBytecode);
        public static Command EreaseCommand = new Command(Destination.Card, 0x02, EreaseBinaryBytecode);
        public static Command SelectCardCommand = new Command(Destination.Card, 0x02, SelectCard);
        public static Command SelectEgkRootCommand = new Command(Destination.Card, 0x02, SelectEgkRoot);
        public static Command SelectFileEgkCommand = new Command(Destination.Card, 0x02, SelectFileEgkBytecode);
        public static Command SelectFileEgkRootCommand = new Command(Destination.Card, 0x02, SelectFileEgkRootBytecode);
        public static Command SelectFileKvkCommand = new Command(Destination.Card, 0x02, SelectFileKvkBytecode);
        public static Command ReadEgkStatusCommand = new Command(Destination.Card, 0x02, ReadBinaryStatusDataEgkBytecode);
        public static Command ReadKvKCommand = new Command(Destination.Card, 0x02, ReadBinaryKvkBytecode);
        public static Command ReadEgkInsuranceCommand = new Command(Destination.Card, 0x02, ReadEgkInsuranceBytecode);
        public static Command ReadMobileEgkInsuranceCommand = new Command(Destination.Card, 0x02, ReadMobileEgkInsuranceBytecode);
        public static Command ReadEgkPersonalCommand = new Command(Destination.Card, 0x02, ReadEgkPersonalBytecode);
        public static Command ReadMobileEgkPersonalCommand = new Command(Destination.Card, 0x02, ReadMobileEgkPersonalBytecode);
        public static Command ReadVersion1Command = new Command(Destination.Card, 0x02, Version1Bytecode);
        public static Command ReadVersion2Command = new Command(Destination.Card, 0x02, Version2Bytecode);
        public static Command ReadVersion3Command = new Command(Destination.Card, 0x02, Version3Bytecode);
        public static Command AdpuSizePersonalCommand = new Command(Destination.Card, 0x02, AdpuSizePersonalBytecode);
    } 
}
