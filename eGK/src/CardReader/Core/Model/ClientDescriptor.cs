/*
 * Holds a description of the client machine and its software (user, machine name, runtime and OS
 * versions, card reader software version, BIOS and mainboard serials, a timestamp) and renders it
 * as a German text block with one field per line. UserName, BiosSerial and BoardSerial never
 * return null or empty. Both their setters and their getters fall back to the Unknown constant.
 * The other properties are plain auto-properties with no defaulting.
 */
using System;
using System.Text;

namespace CardReader.Core.Model
{
    public class ClientDescriptor
    {
        /// <summary>
        /// Fallback text returned by UserName, BiosSerial and BoardSerial when nothing usable was
        /// set.
        /// </summary>
        public const string Unknown = "Unknown";

        private string userName;
        private string biosSerial;
        private string boardSerial;

        public string UserName
        {
            // The getter check also covers a setter that was never called, where the field is
            // still null.
            get { return !string.IsNullOrEmpty(userName) ? userName : Unknown; }
            set { userName = string.IsNullOrEmpty(value) ? Unknown : value; }
        }
        public string MaschineName { get; set; }
        public string Version { get; set; }
        public string OSVersion { get; set; }
        public bool Is64BitOperatingSystem { get; set; }
        public string CardReader { get; set; }

        public string BiosSerial
        {
            get { return !string.IsNullOrEmpty(biosSerial) ? biosSerial : Unknown; }
            set { biosSerial = string.IsNullOrEmpty(value) ? Unknown : value; }
        }

        public string BoardSerial
        {
            get { return !string.IsNullOrEmpty(boardSerial) ? boardSerial : Unknown; }
            set { boardSerial = string.IsNullOrEmpty(value) ? Unknown : value; }
        }

        public DateTime Timestamp { get; set; }

        public string OmimVersion { get; set; }

        public override string ToString()
        {
            var builder = new StringBuilder();

            builder.AppendFormat("BIOS Seriennummer:       {0}", BiosSerial);
            builder.AppendLine();
            builder.AppendFormat("Mainboard Serientnummer: {0}", BoardSerial);
            builder.AppendLine();
            builder.AppendFormat("Version CardReader-SW:   {0}", CardReader);
            builder.AppendLine();
            // Only "32" or "64" can appear, chosen from the flag alone.
            builder.AppendFormat("Betriebssystemplattform: {0} Bit", Is64BitOperatingSystem ? "64" : "32");
            builder.AppendLine();
            builder.AppendFormat("Rechnername:             {0}", MaschineName);
            builder.AppendLine();
            builder.AppendFormat("Betriebssystemversion:   {0}", OSVersion);
            builder.AppendLine();
            builder.AppendFormat("Benutzername:            {0}", UserName);
            builder.AppendLine();
            builder.AppendFormat(".NET Versionsnummer:     {0}", Version);
            builder.AppendLine();
            // The timestamp is printed as day.month.four-digit year and 24-hour time. No line
            // break follows this last line, and OmimVersion is not part of the output.
            builder.AppendFormat("Zeitstempel:             {0:dd.MM.yyyy HH:mm:ss}", Timestamp);

            return builder.ToString();
        }
    }
}
