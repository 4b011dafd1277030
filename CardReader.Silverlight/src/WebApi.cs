/*
 * Client for a card reader web service that resolves every endpoint against one base address. Each
 * public call first writes its own name into the shared message field, sends one HTTP request, and
 * on any exception replaces that message with the exception text and returns a fallback value
 * instead of throwing. After a call, Message therefore holds either that call's name or the
 * details of its failure. All calls write the one message field, so overlapping calls overwrite
 * each other's message.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using CardReader.Core.Model;
using CardReader.ObjectModel;
using Newtonsoft.Json;

namespace CardReader.Silverlight
{
    // ReSharper disable once InconsistentNaming
    public class WebApi
    {
        private readonly Uri baseAddress;
        /// <summary>
        /// Starts as an empty string and is never set to null; holds the name of the call last
        /// started, or the exception chain text from the last failure.
        /// </summary>
        private string message;

        public WebApi(Uri baseAddress)
        {
            this.baseAddress = baseAddress;
            this.message = string.Empty;
        }

        public string Message => this.message;

        /// <summary>
        /// Sends a request to the base address itself. The result is true only for status 200, so
        /// other success codes and non-HTTP responses count as unavailable.
        /// </summary>
        public async Task<bool> ServiceAvailable()
        {
            this.message = "Service Available()";
            try
            {
                // Error status codes make GetResponseAsync throw a WebException, which the catch
                // below turns into false with the error in Message.
                using (var response = await WebRequest.Create(this.baseAddress.AbsoluteUri).GetResponseAsync())
                {
                    var httpResponse = response as HttpWebResponse;
                    return httpResponse?.StatusCode == HttpStatusCode.OK;
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
                return false;
            }
        }

        public async Task<string> GetCurrentReader()
        {
            this.message = "GetCurrentReader()";
            try
            {
                using (var client = new HttpClient())
                {
                    var uri = new Uri(this.baseAddress, $"../api/cardreader/GetCurrentReader");
                    var responseMessage = await client.GetAsync(uri);

                    // If the response check fails, control falls through to the empty-string
                    // return and Message keeps the call name.
                    if (await responseMessage.CheckHttpResponseMessage())
                    {
                        return await responseMessage.Content.ReadAsStringAsync();
                    }
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
            }
            return string.Empty;
        }

        public async Task<ClientDescriptor> GetClientDescriptor()
        {
            this.message = "GetClientDescriptor()";
            try
            {
                using (var httpClient = new HttpClient())
                {
                    var uri = new Uri(this.baseAddress, $"../api/cardreader/GetClientDescriptor");
                    var responseMessage = await httpClient.GetAsync(uri);

                    if (await responseMessage.CheckHttpResponseMessage())
                    {
                        var result = await responseMessage.Content.ReadAsStringAsync();
                        var clientDescriptor = JsonConvert.DeserializeObject<ClientDescriptor>(result);
                        // The prefix test is case-insensitive. A null BiosSerial throws here, and
                        // the catch turns that into a null result.
                        if ((clientDescriptor != null) && clientDescriptor.BiosSerial.ToLower().StartsWith("vmware-"))
                        {
                            // Strips the seven-character prefix, then removes spaces and hyphens.
                            // For example, "VMware-56 4d-1a" becomes "564d1a".
                            clientDescriptor.BiosSerial = clientDescriptor.BiosSerial.Substring(7).Replace(" ", string.Empty).Replace("-", string.Empty);
                        }
                        return clientDescriptor;
                    }
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
            }
            return null;
        }

        public async Task<List<DeviceData>> GetDevices()
        {
            this.message = "GetDevices()";
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // This ten-second limit applies only to this call. A timeout throws and ends
                    // in the catch, so the method returns null.
                    httpClient.Timeout = TimeSpan.FromSeconds(10);
                    var uri = new Uri(this.baseAddress, $"../api/cardreader/GetDevices");
                    var response = await httpClient.GetAsync(uri);
                    if (response.IsSuccessStatusCode)
                    {
                        var jsonData = await response.Content.ReadAsStringAsync();
                        return JsonConvert.DeserializeObject<List<DeviceData>>(jsonData);
                    }
                    else
                    {
                        var errorMessage = await response.GetContentMessage();
                        // Thrown inside the try and caught at once, so the status code and server
                        // reason reach Message together with a stack trace, and the method returns
                        // null.
                        throw new Exception($"Die Ermittlung der bekannten Kartenlesertypen schlug mit dem Returncode {response.StatusCode} fehl. Grund: {errorMessage}");
                    }
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
            }
            return null;
        }

        public async Task<ushort> FindPortAutomatically(string uniqueName, ushort readerNumber = 1)
        {
            this.message = $"FindPortAutomatically({uniqueName},{readerNumber})";
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // Escaping keeps spaces and ampersands in the name from breaking the query
                    // string. A null name throws, and the method then returns ushort.MaxValue.
                    var uri = new Uri(this.baseAddress, $"../api/cardreader/FindPortAutomatically/?uniqueName={Uri.EscapeDataString(uniqueName)}&readerNumber={readerNumber}");
                    var responseMessage = await httpClient.GetAsync(uri);

                    if (await responseMessage.CheckHttpResponseMessage())
                    {
                        var result = await responseMessage.Content.ReadAsStringAsync();
                        // There are three outcomes: the port number parsed from the JSON body, 0
                        // when the response check fails, or ushort.MaxValue after an exception.
                        return JsonConvert.DeserializeObject<ushort>(result);
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
            }
            return ushort.MaxValue;
        }

        public async Task<bool> Setup(string uniqueName, ushort readerNumber = 1, ushort readerPortNumber = 150)
        {
            this.message = $"Setup({uniqueName},{readerNumber},{readerPortNumber})";
            try
            {
                using (var httpClient = new HttpClient())
                {
                    // The POST body is empty because all settings travel in the query string.
                    var content = new StringContent(string.Empty, Encoding.UTF8, "application/json");
                    var uriText = $"../api/cardreader/Setup/?uniqueName={Uri.EscapeDataString(uniqueName)}&readerNumber={readerNumber}&readerPortNumber={readerPortNumber}";
                    var uri = new Uri(this.baseAddress, uriText);
                    var response = await httpClient.PostAsync(uri, content);
                    // A non-success status returns false but leaves Message as the call name,
                    // unlike an exception.
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
            }
            return false;
        }

        public async Task<Versicherter> GetData(bool save = false)
        {
            this.message = "GetData()";
            try
            {
                using (var http = new HttpClient())
                {
                    var uri = new Uri(this.baseAddress, $"../api/cardreader/GetData");
                    var responseMessage = await http.GetAsync(uri);

                    if (await responseMessage.CheckHttpResponseMessage())
                    {
                        var text = await responseMessage.Content.ReadAsStringAsync();
                        // An empty or whitespace body yields null, the same result as a failed
                        // request.
                        return string.IsNullOrWhiteSpace(text) ? null : Versicherter.Deserialize(text);
                    }
                }
            }
            catch (Exception exception)
            {
                this.message = this.GetExceptionText(exception);
            }
            return null;
        }
        /// <summary>
        /// Builds text recursively: the message and stack trace of each exception, then the same
        /// for its inner exception. With one inner exception, the result is the outer message, the
        /// outer trace, the inner message and the inner trace.
        /// </summary>
        private string GetExceptionText(Exception exception)
        {
            var builder = new StringBuilder();
            builder.AppendLine(exception.Message);
            builder.AppendLine(exception.StackTrace);

            if (exception.InnerException != null)
            {
                builder.AppendLine(this.GetExceptionText(exception.InnerException));
            }

            return builder.ToString();
        }
    }
}
