/*
 * Wraps engine API calls over one shared httpClient: fetching the outdated signature file names,
 * fetching signature text, and posting a profile. Each call resolves a path from Paths.ApiFormat
 * against BaseAddress and edits the client's DefaultRequestHeaders, so header changes made by one
 * call carry into later calls. LastStatusCode and HandleResponse keep the outcome of the latest
 * response.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;

using RequestResponseModels;
using RequestResponseModels.RequestResponseModels;
using EngineCommunication.ResponseMessages;

namespace EngineCommunication
{
    /// <summary>
    /// Wrapper around System.Net.Http.HttpClient. Specializes the handling of
    /// the engine response, wrapping it in an 'envelope' with other
    /// pertinent data.
    /// </summary>
    internal partial class MetashieldHttpClient : IDisposable
    {
		#region Async Public method
        /// <summary>
        /// Reads the body as a JSON string collection when the status is successful; otherwise it
        /// stores the status in LastStatusCode and returns an empty list.
        /// </summary>
        public async Task<ICollection<String>> GetOutdatedFiles()
        {
            ICollection<String> lResponse = new List<String>();
            // The formatted path is resolved against BaseAddress by standard Uri rules for
            // relative references.
            Uri uri = new Uri(new Uri(this.BaseAddress), string.Format(Paths.ApiFormat, Paths.EngineSignatureOutdated));
            this.AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            HttpResponseMessage response = await httpClient.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                this.HandleResponse(response);
                // ReadAsAsync picks a formatter by the response content type to deserialize the
                // collection.
                lResponse = await response.Content.ReadAsAsync<ICollection<String>>();
                return lResponse;
            }
            else{
                this.LastStatusCode = response.StatusCode;
            }
            return new List<String>();

        }

        /// <summary>
        /// Yields the response body as text, or an empty string when the status is unsuccessful or
        /// any exception is thrown.
        /// </summary>
        public async Task<string> SignatureTextByFilename(string filename)
        {
            try
            {
                Uri uri = new Uri(new Uri(this.BaseAddress), string.Format(Paths.ApiFormat, Paths.EngineSignatureByFilename));
                // The shared Accept header is cleared first, so it carries only text/plain.
                this.httpClient.DefaultRequestHeaders.Accept.Clear();
                this.httpClient.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue("text/plain"));
                HttpResponseMessage response = httpClient.GetAsync(uri).Result;
                // Unlike GetOutdatedFiles, the status is stored for successful responses as well.
                this.LastStatusCode = response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    return await response.Content.ReadAsStringAsync();
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Encapsulates the sending of an asynch ProfileResponseModel to the Metashield.  
        /// </summary>
        /// <param name="profile">The profile response model to be sent.</param>
        /// <returns>The wrapped response from the engine</returns>
        public async Task<EngineHttpClientResponse> AddProfile(ProfileResponseModel profile)
        {
            EngineHttpClientResponse retVal;
            Uri uri = new Uri(new Uri(this.BaseAddress), string.Format(Paths.ApiFormat, Paths.EngineAddProfile));
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            // Resetting Accept to JSON replaces any text/plain value left by
            // SignatureTextByFilename.
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue("application/json"));
            // The envelope builder is seeded with a ResponseAPIGetSetProfile model that the engine
            // reply is mapped into.
            MetashieldEngineResponse mResponse = 
                new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            // The continuation runs once the post completes; if the post faulted, reading
            // hmsg.Result rethrows as an AggregateException.
            retVal = await httpClient.PostAsJsonAsync(uri, profile)
                                                .ContinueWith<EngineHttpClientResponse>(
                                                (hmsg) =>
                                                {
                                                    this.HandleResponse(hmsg.Result);
                                                    return mResponse.GetResponseMessage(hmsg.Result.StatusCode,
                                                        hmsg.Result.ReasonPhrase, hmsg.Result.Content,
                                                        hmsg.Result.Headers);
                                                });
            return retVal;
        }

        #endregion
    }
}
