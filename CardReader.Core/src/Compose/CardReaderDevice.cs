/*
 * Wraps one ICardReader, addressed by a device number and port, and drives it with byte commands
 * whose replies end in two status bytes. Every device call goes through ExecuteCommand, which
 * returns the reply with its status trailer, or an empty array when the reader reports failure.
 * Callers then check that trailer. Reset and Request classify the terminal and the card from the
 * status bytes. The Get...Data methods read the card files, parse them into KVK or EGK model
 * objects and serialize them. GetXmlData and GetDummyData serve offline and test use from .card
 * files or sample documents without sending commands.
 */
using CardReader.Core.Devices;
using CardReader.Dummy;
using CardReader.Interfaces;
using CardReader.ObjectModel;
using CardReader.ObjectModel.Extensions;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace CardReader.Core.Compose
{
    public class CardReaderDevice : IDisposable
    {
        private readonly ICardReader cardReader;
        private readonly ushort deviceId;
        private readonly ushort port;
        /// <summary>
        /// Picks the sample document in GetDummyData. Each device owns one instance, so repeated
        /// calls draw from the same sequence.
        /// </summary>
        private readonly Random rng = new Random();

        public CardReaderDevice(ICardReader cardReader, ushort deviceId, ushort port)
        {
            this.cardReader = cardReader;
            this.deviceId = deviceId;
            this.port = port;
        }

        public bool InitReader()
        {
            // Succeeds only when Initialize returns 0; the test and offline readers always return
            // 0.
            return cardReader.Initialize(deviceId, port) == 0;
        }

        /// <summary>
        /// Close is wrapped so that any exception it throws is swallowed and disposal itself never
        /// throws.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (cardReader != null)
                {
                    cardReader.Close(deviceId);
                }
            }
            catch (Exception)
            {
                // noop
            }
        }

        public CardType Request()
        {
            // The last two bytes are the status word. The code treats an empty array as no usable
            // answer.
            var result = ExecuteCommand(Command.RequestCommand).ExpectStatusBytes("9000", "9001");

            if (result.Length == 0)
            {
                return CardType.Unknown;
            }

            // A trailer of 90 01 means an EGK; 90 with any other second byte means a KVK.
            if (result[result.Length - 2] == 0x90)
            {
                if (result[result.Length - 1] == 1)
                {
                    return CardType.Egk;
                }

                return CardType.Kvk;
            }

            return CardType.Unknown;
        }

        public bool Eject()
        {
            // A trailer of 62 00 also counts as a successful eject.
            return ExecuteCommand(Command.EjectCommand).HasStatusBytes("9000", "9001", "6200");
        }

        public TerminalType Reset()
        {
            // Test and offline readers are answered before any command is sent, because their Data
            // method throws NotSupportedException.
            if (cardReader is TestReader)
            {
                return TerminalType.Test;
            }

            if (cardReader is OfflineReader)
            {
                return TerminalType.Xml;
            }

            // Classified by the first status byte: 90 xx gives Default and 95 xx gives Mobile.
            var result = ExecuteCommand(Command.ResetCommand).ExpectStatusBytes("9000", "9500");

            if (result.Length == 0)
            {
                return TerminalType.Unknown;
            }

            if (result[result.Length - 2] == 0x90)
            {
                return TerminalType.Default;
            }

            if (result[result.Length - 2] == 0x95)
            {
                return TerminalType.Mobile;
            }

            return TerminalType.Unknown;
        }

        public bool SelectKvkFile()
        {
            return ExecuteCommand(Command.SelectFileKvkCommand).HasStatusBytes("9000");
        }

        public bool SelectGekFile()
        {
            return ExecuteCommand(Command.SelectFileEgkCommand).HasStatusBytes("9000");
        }

        public bool Erase()
        {
            // Success requires a trailer whose first byte is 90.
            var result = ExecuteCommand(Command.EreaseCommand).ExpectStatusBytes("9000");
            if (result.Length == 0)
            {
                return false;
            }

            return result[result.Length - 2] == 0x90;
        }

        public string GetDummyData()
        {
            var amount = Versichertendaten.Dokumente.Length;
            // Next has an exclusive upper bound, so index runs from 0 to amount-1.
            var index = rng.Next(0, amount);

            return Versichertendaten.Dokumente[index].ToXml(true);
        }

        /// <summary>
        /// Returns the serialized card together with its kind. A missing directory or no .card file
        /// gives (null, Unknown).
        /// </summary>
        public Tuple<string, CardType> GetXmlData(string offlinePath, string bsnr, string lanr)
        {
            if (!Directory.Exists(offlinePath))
            {
                return new Tuple<string, CardType>(null, CardType.Unknown);
            }

            // Only the oldest .card file is handled per call.
            var card = Directory.GetFiles(offlinePath, "*.card").OrderBy(File.GetLastWriteTimeUtc).FirstOrDefault();

            if (string.IsNullOrEmpty(card))
            {
                return new Tuple<string, CardType>(null, CardType.Unknown);
            }

            try
            {
                // A file name ending in kvkdata.card is read as KVK, and every other file as EGK.
                return card.EndsWith("kvkdata.card") ? new Tuple<string, CardType>(GetKvkXmlData(card, bsnr, lanr), CardType.Kvk) : new Tuple<string, CardType>(GetEgkXmlData(card, bsnr, lanr), CardType.Egk);
            }
            finally
            {
                // The delete runs in finally, so the file is consumed even when loading or
                // deserializing it throws.
                File.Delete(card);
            }
        }

        /// <summary>
        /// Reads an EGK from a standard terminal in order: status check, optional version, then the
        /// insurance file (which holds the offsets of its own sections), then the personal file.
        /// </summary>
        public string GetGekData(string bsnr, string lanr)
        {
            var result = ExecuteCommand(Command.ReadEgkStatusCommand).ExpectStatusBytes("9000", "6282");
            // The status reply must start with 0x30, otherwise nothing is read.
            if (result.Length == 0 || result[0] != 0x30)
            {
                return null;
            }

            Version version = null;
            // The read time comes from the local clock here, unlike the mobile path.
            DateTime? einlesezeitpunkt = DateTime.Now;
            // The version is read only when the root can be selected; otherwise it stays null.
            if (SelectEgkRoot())
            {
                version = GetVersion();
            }

            SelectGekFile();

            var insuranceData = ReadEgkInsurance();
            if (insuranceData.Length == 0)
            {
                return null;
            }

            // The first eight bytes are four 16-bit big-endian offsets into this same buffer.
            // Reverse puts them in the little-endian order BitConverter reads on common hardware.
            // For example, header 00 08 01 2C gives posP 8 and posV 300, so rawP is bytes 8 to
            // 299.
            var posP = BitConverter.ToInt16(insuranceData.Take(2).Reverse().ToArray(), 0);
            var posV = BitConverter.ToInt16(insuranceData.Skip(2).Take(2).Reverse().ToArray(), 0);
            var rawP = insuranceData.Skip(posP).Take(posV - posP).ToArray().AsXElement();
            var rawE = ReadEgkPersonal().AsXElement();

            // Bytes 4-7 bound an optional third section. A posG of zero or less means it is
            // absent, and null takes its place in the array.
            var posG = BitConverter.ToInt16(insuranceData.Skip(4).Take(2).Reverse().ToArray(), 0);
            var posGE = BitConverter.ToInt16(insuranceData.Skip(6).Take(2).Reverse().ToArray(), 0);

            if (posG <= 0)
            {
                var egk1 = new EGK(version, einlesezeitpunkt, null, new[] { rawP, rawE, null }, bsnr, lanr);

                return egk1.Serialize();
            }

            var rawG = insuranceData.Skip(posG).Take(posGE - posG).ToArray().AsXElement();
            var egk2 = new EGK(version, einlesezeitpunkt, null, new[] { rawP, rawE, rawG }, bsnr, lanr);

            return egk2.Serialize();
        }

        public string GetMobileGekData(string bsnr, string lanr)
        {
            // Same flow as GetGekData, but the status reply must hold 0x30 at its third byte.
            var result = ExecuteCommand(Command.ReadEgkStatusCommand).ExpectStatusBytes("9000", "6282");
            if (result.Length == 0 || result[2] != 0x30)
            {
                return null;
            }

            var status = result.ToList();
            // The read time and the value under tag 146 come from the status reply instead of the
            // clock. No version is read on this path.
            var einlesezeitpunkt = status.GetValue(145).GetGermanDate();
            var zulassungsnummer = status.GetValue(146);

            var insuranceData = ReadMobileEgkInsurance();
            if (insuranceData.Length == 0)
            {
                return null;
            }

            var posP = BitConverter.ToInt16(insuranceData.Take(2).Reverse().ToArray(), 0);
            var posV = BitConverter.ToInt16(insuranceData.Skip(2).Take(2).Reverse().ToArray(), 0);
            var rawP = insuranceData.Skip(posP).Take(posV - posP).ToArray().AsXElement();
            var rawE = ReadMobileEgkPersonal().AsXElement();

            var posG = BitConverter.ToInt16(insuranceData.Skip(4).Take(2).Reverse().ToArray(), 0);
            var posGE = BitConverter.ToInt16(insuranceData.Skip(6).Take(2).Reverse().ToArray(), 0);

            if (posG <= 0)
            {
                var egk1 = new EGK(null, einlesezeitpunkt, zulassungsnummer, new[] { rawP, rawE, null }, bsnr, lanr);

                return egk1.Serialize();
            }

            var rawG = insuranceData.Skip(posG).Take(posGE - posG).ToArray().AsXElement();
            var egk2 = new EGK(null, einlesezeitpunkt, zulassungsnummer, new[] { rawP, rawE, rawG }, bsnr, lanr);

            return egk2.Serialize();
        }

        public string GetKvkData(string bsnr, string lanr)
        {
            var kvk = new KVK();

            var result = ExecuteCommand(Command.ReadKvKCommand).ExpectStatusBytes("9000", "6282");

            if (result.Length == 0)
            {
                return null;
            }

            var data = result.ToList();

            // Drops every byte before the last 0x80 in the reply, so the tag lookups below start
            // there.
            data.RemoveRange(0, data.LastIndexOf((byte)0x80));

            kvk.Kostentraegername = data.GetValue(128);
            kvk.Ik = data.GetValue(129);
            kvk.Vknr = data.GetValue(143);
            kvk.Versichertennummer = data.GetValue(130);
            kvk.Titel = data.GetValue(132);
            kvk.Vorname = data.GetValue(133);
            kvk.Nachname = data.GetValue(135);
            kvk.Strasse = data.GetValue(137);
            kvk.PLZ = data.GetValue(139);
            kvk.Ort = data.GetValue(140);
            kvk.Namenszusatz = data.GetValue(134);
            kvk.Status = data.GetValue(131);
            kvk.Statusergaenzung = data.GetValue(144);
            kvk.Geburtsdatum = data.GetValue(136);
            kvk.Gueltigkeitsdatum = data.GetValue(141);
            kvk.Einlesedatum = data.GetValue(145).GetGermanDate();
            kvk.Zulassungsnummer = data.GetValue(146);

            // The passed-in numbers overwrite those from the card only when they are non-empty.
            if (!string.IsNullOrEmpty(lanr))
            {
                kvk.Lanr = lanr;
            }

            if (!string.IsNullOrEmpty(bsnr))
            {
                kvk.Bsnr = bsnr;
            }

            // Falls back to the current time when GetGermanDate yields no date.
            if (!kvk.Einlesedatum.HasValue)
            {
                kvk.Einlesedatum = DateTime.Now;
            }

            return kvk.Serialize();
        }

        /// <summary>
        /// Tries the three version commands newest first and returns the first that parses, or null
        /// if none do. A 3.0.1 answer to the second command is reported as 3.0.3.
        /// </summary>
        public Version GetVersion()
        {
            var version = GetVersion(Command.ReadVersion3Command);
            if (version != null)
            {
                return version;
            }

            version = GetVersion(Command.ReadVersion2Command);
            if (version != null)
            {
                if (version.Major == 3 && version.Minor == 0 && version.Build == 1)
                {
                    return new Version(3, 0, 3);
                }

                return version;
            }

            return GetVersion(Command.ReadVersion1Command);
        }

        /// <summary>
        /// Expects exactly 7 bytes, 5 of version plus 2 of status; the status itself is not
        /// checked. The 5 bytes become 10 hex digits split 3/3/4 and parsed as decimal: 00 30 00 00
        /// 01 gives "0030000001", which is 3.0.1. A digit A-F makes int.Parse throw, and the method
        /// then returns null.
        /// </summary>
        private Version GetVersion(Command command)
        {
            try
            {
                var result = ExecuteCommand(command);
                if (result == null || result.Length != 7)
                {
                    return null;
                }

                var version = string.Join(string.Empty, result.Take(5).Select(b => b.ToString("X2")));

                var major = int.Parse(version.Substring(0, 3));
                var minor = int.Parse(version.Substring(3, 3));
                var build = int.Parse(version.Substring(6, 4));

                return new Version(major, minor, build);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string GetKvkXmlData(string kvkFile, string bsnr, string lanr)
        {
            var xmlDocument = new XmlDocument();
            // The resolver is cleared before loading, so the document does not fetch external
            // resources.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadCard(kvkFile);
            var kvk = KVK.Deserialize(xmlDocument.InnerXml);

            if (!string.IsNullOrEmpty(lanr))
            {
                kvk.Lanr = lanr;
            }

            if (!string.IsNullOrEmpty(bsnr))
            {
                kvk.Bsnr = bsnr;
            }

            return kvk.Serialize();
        }

        private string GetEgkXmlData(string egkFile, string bsnr, string lanr)
        {
            var xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadCard(egkFile);
            // Same as GetKvkXmlData, but the content is deserialized into the EGK model.
            var egk = EGK.Deserialize(xmlDocument.InnerXml);

            if (!string.IsNullOrEmpty(lanr))
            {
                egk.Lanr = lanr;
            }

            if (!string.IsNullOrEmpty(bsnr))
            {
                egk.Bsnr = bsnr;
            }

            return egk.Serialize();
        }

        private bool SelectEgkRoot()
        {
            var result = ExecuteCommand(Command.SelectFileEgkRootCommand).ExpectStatusBytes("9000", "9001");

            // The length check guards the index when the reply is empty or too short.
            return result.Length >= 2 && result[result.Length - 2] == 0x90;
        }

        private byte[] ReadMobileEgkPersonal()
        {
            var result = ExecuteCommand(Command.ReadMobileEgkPersonalCommand).ExpectStatusBytes("9000");

            if (result.Length == 0)
            {
                return new byte[0];
            }

            // The first two bytes give the big-endian length. read counts the data bytes received,
            // without the status trailer.
            var length = BitConverter.ToInt16(result.Take(2).Reverse().ToArray(), 0);
            var read = result.Length - 2;
            var command = (byte)0x00;

            var bytes = new System.Collections.Generic.List<byte>(result.Take(result.Length - 2));

            // Further chunks use READ BINARY (00 B0), raising the third byte by one each time,
            // which moves the offset 256 bytes per chunk. For example, with length 500 and
            // 256-byte chunks, one extra chunk brings read to 512 and stops the loop.
            while (read < length)
            {
                command++;
                var nextCommand = new Command(Destination.Card, 2, new byte[] { 0x00, 0xB0, command, 0x00, 0x00 });

                var response = ExecuteCommand(nextCommand).ExpectStatusBytes("9000");
                if (response.Length == 0)
                {
                    // A single failed chunk discards everything read so far.
                    return new byte[0];
                }

                read += response.Length - 2;
                bytes.AddRange(response.Take(response.Length - 2));
            }

            // Cuts any bytes beyond length and then the 2-byte length prefix, so length 500 yields
            // 498 bytes.
            return bytes.Take(length).Skip(2).ToArray();
        }

        private byte[] ReadEgkPersonal()
        {
            // Same chunked read as ReadMobileEgkPersonal, sent with the standard-terminal command.
            var result = ExecuteCommand(Command.ReadEgkPersonalCommand).ExpectStatusBytes("9000");

            if (result.Length == 0)
            {
                return new byte[0];
            }

            var length = BitConverter.ToInt16(result.Take(2).Reverse().ToArray(), 0);
            var read = result.Length - 2;
            var command = (byte)0x00;

            var bytes = new System.Collections.Generic.List<byte>(result.Take(result.Length - 2));

            while (read < length)
            {
                command++;
                var nextCommand = new Command(Destination.Card, 2, new byte[] { 0x00, 0xB0, command, 0x00, 0x00 });

                var response = ExecuteCommand(nextCommand).ExpectStatusBytes("9000");
                if (response.Length == 0)
                {
                    return new byte[0];
                }

                read += response.Length - 2;
                bytes.AddRange(response.Take(response.Length - 2));
            }

            return bytes.Take(length).Skip(2).ToArray();
        }

        private byte[] ReadMobileEgkInsurance()
        {
            var result = ExecuteCommand(Command.ReadMobileEgkInsuranceCommand).ExpectStatusBytes("9000");

            if (result.Length == 0)
            {
                return new byte[0];
            }

            // The total length is the end offset of the third section, taken from bytes 6-7. When
            // that is negative, the end of the second section from bytes 2-3 is used.
            var length = BitConverter.ToInt16(result.Skip(6).Take(2).Reverse().ToArray(), 0);
            if (length < 0)
            {
                length = BitConverter.ToInt16(result.Skip(2).Take(2).Reverse().ToArray(), 0);
            }
            var read = result.Length - 2;
            var command = (byte)0x00;

            var bytes = new System.Collections.Generic.List<byte>(result.Take(result.Length - 2));

            while (read < length)
            {
                command++;
                var nextCommand = new Command(Destination.Card, 2, new byte[] { 0x00, 0xB0, command, 0x00, 0x00 });

                var response = ExecuteCommand(nextCommand).ExpectStatusBytes("9000");
                if (response.Length == 0)
                {
                    return new byte[0];
                }

                read += response.Length - 2;
                bytes.AddRange(response.Take(response.Length - 2));
            }

            // The header is kept, because its offsets count from the start of this buffer.
            return bytes.Take(length).ToArray();
        }

        private byte[] ReadEgkInsurance()
        {
            // Same chunked read as ReadMobileEgkInsurance, sent with the standard-terminal
            // command.
            var result = ExecuteCommand(Command.ReadEgkInsuranceCommand).ExpectStatusBytes("9000");

            if (result.Length == 0)
            {
                return new byte[0];
            }

            var length = BitConverter.ToInt16(result.Skip(6).Take(2).Reverse().ToArray(), 0);
            if (length < 0)
            {
                length = BitConverter.ToInt16(result.Skip(2).Take(2).Reverse().ToArray(), 0);
            }
            var read = result.Length - 2;
            var command = (byte)0x00;

            var bytes = new System.Collections.Generic.List<byte>(result.Take(result.Length - 2));

            while (read < length)
            {
                command++;
                var nextCommand = new Command(Destination.Card, 2, new byte[] { 0x00, 0xB0, command, 0x00, 0x00 });

                var response = ExecuteCommand(nextCommand).ExpectStatusBytes("9000");
                if (response.Length == 0)
                {
                    return new byte[0];
                }

                read += response.Length - 2;
                bytes.AddRange(response.Take(response.Length - 2));
            }

            return bytes.Take(length).ToArray();
        }

        /// <summary>
        /// Sends one command and returns the reply including its two status bytes, or an empty
        /// array when the return code is not OK.
        /// </summary>
        private byte[] ExecuteCommand(Command command)
        {
            // length goes in as the buffer size, 0xFFFF, and comes back as the reply length, which
            // is then copied out.
            ushort length = 0xFFFF;
            var data = new byte[length];

            var source = command.SourceAddress;
            var destination = command.DestinationAddress;
            var bytecode = command.Bytecode;

            // The command and buffer are passed by ref to their first elements, so bytecode must
            // be non-empty.
            var result = cardReader.Data(deviceId, ref destination, ref source, (ushort)bytecode.Length, ref bytecode[0], ref length, ref data[0]).AsReturnCode();
            if (result.Result != ResultCode.OK)
            {
                return new byte[0];
            }

            var response = new byte[length];
            Array.Copy(data, response, length);

            return response;
        }
    }
}
