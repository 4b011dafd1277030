/*
 * Loads the saved reader settings when constructed, finds the matching reader driver, and performs
 * one card read per GetData call. Each read opens the device on the configured reader and port,
 * initialises it and resets it. It then branches on the terminal type to fetch test data, offline
 * XML or data from a physical card. A read result can be encrypted and saved under the offline
 * folder. Setup and FindPortAutomatically let a caller choose a driver and a port, and Setup is
 * the method here that writes the settings file.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using CardReader.ObjectModel.Extensions;
using CardReader.Interfaces;
using CardReader.Core.Model;

namespace CardReader.Core.Compose
{
    public class CardReaderManager
    {
        /// <summary>
        /// May be null when no loaded driver's UniqueName matches the stored name; GetData passes
        /// it on to CardReaderDevice as it is.
        /// </summary>
        public ICardReader CardReader { get; set; }
        public CardReaderSettings Settings { get; set; }

        public CardReaderManager()
        {
            var fileName = GetFileName();
            // A missing, unreadable or malformed settings file makes FromJson return null, so the
            // defaults from CardReaderSettings are used, and nothing is written back here.
            Settings = Serializer<CardReaderSettings>.FromJson(fileName) ?? new CardReaderSettings();
            CardReader = ReaderFactory.GetDevice(Settings.UniqueName);
        }

        public void Setup(string uniqueName, ushort readerNumber, ushort readerPortNumber)
        {
            // The driver is swapped before the settings are updated and saved, so if GetFileName
            // or ToJson throws, the new driver and values stay in memory but are not saved.
            CardReader = ReaderFactory.GetDevice(uniqueName);
            Settings.UniqueName = uniqueName;
            Settings.ReaderNumber = readerNumber;
            Settings.ReaderPortNumber = readerPortNumber;
            var fileName = GetFileName();
            Settings.ToJson(fileName);
        }

        /// <summary>
        /// Builds the path of the settings JSON in a fixed subfolder of the roaming
        /// application-data folder and creates the folder if needed. Any I/O failure is rethrown as
        /// CardReaderXmlFolderError, and the original exception is not kept.
        /// </summary>
        private static string GetFileName()
        {
            try
            {
                var appDataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso\\CardReader");
                if (!Directory.Exists(appDataDir))
                {
                    Directory.CreateDirectory(appDataDir);
                }
                var fileName = Path.Combine(appDataDir, "CardReader.json");
                return fileName;
            }
            catch (Exception)
            {
                throw new CardReaderXmlFolderError();
            }
        }

        /// <summary>
        /// Recomputed on every access and not created here; GetData creates it only before saving.
        /// The same folder is passed to GetXmlData as the source for Xml terminals.
        /// </summary>
        public string OfflinePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso\\CardReader\\OfflinePath");

        /// <summary>
        /// Returns the string read for one card, or throws a specific CardReader exception at the
        /// first step that fails. The device is disposed before any saving happens.
        /// </summary>
        public string GetData(bool save, string bsnr, string lanr)
        {
            string data;
            // Keeps its default enum value for Test terminals, and if dummy data is saved, that
            // value chooses the file suffix.
            CardType type = default(CardType);
            using (var device = new CardReaderDevice(CardReader, Settings.ReaderNumber, Settings.ReaderPortNumber))
            {
                if (!device.InitReader())
                {
                    throw new CardReaderInitException();
                }

                // Reset runs only after InitReader succeeds, and the terminal type it returns
                // drives the whole branch below.
                var terminalType = device.Reset();
                if (terminalType == TerminalType.Unknown)
                {
                    throw new CardReaderResetException();
                }

                switch (terminalType)
                {
                    case TerminalType.Test:
                        data = device.GetDummyData();
                        break;
                    case TerminalType.Xml:
                        var xmlResult = device.GetXmlData(OfflinePath, bsnr, lanr);
                        data = xmlResult.Item1;
                        type = xmlResult.Item2;
                        break;
                    default:
                        // Every other terminal type, Mobile included, reads a physical card.
                        // Request reports which card is present, and any type other than Kvk or
                        // Egk ends in CardReaderNotFoundException.
                        type = device.Request();
                        switch (type)
                        {
                            case CardType.Kvk:
                                if (!device.SelectKvkFile())
                                {
                                    throw new CardReaderDataException();
                                }
                                data = device.GetKvkData(bsnr, lanr);
                                break;
                            case CardType.Egk:
                                if (!device.SelectGekFile())
                                {
                                    throw new CardReaderDataException();
                                }
                                // Mobile terminals use their own read method after the same file
                                // selection.
                                data = terminalType == TerminalType.Mobile ? device.GetMobileGekData(bsnr, lanr) : device.GetGekData(bsnr, lanr);
                                break;
                            default:
                                throw new CardReaderNotFoundException();
                        }

                        // After a successful read on a Mobile terminal the card data is erased; if
                        // the erase fails, the method throws and the data just read is not
                        // returned.
                        if (terminalType == TerminalType.Mobile)
                        {
                            if (!device.Erase())
                            {
                                throw new CardReaderEraseException();
                            }
                        }
                        break;
                }
            }

            // Saving is skipped when save is false or the branch produced null. GetFileName parses
            // data as XML, so a save succeeds only for XML content.
            if (save && data != null)
            {
                try
                {
                    if (!Directory.Exists(OfflinePath))
                    {
                        Directory.CreateDirectory(OfflinePath);
                    }

                    var fileName = data.GetFileName(type);
                    var xmlPath = Path.Combine(OfflinePath, fileName);
                    data.SaveToXml(xmlPath);
                }
                catch (Exception e)
                {
                    // A failure while creating the folder, naming, encrypting or writing the file
                    // surfaces as CardReaderXmlSaveFileError wrapping the cause.
                    throw new CardReaderXmlSaveFileError(e);
                }
            }

            return data;
        }

        /// <summary>
        /// Probes ports 0 to 9 in order and returns the first port on which InitReader succeeds.
        /// For example, if ports 0 and 1 fail or throw and port 2 initialises, it returns 2. The
        /// result is not stored, so callers pass it to Setup to keep it. The default port 150 from
        /// CardReaderSettings lies outside this range.
        /// </summary>
        public ushort FindPortAutomatically(string uniqueName, ushort readerNumber)
        {
            ushort port;
            var driver = ReaderFactory.GetDevice(uniqueName);
            if (driver != null)
            {
                for (port = 0; port < 10; port++)
                {
                    try
                    {
                        Console.WriteLine(port);
                        using (var device = new CardReaderDevice(driver, readerNumber, port))
                        {
                            if (device.InitReader())
                            {
                                return port;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // Reached when uniqueName matches no loaded driver or when no probed port initialises.
            throw new CardReaderPortException();
        }
    }
}
