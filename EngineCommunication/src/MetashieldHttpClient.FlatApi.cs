using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;
using Newtonsoft.Json;
using RequestResponseModels.ConfigModels;
using RequestResponseModels.EngineModels;
using RequestResponseModels.RequestResponseModels;

namespace EngineCommunication
{
    /// <summary>
    /// Provides base http client support for Metashield, which is based off of Microsoft's .NET HttpClient.
    /// Source: http://msdn.microsoft.com/en-us/library/system.net.http.httpclient.aspx#
    /// Error Codes: http://msdn.microsoft.com/en-us/library/system.net.httpstatuscode(vs.110).aspx
    /// </summary>
    partial class MetashieldHttpClient : IDisposable
    {
        #region Private Properties

        /// <summary>
        /// Gets the configuration settings
        /// </summary>
        private static MetashieldEngineConfiguration Configuration
        {
            get { return MetashieldEngineConfiguration.Configuration; }
        }

        #region API URI Parts

        /// <summary>
        /// Retrives whether the API is available or not.
        /// </summary>
        private static readonly string ApiUriAlive =
            Configuration.ApiUriAlive.Url.Substring(Configuration.BaseApiUrl.Url.Length);

        /// <summary>
        /// Retrieves an array of results based on given information.
        /// </summary>
        private static readonly string ApiUriResults = 
            Configuration.ApiUriResults.Url.Substring(Configuration.BaseApiUrl.Url.Length);

        /// <summary>
        /// Retrieves an array of templates based on given information.
        /// </summary>
        private static readonly string ApiUriGetTemplate =
            Configuration.ApiUriGetTemplate.Url.Substring(Configuration.BaseApiUrl.Url.Length);

        /// <summary>
        /// Validates whether the given template against serverside validation.
        /// </summary>
        private static readonly string ApiUriCreateTemplate =
            Configuration.ApiUriCreateTemplate.Url.Substring(Configuration.BaseApiUrl.Url.Length);

        /// <summary>
        /// Validates whether the given template against serverside validation.
        /// </summary>
        private static readonly string ApiUriGetStatus =
            Configuration.ApiUriGetStatus.Url.Substring(Configuration.BaseApiUrl.Url.Length);

        #endregion

        #endregion

        #region Public Methods

        /// <summary>
        /// Checks whether or not this instance is receiving HTTP responses from the in-place 
        /// Metashield Engine Flat API.
        /// </summary>
        /// <returns>A boolean task indicating whether the request completes successfully.</returns>
        public async Task<EngineHttpClientResponse> IsApiReceivingRequests()
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            // DefaultRequestHeaders is shared by every request on this client, so each call
            // clears the Accept entries before adding the one it asks for.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The response wrapper is created before the request so that the continuation can
            // translate the status, reason, content and headers into an EngineHttpClientResponse.
            var response = new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            return await httpClient
                .GetAsync(new Uri(httpClient.BaseAddress, ApiUriAlive))
                .ContinueWith((task) =>
                {
                    // task.Result throws AggregateException if the GET faulted or was cancelled,
                    // so transport failures surface here and LastErrorMessage keeps its previous
                    // value.
                    CheckForError(task.Result);
                    return response.GetResponseMessage(task.Result.StatusCode, task.Result.ReasonPhrase,
                        task.Result.Content, task.Result.Headers);
                });
        }

        /// <summary>
        /// Submits a template of intellectual property to the Metashield Engine Flat API
        /// in order for it to begin the process of scanning the Web for potentional infringements.
        /// </summary>
        /// <param name="templateGuid">The client supplied identifier that represents the template.</param>
        /// <returns>A task that returns an awaitable response that represents the result of the request.</returns>
        public async Task<EngineHttpClientResponse> CreateTemplate(Guid templateGuid)
        {
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // This uses BaseAddress while the GET methods use httpClient.BaseAddress, so the two must
            // resolve to the same host for every endpoint to hit the same engine.
            var url = new Uri(new Uri(BaseAddress), ApiUriCreateTemplate);
            // These headers are added before the POST, as in the GET methods, so this request
            // carries them.
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            var requestGuid = templateGuid.ToString();
            // The GUID is sent as text/plain in its default hyphenated "D" format, not as JSON,
            // even though the Accept header asks for JSON back.
            return await httpClient
                .PostAsync(url, new StringContent(requestGuid))
                .ContinueWith((task) =>
                {
                    CheckForError(task.Result);
                    return response.GetResponseMessage(task.Result.StatusCode, task.Result.ReasonPhrase,
                        task.Result.Content, task.Result.Headers);
                });
        }

