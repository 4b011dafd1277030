/*
 * Turns HTTP responses into a success flag and, on failure, writes a readable error text to the
 * console. CheckHttpResponseMessage decides success from the status code alone, and it only reads
 * the body through GetContentMessage when the status is not a success.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CardReader.Client.Extensions
{
    public static class HttpExtensions
    {
        /// <summary>
        /// Returns false for every non-success status, even if reading or printing the body throws,
        /// because the catch block swallows the exception.
        /// </summary>
        public static async Task<bool> CheckHttpResponseMessage(this HttpResponseMessage response)
        {
            if (response.IsSuccessStatusCode)
            {
                return true;
            }

            try
            {
                var message = await GetContentMessage(response);
                Console.WriteLine(message);
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Pulls out a message from a JSON error body, for example {"Message":"Reader busy"}
        /// becomes Reader busy; if the body has no "Message": key, the raw text comes back, and if
        /// there is no content, a fixed fallback text does.
        /// </summary>
        private static async Task<string> GetContentMessage(this HttpResponseMessage response)
        {
            var errorMessage = "Keine weiteren Informationen verfügbar";
            if (response.Content != null)
            {
                errorMessage = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(errorMessage) && errorMessage.Contains("\"Message\":"))
                {
                    try
                    {
                        // Each step strips one layer: braces first, then the key, then the
                        // surrounding quotes.
                        errorMessage = errorMessage.Trim('{', '}');
                        errorMessage = errorMessage.Replace("\"Message\":", string.Empty);
                        errorMessage = errorMessage.Trim('"');
                        return errorMessage;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return errorMessage;
        }
    }
}
