/*
 * Card reader device record; ToString returns UniqueName, or the type name when UniqueName is
 * null.
 */
namespace CardReader.Core.Model
{
    public class DeviceData
    {
        public string UniqueName { get; set; }
        public string Description { get; set; }
        public string Manufacturer { get; set; }

        public override string ToString()
        {
            return UniqueName ?? base.ToString();
        }
    }
}
