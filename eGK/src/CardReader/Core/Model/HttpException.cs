/*
 * Defines the exceptions for card reader and XML file failures, each exposing a numeric code as
 * HttpStatusCode. An abstract base adds that property to Exception. Each concrete class fixes its
 * code from the Exceptions constants and a constant German message, and can wrap the underlying
 * exception. GetHttpStatusCode turns any exception into a code: the subclass's own value, or 501
 * for anything else.
 */
using System;

namespace CardReader.Core.Model
{
    /// <summary>
    /// Message and inner exception go straight to Exception; the only addition is the code.
    /// </summary>
    public abstract class HttpException : Exception
    {
        /// <summary>
        /// Each subclass returns one constant from Exceptions, so the values lie between 450 and
        /// 462.
        /// </summary>
        public abstract int HttpStatusCode { get; }

        protected HttpException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class CardReaderInitException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.InitError; }
        }
        /// <summary>
        /// The inner exception defaults to null, so new CardReaderInitException() is valid without
        /// a cause. The message is the same German text whatever the cause.
        /// </summary>
        public CardReaderInitException(Exception innerException = null)
            : base("Fehler beim Initialisieren des Kartenlesegeräts.", innerException)
        {
        }
    }

    public class CardReaderCloseException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.CloseError; }
        }
        public CardReaderCloseException(Exception innerException = null)
            : base("Fehler beim Beenden des Kartenlesegeräts.", innerException)
        {
        }
    }

    public class CardReaderNotFoundException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.CardNotFound; }
        }
        public CardReaderNotFoundException(Exception innerException = null)
            : base("Es konnte keine Karte im Kartenlesegerät ermittelt werden.", innerException)
        {
        }
    }

    public class CardReaderResetException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.ResetError; }
        }
        public CardReaderResetException(Exception innerException = null)
            : base("Das Kartenlesegerät konnte nicht zurückgesetzt werden.", innerException)
        {
        }
    }

    public class CardReaderDataException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.DataNotFound; }
        }
        public CardReaderDataException(Exception innerException = null)
            : base("Die aus dem Kartenlesegerät ermittelten Daten konnten nicht gelesen werden.", innerException)
        {
        }
    }

    public class CardReaderReadException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.ReadError; }
        }
        public CardReaderReadException(Exception innerException = null)
            : base("Es konnten keine Daten aus dem Kartenlesegerät gelesen werden.", innerException)
        {
        }
    }

    public class CardReaderEraseException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.EraseError; }
        }
        public CardReaderEraseException(Exception innerException = null)
            : base("Es konnten keine Daten aus dem Kartenlesegerät gelöscht werden.", innerException)
        {
        }
    }

    public class CardReaderEjectException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.EjectError; }
        }
        public CardReaderEjectException(Exception innerException = null)
            : base("Die Karte konnte nicht aus dem Kartenlesegerät ausgeworfen werden.", innerException)
        {
        }
    }

    public class CardReaderClosedException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.ClosedError; }
        }
        /// <summary>
        /// The message reports a blocked card; code 458.
        /// </summary>
        public CardReaderClosedException(Exception innerException = null)
            : base("Die Karte ist gesperrt.", innerException)
        {
        }
    }

    public class CardReaderPortException : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.PortError; }
        }
        public CardReaderPortException(Exception innerException = null)
            : base("Es konnte kein Port für das Kartenlesegerät ermittelt werden.", innerException)
        {
        }
    }

    /// <summary>
    /// The three XML classes (codes 460 to 462) end in Error rather than Exception but derive from
    /// HttpException like the rest, so GetHttpStatusCode treats them the same way.
    /// </summary>
    public class CardReaderXmlError : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.XmlError; }
        }
        public CardReaderXmlError(Exception innerException = null)
            : base("Fehler beim erstellen der CardReader XML Datei.", innerException)
        {
        }
    }

    public class CardReaderXmlFolderError : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.XmlFolderError; }
        }
        public CardReaderXmlFolderError(Exception innerException = null)
            : base("Fehler beim erstellen des Ordners für die CardReader XML Datei.", innerException)
        {
        }
    }

    public class CardReaderXmlSaveFileError : HttpException
    {
        public override int HttpStatusCode
        {
            get { return Exceptions.XmlSaveFileError; }
        }
        /// <summary>
        /// The message names the offline path and asks the user to check read and write
        /// permissions.
        /// </summary>
        public CardReaderXmlSaveFileError(Exception innerException = null)
            : base("Fehler beim speichern der XML Datei in den Offline Pfad. Überprüfen Sie die Schreib- und Leserechte.", innerException)
        {
        }
    }

    public static class ExceptionsExtension
    {
        /// <summary>
        /// Works on any caught exception. For example, a CardReaderPortException gives 459 and an
        /// InvalidOperationException gives 501. Inner exceptions are not examined, so a plain
        /// Exception wrapping a card reader exception still gives 501.
        /// </summary>
        public static int GetHttpStatusCode(this Exception exception)
        {
            // A null receiver also yields 501, because the is pattern fails on null instead of
            // throwing.
            return exception is HttpException httpException ? httpException.HttpStatusCode : 501;
        }
    }
}
