/*
 * Sends a file-analysis request to the engine's analyzer endpoint and turns the HTTP reply into an
 * AnalyzeFileResponseModel with a result type and a client message. A model with no file name is
 * returned at once as a file error, with no network call. Otherwise the model is posted as JSON,
 * the reply goes through HandleResponse and is classified by MetashieldEngineResponse, and its
 * body is read back as the result model.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using EngineCommunication.ResponseMessages;
using RequestResponseModels;
using RequestResponseModels.EngineModels.Analyzer;
using ResultType = RequestResponseModels.RequestResponseModels.ResultType;
namespace EngineCommunication
{
    internal partial class MetashieldHttpClient : IDisposable
    {
        #region Actions

        public async Task<AnalyzeFileResponseModel> AnalyzeFileAsync(AnalyzeFileResponseModel analyzeFile)
        {
            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPICoreAnalyzeFile());

            if (string.IsNullOrEmpty(analyzeFile.FileName))
            {
                analyzeFile.ResultType = ResultType.FileError;
                analyzeFile.Messages = LanguageEC.Error_file_extension_empty;
                return analyzeFile;
            }

            Uri requestUri = new Uri(new Uri(BaseAddress), "api/analyzer/analyze");
            // The client's default headers are shared, so clearing first stops repeated calls from
            // piling up duplicate Accept entries.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            EngineHttpClientResponse result = await httpClient.PostAsJsonAsync(requestUri.ToString(), analyzeFile)
                .ContinueWith(tc =>
                {

                    // Reading tc.Result rethrows if the post itself faulted.
                    HandleResponse(tc.Result);

                    return mResponse.GetResponseMessage(tc.Result.StatusCode, tc.Result.ReasonPhrase, tc.Result.Content, tc.Result.Headers);
                }
                );
            // An empty or unreadable body leaves null, which becomes a blank model so the
            // status and message fields below can still be set.
            AnalyzeFileResponseModel apiResult = null;
            try
            {
                // Any read or deserialization failure is caught, leaving apiResult null.
                apiResult = result.Content.ReadAsAsync<AnalyzeFileResponseModel>().Result;
            }
            catch (Exception)
            {
            }
            if (apiResult == null)
            {
                apiResult = new AnalyzeFileResponseModel();
            }

            if (result.ResponseType == EngineReturnValuesType.Error)
            {
                apiResult.Messages = result.ResponseMessage;
                apiResult.ResultType = ResultType.FileError;
                apiResult.MessageToClient = LanguageEC.Error_processing_file;
                // Clearing avoids showing the same text twice when the engine message equals the
                // client message.
                if (apiResult.Messages == apiResult.MessageToClient)
                    apiResult.Messages = string.Empty;
                return apiResult;
            }

            // Any ResultType carried in the body is overwritten here.
            apiResult.ResultType = ResultType.Success;
            apiResult.MessageToClient = LanguageEC.File_analyze_success;
            return apiResult;
        }
        #endregion
    }
}
