using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace CardReader.Silverlight
{
    public static class HttpExtensions
    {
        /// <summary>
        /// захисний метод
        /// перевіряє, чи успішна відповідь
        /// якщо так, повертає true і тоді можна
        /// відправляти повідомлення і отримувати данні
        /// інакше виводить повідомлення помилки і повертає false
        /// </summary>
        public static async Task<bool> CheckHttpResponseMessage(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
                return true;
            // Failure to read the body is swallowed so the caller always gets false, never an
            // exception.
            try
            {
                string res = await response.GetContentMessage();
                Console.WriteLine(res);
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// допоміжний метод для розбору помилок
        /// </summary>
        public static async Task<string> GetContentMessage(this HttpResponseMessage response)
        {
            // Returned only when the reply has no content at all.
            string returnString = "Keine weiteren Informationen verfügbar";
            if (response.Content == null)
                return returnString;
            string value = await response.Content.ReadAsStringAsync();
            if (!string.IsNullOrEmpty(value) && value.Contains("\"Message\":"))
            {
                try
                {
                    // Trimming braces then dropping the key only yields clean text for a body
                    // holding Message alone, e.g. {"Message":"x"} gives x; other fields stay in
                    // the result.
                    value = value.Trim(new char[] { '{', '}' });
                    value = value.Replace("\"Message\":", string.Empty);
                    return value.Trim(new char[] { '"' });
                }
                catch (Exception)
                {
                }
            }
            // An empty body comes back as it is, not as the fallback note; a body without
            // "Message": comes back raw.
            return value;
        }
    }
}
