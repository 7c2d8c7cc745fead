/*
 * Calls the engine's results API through the shared httpClient, building each URI from BaseAddress
 * and EngineApiPaths.ApiRouteFormat. Each call first adds the client headers, then sends a GET or
 * POST. Statistics retrieval and result generation hand the raw status, reason, content and
 * headers to a MetashieldEngineResponse built around a response model. The all-statistics call
 * instead reads the body straight into a list of strings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MetashieldConfiguration;
using System.Net.Http.Headers;
using RequestResponseModels.EngineModels;
using EngineCommunication.ResponseMessages;
using System.Net.Http;

namespace EngineCommunication
{
    partial class MetashieldHttpClient : IDisposable
    {
        public async Task<EngineHttpClientResponse> GetResultStatisticsAsync(string webSite)
        {

            Uri enginePath = new Uri(new Uri(BaseAddress), String.Format(EngineApiPaths.ApiRouteFormat, EngineApiPaths.ResultsStatistics));

            // DefaultRequestHeaders belong to the shared httpClient, so headers added here apply
            // to every later request sent through that client, not just this one.
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var mResponse = new MetashieldEngineResponse(new ResponseAPIGenerateResultsStatistics());

            // The continuation runs once the GET completes, and awaiting it yields whatever the
            // lambda returns; reading Result on a faulted or cancelled task throws an
            // AggregateException instead.
            return await httpClient.GetAsync(enginePath).ContinueWith(
                (mResponseMessage) =>
                {
                    var response = mResponseMessage.Result;
                    HandleResponse(response);
                    return mResponse.GetResponseMessage(response.StatusCode,
                        response.ReasonPhrase,
                        response.Content,
                        response.Headers);
                }
            );
        }

        public async Task<EngineHttpClientResponse> GenerateResultsAsync(string webSite)
        {
            var requestModel = new ResultResponseModel();

            var enginePath = new Uri(new Uri(BaseAddress), String.Format(EngineApiPaths.ApiRouteFormat, EngineApiPaths.Results));

            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var mResponse = new MetashieldEngineResponse(new ResponseAPIGetNumberOfResults());

            // The site string is posted as the raw request body; StringContent sends it as
            // text/plain in UTF-8 and throws if it is null.
            return await httpClient.PostAsync(enginePath, new StringContent(webSite)).ContinueWith(
                (mResponseMessage) =>
                {
                    var response = mResponseMessage.Result;
                    HandleResponse(response);
                    return mResponse.GetResponseMessage(response.StatusCode,
                        response.ReasonPhrase,
                        response.Content,
                        response.Headers);
                }
            );
        }


        public async Task<List<string>> GetAllResultStatisticsAsync()
        {
            

            Uri enginePath = new Uri(new Uri(BaseAddress), String.Format(EngineApiPaths.ApiRouteFormat, EngineApiPaths.AllResultStatistics));

            // create return object
            var results = new List<string>();

            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);

            HttpResponseMessage response = await httpClient.GetAsync(enginePath);

            // On a failure status the empty list is returned and HandleResponse is never called,
            // so callers cannot tell an error from an empty result.
            if (response.IsSuccessStatusCode)
            {
                HandleResponse(response);
                // The body is deserialized with the content's media-type formatter, replacing the
                // empty list created above.
                results = await response.Content.ReadAsAsync<List<string>>();
            }

            return results;
        }
    }
}
