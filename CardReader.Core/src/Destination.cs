/*
 * Addressing for Command: Card is 0 and Terminal is 1, the values cast into DestinationAddress.
 */
namespace CardReader.Core
{
    public enum Destination : byte
    {
        Card,
        Terminal
    }
}
