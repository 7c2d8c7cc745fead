using EngineCommunication.Configuration;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.EngineModels;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace EngineCommunication
{
    /// <summary>
    /// Class to make the requests to the Engine.
    /// </summary>
    partial class MetashieldHttpClient : IDisposable
    {
        /// <summary>
        /// Return the avarege time based on the type(Modification or Scanning)
        /// Used in evaluator
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns> it returns the response of the engine</returns>
        public async Task<EngineHttpClientResponse> GetTimeAverageOfCleaningBySitesAndExtensions(string webSite)
        {
            return await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.GetTimeAverageOfCleaningBySitesAndExtensionsEndPoint + "/" + webSite);
           
        }

        /// <summary>
        /// Retunrs a list of all the web sites in the engine DB
        /// Used in admin tools
        /// </summary>
        /// <returns> a list of all the web sites in the engine DB </returns>
        public async Task<List<string>> GetAllWebSites()
        {
            return await GetAsync<List<string>>(MetaConfig.Instance.CommonProperties.EngineConnection.GetAllWebSitesEndPoint);
        }

        public async Task<EngineHttpClientResponse> GenerateResultsStatistics()
        {
            return await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.GenerateResultsStatisticsEndPoint);
        }

        /// <summary>
        /// Retunrs the instance module results
        /// Used in admin tools
        /// </summary>
        /// <param name="webSite"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public async Task<ICollection<ResultResponseModel>> ResultGetInstanceModuleResults(string webSite, DateTime startDate, DateTime endDate)
        {
            return await GetAsync<ICollection<ResultResponseModel>>(MetaConfig.Instance.CommonProperties.EngineConnection.ResultGetInstanceModuleResults + "/" + webSite + "/" + startDate.ToString("yyyy-MM-dd") + "/" + endDate.ToString("yyyy-MM-dd"));
        }
        /// <summary>
        /// Returns the interactions total cleanded
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> ResultTotalCleaned(string webSite)
        {
            return await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.ResultTotalCleaned + "/" + webSite);
        }

        /// <summary>
        /// Return the cleanings made by site and extension
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> ResultGetNumberOfCleaningBySitesAndExtensions(string webSite)
        {
            return await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.ResultGetNumberOfCleaningBySitesAndExtensionsEndPoint + "/" + webSite);
        }
        /// <summary>
        /// Returns the average time for each site and extension
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> ResultGetTimeAverageOfCleaningBySitesAndExtensions(string webSite)
        {
            return await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.ResultGetTimeAverageOfCleaningBySitesAndExtensionsEndPoint + "/" + webSite);

        }

        /// <summary>
        /// Returns a list of all the website in the engine DB
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> ResultGetAllWebSites()
        {
            return await GetAsync<List<string>>(MetaConfig.Instance.CommonProperties.EngineConnection.GetAllWebSitesEndPoint);
        }

        public async Task<EngineHttpClientResponse> ResultGenerateResultsStatistics()
        {
            return await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.GenerateResultsStatisticsEndPoint);
        }

        /// <summary>
        /// Ask for a pack of notifications that do not have the flag done set to true
        /// </summary>
        /// <returns>the pack of notifications</returns>
        public async Task<CommunicationTaskModel> GetNotificacion()
        {
            return await GetAsync<CommunicationTaskModel>(MetaConfig.Instance.CommonProperties.EngineConnection.GetNotificationEndpoint);
        }

        /// <summary>
        /// Sets the flag done to true when a notification is processed succesfully
        /// </summary>
        /// <param name="setNotificationModel"> an object that contains the instance module id and the id of the notification</param>
        /// <returns> HTTP status code returned </returns>
        public async Task<EngineHttpClientResponse> SetNotificationToDone(SetNotificationModel setNotificationModel)
        {
            return await PrivatePostAsJsonAsync(MetaConfig.Instance.CommonProperties.EngineConnection.SetNotificationToDoneEndpoint, setNotificationModel);
        }

        /// <summary>
        /// GET of an engine route; the reply carries the status, reason, content and headers.
        /// </summary>
        private async Task<EngineHttpClientResponse> PrivateGetAsync(string requestUri)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            return ToEngineResponse(await httpClient.GetAsync(requestUri));
        }

        /// <summary>
        /// GET of an engine route read as T; default when the status is not a success.
        /// </summary>
        private async Task<T> GetAsync<T>(string requestUri)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            HttpResponseMessage response = await httpClient.GetAsync(requestUri);
            HandleResponse(response);
            LastStatusCode = response.StatusCode;
            return response.IsSuccessStatusCode ? await response.Content.ReadAsAsync<T>() : default(T);
        }

        /// <summary>
        /// POST of the value as JSON to an engine route.
        /// </summary>
        private async Task<EngineHttpClientResponse> PrivatePostAsJsonAsync<T>(string requestUri, T value)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            return ToEngineResponse(await httpClient.PostAsJsonAsync(requestUri, value));
        }

        private EngineHttpClientResponse ToEngineResponse(HttpResponseMessage response)
        {
            HandleResponse(response);
            LastStatusCode = response.StatusCode;
            return new EngineHttpClientResponse(response.IsSuccessStatusCode ? EngineReturnValuesType.OK : EngineReturnValuesType.Error, response.ReasonPhrase, response.Content)
            {
                StatusCode = response.StatusCode,
                headers = response.Headers
            };
        }

        /// <summary>
        /// The instance the update was delivered for.
        /// </summary>
        private static string GetUpdateAuthData(UpdateData updateData)
        {
            return updateData?.InstanceId;
        }

        /// <summary>
        /// A new headers token from the request headers.
        /// </summary>
        private static string GetHeaderCredentials(ClientHeaders headers)
        {
            return headers?.GenerateHeaderToken();
        }

        /// <summary>
        /// Sends the next requests as the given instance with the given headers token; false when
        /// either is missing.
        /// </summary>
        private bool ApplyAuthHeaders(string instanceId, string headersToken)
        {
            if (string.IsNullOrEmpty(instanceId) || string.IsNullOrEmpty(headersToken) || RequestHeaders == null)
            {
                return false;
            }
            RequestHeaders.InstanceId = instanceId;
            RequestHeaders.HeadersToken = headersToken;
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            return true;
        }

        /// <summary>
        /// Configures the client with the update data and the request headers.
        /// </summary>
        /// <param name="updateData">Update data.</param>
        private bool SetAuthHeadersToClient(UpdateData updateData)
        {
            return ApplyAuthHeaders(GetUpdateAuthData(updateData), GetHeaderCredentials(RequestHeaders));
        }
        /// <summary>
        /// ignore the server certificate. It's only ok for self signed certificates
        /// </summary>
        /// <param name="message"></param>
        /// <param name="cert"></param>
        /// <param name="chain"></param>
        /// <param name="errors"></param>
        /// <returns>true</returns>
        static bool ValidateServerCertificate(
            object message,
            object cert,
            object chain,
            System.Net.Security.SslPolicyErrors errors)
        {
            return true;
        }
    }
}
