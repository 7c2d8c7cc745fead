using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using EngineCommunication.ResponseMessages;
using RequestResponseModels.EngineModels;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using RequestResponseModels;

namespace EngineCommunication
{
    /// <summary>
    /// Class that implements a client to allow communication to an API following the Metashield API Specs
    /// </summary>
    internal partial class MetashieldHttpClient : IDisposable
    {

        #region Async

        /// <summary>
        /// Makes a request to an API to extract information running an algorithm to learn the structure of the analyzed net
        /// </summary>
        /// <param name="webSite">Website to analzye</param>
        /// <param name="startDate">Since when we want to analyze</param>
        /// <param name="endDate">To when we want to analyze</param>
        /// <param name="numResults">Number results to show</param>
        /// <returns>The Structure created with the response</returns>
        public async Task<ICollection<ResultResponseModel>> GetNetworkLearningAsync(string webSite, DateTime startDate, DateTime endDate, int numResults)
        {
            // Stays empty when the status is not a success, so callers get an empty collection
            // rather than null and must check LastStatusCode to tell a failure from no results.
            ICollection < ResultResponseModel > responseFound = new List <ResultResponseModel> ();
            // The relative path comes from formatting the version template with the endpoint name,
            // and is resolved against BaseAddress, so a base address without a trailing slash
            // drops its last path segment.
            Uri address = new Uri(new Uri(this.BaseAddress), string.Format(APIConstants.GetApiAPIVersion1(), APIConstants.GetApiLearnNetwork()));
            // Headers go on the shared default headers, so they apply to every request this client
            // sends, including concurrent ones.
            AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            RequestParameters < string, DateTime, DateTime, int> networkLearningRequest = new RequestParameters<string, DateTime, DateTime, int>(webSite, startDate, endDate, numResults);   

            // The four values are posted together as one JSON body.
            HttpResponseMessage response = await this.httpClient.PostAsJsonAsync(address, networkLearningRequest);

            if (response.IsSuccessStatusCode)
            {
                HandleResponse(response);
                responseFound = await response.Content.ReadAsAsync<ICollection<ResultResponseModel>> ();
            }
            else
            {
                // LastStatusCode is set only on failure here, so after a success it still holds an
                // earlier value.
                LastStatusCode = response.StatusCode;
            }
            return responseFound;
        }

        /// <summary>
        /// Sends a website to the API and gets the number of results found for it
        /// </summary>
        /// <param name="webSite">Website to query</param>
        /// <returns>The response message built from the API answer</returns>
        public async Task<EngineHttpClientResponse> GetNumberOfResultsAsync(string webSite)
        {
            Uri address = new Uri(new Uri(this.BaseAddress), string.Format(APIConstants.GetApiAPIVersion1(), APIConstants.GetApiNumberOfResults()));
            AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPIGetNumberOfResults());

            // The site goes as a plain text body, not JSON. If the POST faults or is cancelled,
            // reading tc.Result inside the continuation throws, and that exception surfaces from
            // the await.
            return await this.httpClient.PostAsync(address, new StringContent(webSite)).ContinueWith(tc =>
            {
                // HandleResponse runs for every status here, not only for success as in
                // GetNetworkLearningAsync.
                HandleResponse(tc.Result);
                return mResponse.GetResponseMessage(tc.Result.StatusCode, tc.Result.ReasonPhrase, tc.Result.Content, tc.Result.Headers);
            });
        }

        /// <summary>
        /// Sends a website to the API and gets the number of analyzed results for it
        /// </summary>
        /// <param name="webSite">Website to query</param>
        /// <returns>The response message built from the API answer</returns>
        public async Task<EngineHttpClientResponse> GetNumberOfAnalyzedResultsAsync(string webSite)
        {
            Uri address = new Uri(new Uri(this.BaseAddress), string.Format(APIConstants.GetApiAPIVersion1(), APIConstants.GetApiNumberOfAnalyzedResults()));
            AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            // Builds on the same response type as the number-of-results call, so both calls parse
            // the answer the same way.
            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPIGetNumberOfResults());

            return await this.httpClient.PostAsync(address, new StringContent(webSite)).ContinueWith(tc =>
            {
                HandleResponse(tc.Result);
                return mResponse.GetResponseMessage(tc.Result.StatusCode, tc.Result.ReasonPhrase, tc.Result.Content, tc.Result.Headers);
            });
        }

        #endregion Async
    }
}
