using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace EngineCommunication
{
    /// <summary>
    /// Reads the error the engine sends in the body of a failed response
    /// </summary>
    internal static class HttpResponseMessageExtensions
    {
        internal class EngineErrorMessage
        {
            public string ResponseMessage { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// The JSON error body, or null when the body is empty or is not such an error
        /// </summary>
        public static async Task<EngineErrorMessage> ReadErrorMessage(this HttpResponseMessage response)
        {
            try
            {
                return JsonConvert.DeserializeObject<EngineErrorMessage>(await response.Content.ReadAsStringAsync());
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
