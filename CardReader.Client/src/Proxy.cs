/*
 * A client for the card reader service's HTTP API. Every call resolves a "../api/cardreader/..."
 * route against one base address, sends one GET or POST, and maps a failed status to null, 0 or
 * false rather than throwing. Only CheckAccess catches exceptions, so transport errors from every
 * other method reach the caller. GetVersicherten builds on GetData, and CheckAccess and
 * GetOfflinePath call the same route.
 */
using CardReader.Client.Extensions;
using CardReader.Core.Model;
using CardReader.ObjectModel;
using Gradient.DeviceService.Interfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace CardReader.Client
{
    public class Proxy
    {
        private readonly Uri uri;

        public Proxy()
        {
            uri = Settings.GetServiceUri(false);
        }

        public Proxy(Uri baseAddress)
        {
            uri = baseAddress;
        }

        /// <summary>
        /// Reports the outcome as a value rather than throwing: null means the service answered
        /// 200, otherwise it returns the caught exception or a new one carrying the status name.
        /// Other 2xx codes such as 204 count as failure here.
        /// </summary>
        public async Task<Exception> CheckAccess()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var route = $"../api/cardreader/GetOfflinePath";
                    var fullUri = new Uri(uri, route);

                    var response = await client.GetAsync(fullUri);

                    if (response.StatusCode != HttpStatusCode.OK)
                    {
                        return new Exception(response.StatusCode.ToString());
                    }
                    else
                    {
                        await response.Content.ReadAsStringAsync();
                    }

                    return null;
                }
            }
            catch (Exception e)
            {
                return e;
            }
        }


        /// <summary>
        /// Returns null when the status is not a success; otherwise it returns the JSON body
        /// deserialized into a ClientDescriptor.
        /// </summary>
        public async Task<ClientDescriptor> GetClientDescriptor()
        {
            using (var client = new HttpClient())
            {
                var route = $"../api/cardreader/GetClientDescriptor";
                var fullUri = new Uri(uri, route);

                var result = await client.GetAsync(fullUri);

                if (!await result.CheckHttpResponseMessage())
                {
                    return null;
                }

                var jsonString = await result.Content.ReadAsStringAsync();
                var model = JsonConvert.DeserializeObject<ClientDescriptor>(jsonString);

                return model;
            }
        }

        public async Task<IEnumerable<DeviceData>> GetDevices()
        {
            using (var client = new HttpClient())
            {
                var route = $"../api/cardreader/GetDevices";
                var fullUri = new Uri(uri, route);

                var result = await client.GetAsync(fullUri);

                if (!await result.CheckHttpResponseMessage())
                {
                    return null;
                }

                var jsonString = await result.Content.ReadAsStringAsync();
                var model = JsonConvert.DeserializeObject<IEnumerable<DeviceData>>(jsonString);

                return model;
            }
        }

        /// <summary>
        /// A failed request returns 0, which is the same value a service reply of port 0 would
        /// produce.
        /// </summary>
        public async Task<ushort> FindPortAutomatically(string uniqueName, ushort readerNumber = 1)
        {
            using (var client = new HttpClient())
            {
                // uniqueName is escaped because it is free text, while the numbers need no
                // escaping.
                var route = $"../api/cardreader/FindPortAutomatically/?uniqueName={Uri.EscapeDataString(uniqueName)}&readerNumber={readerNumber}";
                var fullUri = new Uri(uri, route);

                HttpResponseMessage result = await client.GetAsync(fullUri);

                if (!await result.CheckHttpResponseMessage())
                {
                    return 0;
                }

                var jsonString = await result.Content.ReadAsStringAsync();
                var port = JsonConvert.DeserializeObject<ushort>(jsonString);

                return port;
            }
        }

        /// <summary>
        /// Sends its arguments only in the query string; the POST body is an empty JSON string. The
        /// result is the status check from CheckHttpResponseMessage.
        /// </summary>
        public async Task<bool> Setup(string uniqueName, ushort readerNumber = 1, ushort readerPortNumber = 150)
        {
            using (var client = new HttpClient())
            {
                var data = new StringContent(string.Empty, Encoding.UTF8, "application/json");
                var route = $"../api/cardreader/Setup/?uniqueName={Uri.EscapeDataString(uniqueName)}&readerNumber={readerNumber}&readerPortNumber={readerPortNumber}";
                var fullUri = new Uri(uri, route);

                var response = await client.PostAsync(fullUri, data);

                return await response.CheckHttpResponseMessage();
            }
        }

        /// <summary>
        /// Returns the raw JSON text instead of an object, and null both on failure and on 204 No
        /// Content.
        /// </summary>
        public async Task<string> GetData(bool save = false, string bsnr = null, string lanr = null)
        {
            using (var client = new HttpClient())
            {
                var route = $"../api/cardreader/GetData";

                // The query is added only when saving, and then bsnr and lanr are always sent,
                // empty if they are null; true is formatted as "True".
                if (save)
                {
                    route += $"/?save={true}&bsnr={bsnr}&lanr={lanr}";
                }

                var fullUri = new Uri(uri, route);

                var result = await client.GetAsync(fullUri);

                if (!await result.CheckHttpResponseMessage())
                {
                    return null;
                }

                if (result.StatusCode == HttpStatusCode.NoContent)
                {
                    return null;
                }

                string jsonString = await result.Content.ReadAsStringAsync();

                return jsonString;
            }
        }

        /// <summary>
        /// Treats a null, empty or whitespace-only reply from GetData as no insured person and
        /// returns null without calling Deserialize.
        /// </summary>
        public async Task<Versicherter> GetVersicherten()
        {
            var data = await GetData();
            return string.IsNullOrWhiteSpace(data) ? null : Versicherter.Deserialize(data);
        }

        /// <summary>
        /// Calls the same route as CheckAccess, but returns the body text, or null on failure or
        /// 204.
        /// </summary>
        public async Task<string> GetOfflinePath()
        {
            using (var client = new HttpClient())
            {
                var route = $"../api/cardreader/GetOfflinePath";
                var fullUri = new Uri(uri, route);

                var result = await client.GetAsync(fullUri);

                if (!await result.CheckHttpResponseMessage())
                {
                    return null;
                }

                if (result.StatusCode == HttpStatusCode.NoContent)
                {
                    return null;
                }

                var jsonString = await result.Content.ReadAsStringAsync();

                return jsonString;
            }
        }

        /// <summary>
        /// Unlike GetData and GetOfflinePath, it has no separate No Content check, so a 204 reply
        /// returns whatever the body holds rather than null.
        /// </summary>
        public async Task<string> GetCurrentReader()
        {
            using (var client = new HttpClient())
            {
                var route = $"../api/cardreader/GetCurrentReader";
                var fullUri = new Uri(uri, route);

                var result = await client.GetAsync(fullUri);

                if (!await result.CheckHttpResponseMessage())
                {
                    return null;
                }

                var jsonString = await result.Content.ReadAsStringAsync();

                return jsonString;
            }
        }
    }
}
