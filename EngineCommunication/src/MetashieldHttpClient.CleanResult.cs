using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using EngineCommunication.Configuration;
using EngineCommunication.ResponseMessages;
using RequestResponseModels.RequestResponseModels;
using System.IO;
using System.Net.Http.Headers;

namespace EngineCommunication
{
    internal partial class MetashieldHttpClient : IDisposable
    {
        #region [ Clean file V2 ]

        /// <summary>
        /// Gets the clean result of a file from the engine
        /// </summary>
        /// <param name="id">File identifier</param>
        /// <returns>Engine response content, or empty when the request fails</returns>
        public async Task<string> CleanFileViaGet(string id)
        {
            // Any exception, including a failed or unreachable request, is caught below and turned
            // into an empty string, so callers cannot tell a failure from an empty reply except
            // through LastStatusCode.
            try
            {
                // Instance url
                var requestUri = new Uri(new Uri((this.BaseAddress)), String.Format(MessagesResources.OperationUrlV3, id));

                // Add headers for clean file with params or streams
                this.AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
                // These headers go on the shared client's defaults, so every later request from
                // this client carries them too.
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(@"application/json"));

                var msgResponse = httpClient.GetAsync(requestUri + "api/v3/cleanResult/" + id).Result;
                // Recorded before the success check so callers can inspect the status even when
                // empty is returned.
                this.LastStatusCode = msgResponse.StatusCode;
                if (msgResponse.IsSuccessStatusCode)
                {
                    return await msgResponse.Content.ReadAsStringAsync();
                }

                return string.Empty;
            }
            catch (Exception)
            {
                // Intenal error with endpoint
                return string.Empty;
            }
        }

        #endregion
    }
}
