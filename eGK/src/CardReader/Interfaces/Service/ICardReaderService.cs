using System.Collections.Generic;
using CardReader.Core.Model;

namespace CardReader.Interfaces.Service
{
    public interface ICardReaderService
    {
        /// <summary>
        /// Gibt eine Liste der an den Arbeitsplatz angeschlossenen Kartenlesegeräte zurück
        /// </summary>
        IEnumerable<DeviceData> GetDevices();

        /// <summary>
        /// Ermittelt Daten einer eingelegten Chipkarte.
        /// </summary>
        string GetData(bool save, string bsnr, string lanr);

        /// <summary>
        /// Stores the reader chosen by unique name together with its reader number and port.
        /// </summary>
        void Setup(string uniqueName, ushort readerNumber, ushort readerPortNumber);

        /// <summary>
        /// Ermittelt den COM- oder USB-Port, falls es nicht manuell gesetzt wurde,
        /// mit Hilfe eines Listenmodells für den Kartenlesertyp. Im Falle eines fest
        /// angeschlossenen Kartenlesers funktioniert das nicht, da dieser auch nur
        /// mit Hilfe von Port-Scanning gefunden werden kann, daher Standard-Port
        /// wählen, wenn die Option DetectStaticPorts auf true gesetzt ist.
        /// </summary>
        ushort FindPortAutomatically(string uniqueName, ushort readerNumber);

        /// <summary>
        /// Collects workstation details; see ClientDescriptor for the Unknown fallbacks.
        /// </summary>
        ClientDescriptor GetClientDescriptor();
        /// <summary>
        /// Folder where XML output is saved when writing offline.
        /// </summary>
        string GetOfflinePath();
        string GetCurrentReader();
    }
}
