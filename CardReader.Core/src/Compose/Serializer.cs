/*
 * Base class that gives a settings type JSON file persistence through Newtonsoft.
 */
using System;
using System.IO;
using CardReader.Core.Model;
using Newtonsoft.Json;

namespace CardReader.Core.Compose
{
    public class Serializer<T> where T : class
    {
        public void ToJson(string fileName)
        {
            try
            {
                // Serializes this, which is the runtime derived object, so all public properties
                // of a subclass such as CardReaderSettings are written. Any failure becomes
                // CardReaderXmlError without the cause.
                File.WriteAllText(fileName, JsonConvert.SerializeObject(this));
            }
            catch (Exception)
            {
                throw new CardReaderXmlError();
            }
        }

        public static T FromJson(string fileName)
        {
            try
            {
                // Returns null for a missing file, unreadable or malformed JSON, or JSON null, so
                // callers can fall back to defaults.
                return JsonConvert.DeserializeObject<T>(File.ReadAllText(fileName));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
