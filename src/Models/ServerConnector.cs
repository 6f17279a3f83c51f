using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;

namespace Models
{
    /// <summary>
    /// Sends request models to the game server. Every request is a POST of the model's JSON body
    /// to its URL; the answer is parsed as T.
    /// </summary>
    public static class ServerConnector
    {
        /// <summary>
        /// Set by the host; when non-empty it replaces the remote-config server_url. It must end
        /// with "/".
        /// </summary>
        public static string OverrideServerUrl { get; set; }

        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>
        /// Returns null, and never throws, when the request is refused locally (no sign-in or no
        /// connection) or fails: network error, non-2xx status, empty body or unparsable JSON.
        /// The continuation resumes on the caller's synchronization context (the main thread).
        /// </summary>
        public static async Task<T> GetModelRequest<T>(this IRequestModel request) where T : class
        {
            if (!request.IsAuthorizedAndInternetAvailable())
            {
                return null;
            }

            // The body is built before the first await, while shared state read by
            // ConstructBody still holds the values of this call.
            string url = request.GetURL();
            string body = request.GetBody();

            try
            {
                using (var content = new StringContent(body, Encoding.UTF8, "application/json"))
                using (HttpResponseMessage response = await _client.PostAsync(url, content))
                {
                    string text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        Debug.LogError($"Request {url} failed: {(int)response.StatusCode} {text}");
                        return null;
                    }

                    if (string.IsNullOrEmpty(text))
                    {
                        return null;
                    }

                    return JsonConvert.DeserializeObject<T>(text);
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"Request {url} failed: {e.Message}");
                return null;
            }
        }
    }
}
