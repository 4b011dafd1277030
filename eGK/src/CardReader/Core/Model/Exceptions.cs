/*
 * Consecutive numeric error codes 450 to 462 for card reader failures; exactly one exception class
 * deriving from HttpException returns each as HttpStatusCode.
 */
namespace CardReader.Core.Model
{
    public static class Exceptions
    {
        public const int InitError = 450;
        public const int CloseError = 451;
        public const int CardNotFound = 452;
        public const int ResetError = 453;
        public const int DataNotFound = 454;
        public const int ReadError = 455;
        public const int EraseError = 456;
        public const int EjectError = 457;
        public const int ClosedError = 458;
        public const int PortError = 459;
        public const int XmlError = 460;
        public const int XmlFolderError = 461;
        public const int XmlSaveFileError = 462;
    }
}
