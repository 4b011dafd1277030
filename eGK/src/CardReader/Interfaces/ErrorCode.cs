/*
 * Terminal and card type enums; Unknown comes first, so it is the default value 0.
 */
namespace CardReader.Interfaces
{
    public enum TerminalType
    {
        Unknown,
        Default,
        Mobile,
        Test,
        Xml
    }

    public enum CardType
    {
        Unknown,
        Kvk,
        Egk
    }
}
