using System;
using System.Runtime.InteropServices;
using CardReader.Interfaces;
using System.ComponentModel.Composition;

namespace CardReader.Devices
{
    /// <summary>
    /// Entry points of the terminal's CT-API library; every call returns a signed status byte where
    /// 0 means ready, and ctn ties init, data and close to the same session.
    /// </summary>
    internal class Orga
    {
        /// <summary>
        /// Opens the COM interface of the card terminal
        /// </summary>
        /// <param name="ctn">Index of the COM interface</param>
        /// <param name="port">Port of the card terminal</param>
        /// <returns></returns>
        [DllImport("CTOrg32.dll", EntryPoint = "CT_init", CharSet = CharSet.Auto)]
        public static extern sbyte CT_init(ushort ctn, ushort port);

    /// <summary>
    ///Reads the data from the card and stores it in the variable response
    ///(see COM-22 function reference)
    /// </summary>
    /// <param name="ctn">Index of the COM interface (CT_init)</param>
    /// <param name="dad">Address of the destination</param>
        /// <param name="sad">Address of the source</param>
        /// <param name="lenc">Length of data to send</param>
        /// <param name="command">Data to send</param>
        /// <param name="lenr">Length of data to be received</param>
        /// <param name="response">Data to be received</param>
        /// <returns></returns>
        [DllImport("CTOrg32.dll", CharSet = CharSet.Auto)]
        public static extern sbyte CT_data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response); 

        /// <summary>
        /// Closes the COM interface of the card terminal
        /// </summary>
        /// <param name="ctn">Index of the COM interface (CT_init)</param>
        /// <returns></returns>
        [DllImport("CTOrg32.dll", EntryPoint = "CT_close", CharSet = CharSet.Auto)]
        public static extern sbyte CT_close(ushort ctn);
    }
    /// <summary>
    /// Exported through MEF so the host discovers this reader as an ICardReader without a direct
    /// reference.
    /// </summary>
    [Export(typeof(ICardReader))]
    public class OrgaReader : ICardReader
    {
        #region Interface Properties

        /// <summary>
        /// Gets the unique name.
        /// </summary>
        /// <value>The unique name.</value>
        public string UniqueName
        {
            // This string identifies the reader among all exported ICardReader plug-ins, so it
            // should stay unique and stable.
            get { return "ORGA"; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            // Port numbers shown to the user differ by model, for example 8192 for the 920M and 3
            // for the 6000.
            get { return  string.Format("{0}{1}{2}", "ORGA Kartenleser (920M, 930M, 6000)", Environment.NewLine, "Übliche Portnummern 920M:8192, 6000:3"); }
        }

        /// <summary>
        /// Gets the manufacturer.
        /// </summary>
        /// <value>The manufacturer.</value>
        public string Manufacturer
        {
            get { return "Ingenico Healthcare GmbH"; }
        }

        /// <summary>
        /// Initializes the kvk reader
        /// </summary>
        /// <param name="ctn">Index of the COM interface (CT_init)</param>
        /// <param name="port">The port on which the source can be reached. For example: COM1 = 1</param>
        /// <returns>
        /// Returns ready (00) if no error has been detected otherwise an error message will be returned (see COM-22 Function Reference) 
        /// </returns>
        public sbyte Initialize(ushort ctn, ushort port)
        {
            // The same ctn must be used for Data and Close afterwards; the status is passed back
            // unchanged, so callers must check it before sending commands.
            return Orga.CT_init(ctn, port);
        }

        /// <summary>
        /// Reads the data from the card and stores it in the variable response
        /// 
        /// </summary>
        /// <param name="ctn">Index des COM Interface (CT_init)</param>
        /// <param name="dad">Adresse des Ziel</param>
        /// <param name="sad">Adresse der Anwendung</param>
        /// <param name="lenc">Länge der Daten die Gesendet werden sollen</param>
        /// <param name="command">zusendende Daten</param>
        /// <param name="lenr">Länge der Erwarteten Daten</param>
        /// <param name="response">die erwarteten Antwort</param>
        /// <returns></returns>
        public sbyte Data(ushort ctn, ref byte dad, ref byte sad, ushort lenc, ref byte command, ref ushort lenr, ref byte response)
        {
            // The ref byte arguments marshal as pointers to single bytes, so callers must pass the
            // first element of arrays sized at least lenc for command and lenr for response; lenr
            // goes in as the buffer size and comes back holding the byte count written.
            return Orga.CT_data(ctn, ref dad, ref sad, lenc, ref command, ref lenr, ref response);
           
        }

        /// <summary>
        /// Close the com interface
        /// </summary>
        /// <param name="ctn"> ctn Index des COM Interface (CT_init)</param>
        /// <returns>Returns ready (00) if no error</returns>
        public sbyte Close(ushort ctn)
        {
            // Ends the session opened by Initialize with this ctn; a nonzero result is returned to
            // the caller rather than raised.
            return Orga.CT_close(ctn);
        }

        #endregion Interface Properties
    }
}
