/*
 * Wraps a raw signed status byte and also exposes it as a ResultCode.
 */
namespace CardReader.Core.Compose
{
    public enum ResultCode : sbyte
    {
        OK = 0,
        Error = 1
    }

    public class ReturnCode
    {
        public sbyte Value { get; private set; }
        public ResultCode Result { get; set; }

        public ReturnCode(sbyte value)
        {
            Value = value;
            // The cast keeps any value, and only 0 and 1 have named members, so -1 gives a Result
            // that is neither OK nor Error.
            Result = (ResultCode)value;
        }

        public static explicit operator ReturnCode(sbyte value)
        {
            return new ReturnCode(value);
        }

        public static implicit operator sbyte(ReturnCode value)
        {
            // Converting a null ReturnCode throws NullReferenceException.
            return value.Value;
        }
    }
}