        /// <summary>
        /// Submits a template of intellectual property to the Metashield Engine Flat API
        /// in order for it to begin the process of scanning the Web for potentional infringements.
        /// </summary>
        /// <param name="template">The template as a request.</param>
        /// <returns>A task that returns an awaitable response that represents the result of the request.</returns>
        public async Task<EngineHttpClientResponse> CreateTemplate(TemplateResponseModel template)
        {
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var url = new Uri(new Uri(BaseAddress), ApiUriCreateTemplate);
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            // PostAsJsonAsync serializes the template with the default JSON formatter from
            // System.Net.Http.Formatting.
            return await httpClient
                .PostAsJsonAsync(url, template)
                .ContinueWith((task) =>
                {
                    CheckForError(task.Result);
                    return response.GetResponseMessage(task.Result.StatusCode, task.Result.ReasonPhrase,
                        task.Result.Content, task.Result.Headers);
                });
        }

        /// <summary>
        /// Indicates whether or not a template has results or not.
        /// </summary>
        /// <param name="guid"></param>
        /// <returns>
        /// A task that returns an awaitable string value of data that represents the request.
        /// </returns>
        public async Task<EngineHttpClientResponse> HasResults(Guid guid)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // For example, if ApiUriResults is "results", the path becomes "results/" followed by
            // the hyphenated GUID, resolved against the client base address.
            var uri = string.Format("{0}/{1}", ApiUriResults, guid);
            var url = new Uri(httpClient.BaseAddress, uri);
            var response = new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            return await httpClient
                .GetAsync(url)
                .ContinueWith((task) =>
                {
                    CheckForError(task.Result);
                    return response.GetResponseMessage(task.Result.StatusCode, task.Result.ReasonPhrase,
                        task.Result.Content, task.Result.Headers);
                });
        }

        /// <summary>
        /// Retrieves a template.
        /// </summary>
        /// <param name="templateGuid">The template guid to retrieve.</param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> GetTemplate(Guid templateGuid)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            var uri = string.Format("{0}/{1}", ApiUriGetTemplate, templateGuid);
            var url = new Uri(httpClient.BaseAddress, uri);
            var response = new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            return await httpClient
                .GetAsync(url)
                .ContinueWith((task) =>
                {
                    CheckForError(task.Result);
                    return response.GetResponseMessage(task.Result.StatusCode, task.Result.ReasonPhrase,
                        task.Result.Content, task.Result.Headers);
                });
        }

        /// <summary>
        /// Attemps to retrieve an awaitable collection of ResultResponseModel instances from the
        /// Metashield Flat API Engine.
        /// </summary>
        /// <param name="webSite">The email address to set the starting date for the template search.</param>
        /// <param name="startDate">The date of the start of the search.</param>
        /// <param name="endDate">The date of the end of the search.</param>
        /// <param name="numResults">The number of results to retrieve.</param>
        /// <returns>An awaitable Task that contains a collection of ResultResponseModels.</returns>
        public async Task<ICollection<ResultResponseModel>> GetResults(string webSite, DateTime startDate,
            DateTime endDate, int numResults)
        {
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // The values are placed after the query marker with no names and no encoding. The
            // dates are written in the current culture's default format, so any spaces or slashes
            // go into the URI exactly as produced.
            var uri = string.Format("{0}?{1}&{2}&{3}&{4}", ApiUriResults, webSite, startDate, endDate,
                numResults.ToString());
            var url = new Uri(httpClient.BaseAddress, uri);
            // ConfigureAwait(false) lets the rest of this method resume without the captured
            // context, so callers must not expect to resume on their original thread here.
            HttpResponseMessage response = await httpClient.GetAsync(url).ConfigureAwait(false);
            CheckForError(response);
            // CheckForError runs first so that LastErrorMessage holds the status text even when
            // this line throws HttpRequestException on a non-success code.
            response.EnsureSuccessStatusCode();
            ICollection<ResultResponseModel> results =
                await response.Content.ReadAsAsync<ICollection<ResultResponseModel>>().ConfigureAwait(false);
            return results;
        }

        #endregion
        #region Private Methods

        /// <summary>
        /// Sets the LastErrorMessage property to the current error message based off
        /// of the HTTP Response Message.
        /// </summary>
        /// <param name="response">The HTTP Response Message that contains revelant error message information.</param>
        private void CheckForError(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                // For example, a 404 response is recorded as "404 NotFound" followed by the reason
                // phrase.
                LastErrorMessage = string.Format("{0} {1} {2}", ((int) response.StatusCode).ToString(),
                    response.StatusCode.ToString(), response.ReasonPhrase);
            }
            else
            {
                // A successful response clears the message, so LastErrorMessage only ever reflects
                // the most recent completed call.
                LastErrorMessage = string.Empty;
            }
        }

        #endregion
    }
}
