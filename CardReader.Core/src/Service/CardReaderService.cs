/*
 * Exposes the reader operations as a service. Setup and data reads go to one shared
 * CardReaderManager, device listing comes from ReaderFactory, and machine details come from the
 * environment. FindPortAutomatically runs on a fresh manager, so probing does not touch the shared
 * one.
 */
using CardReader.Core.Compose;
using CardReader.Core.Model;
using CardReader.Interfaces.Service;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CardReader.Core.Service
{
    public class CardReaderService : ICardReaderService
    {

        /// <summary>
        /// Holds the configuration from Setup that GetData, GetCurrentReader and GetOfflinePath
        /// read afterwards.
        /// </summary>
        private readonly CardReaderManager cardReaderManager = new CardReaderManager();

        public void Setup(string uniqueName, ushort readerNumber, ushort readerPortNumber)
        {
            cardReaderManager.Setup(uniqueName, readerNumber, readerPortNumber);
        }

        public string GetData(bool save, string bsnr, string lanr)
        {
            return cardReaderManager.GetData(save, bsnr, lanr);
        }

        public IEnumerable<DeviceData> GetDevices()
        {
            return ReaderFactory.GetDevices().Select(device => new DeviceData
            {
                UniqueName = device.UniqueName,
                Description = device.Description,
                Manufacturer = device.Manufacturer
            });
        }

        public string GetCurrentReader()
        {
            // Returns an empty string when no reader is set.
            return cardReaderManager.CardReader?.UniqueName ?? string.Empty;
        }

        public string GetOfflinePath()
        {
            return cardReaderManager.OfflinePath;
        }

        public ushort FindPortAutomatically(string uniqueName, ushort readerNumber)
        {
            var manager = new CardReaderManager();

            return manager.FindPortAutomatically(uniqueName, readerNumber);
        }

        /// <summary>
        /// Collects identifying details of this machine; a null machine or user name becomes
        /// "Unknown". CardReader holds this assembly's version, and Version holds the runtime's.
        /// </summary>
        public ClientDescriptor GetClientDescriptor()
        {
            return new ClientDescriptor
            {
                BoardSerial = Encryption.GetBoardSerialNumber(),
                BiosSerial = Encryption.GetBiosSerialNumber(),
                Is64BitOperatingSystem = Environment.Is64BitOperatingSystem,
                MaschineName = Environment.MachineName ?? "Unknown",
                OSVersion = Environment.OSVersion.ToString(),
                UserName = Environment.UserName ?? "Unknown",
                CardReader = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                Version = Environment.Version.ToString(),
                Timestamp = DateTime.Now
            };
        }
    }
}
