/*
 * Three async calls to the engine's HTTP API share one httpClient: each calls
 * AddMetashieldClientHeaders on its DefaultRequestHeaders, resolves a request-type path against
 * BaseAddress and sends. The first two turn only the status code, reason phrase and headers into
 * an EngineHttpClientResponse through a MetashieldEngineResponse built around a per-call result
 * object. GetNotificationAsync instead reads the JSON body. Default headers persist on the client,
 * so GetExchangeDataAsync sends whatever Accept value an earlier call left.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using RequestResponseModels.EngineModels;
using RequestResponseModels.ConsoleModels;
using System.Net.Http.Formatting;

using MetashieldConfiguration;
using System.Web;
using EngineCommunication.ResponseMessages;
using Newtonsoft.Json;




namespace EngineCommunication
{
    internal partial class MetashieldHttpClient : IDisposable
    {
        public async Task<EngineHttpClientResponse> GetExchangeDataAsync()
        {
            // The request-type template gets EngineOrderType.SETUP as its only format argument
            // before being resolved relative to BaseAddress.
            Uri uri = new Uri((new Uri(BaseAddress)),
                String.Format(StringConstantsTableRepository.RequestType.GetExchangeData, EngineOrderType.SETUP));

            {
                AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            }

            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPIGenerateResultsStatistics());

            // Reading tc.Result on a faulted GetAsync throws an AggregateException, which then
            // surfaces from this await.
            return await httpClient.GetAsync(uri).ContinueWith((tc) =>
            {
                return mResponse.GetResponseMessage(
                    tc.Result.StatusCode,
                    tc.Result.ReasonPhrase,
                    tc.Result.Headers);

            });
        }


        public async Task<EngineHttpClientResponse> SetNotificationToReceivedAsync(SetNotificationModel setNotificationModel)
        {
            {
                AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            }

            Uri uri = new Uri((new Uri(BaseAddress)),
                StringConstantsTableRepository.RequestType.SetNotificationReceived);

            // Clearing first keeps repeated calls from piling duplicate application/json entries
            // onto the shared default Accept header.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPITaskSetNotificationToDone());

            // The model is sent as a JSON body, but the reply body is not read; only its status,
            // reason phrase and headers decide the result.
            return await httpClient.PostAsync(uri, setNotificationModel, new JsonMediaTypeFormatter()).ContinueWith((tc) =>
            {
                return mResponse.GetResponseMessage(
                    tc.Result.StatusCode,
                    tc.Result.ReasonPhrase,
                    tc.Result.Headers);

            });

        }


        public async Task<CommunicationTaskModel> GetNotificationAsync()
        {
            {
                AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            }

            Uri uri = new Uri((new Uri(BaseAddress)),
                StringConstantsTableRepository.RequestType.GetNotification);

            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPITaskGetNotification());

            // A success reply's body is deserialized into CommunicationTaskModel by the Web API
            // client formatters; an error status gives null.
            using (HttpResponseMessage response = await httpClient.GetAsync(uri))
                return response.IsSuccessStatusCode ? await response.Content.ReadAsAsync<CommunicationTaskModel>() : null;

        }

    }
}
