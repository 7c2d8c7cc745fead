using EngineCommunication.Configuration;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.EngineModels;
using System;
using System.Collections.Generic;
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
            var task = await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.GetTimeAverageOfCleaningBySitesAndExtensionsEndPoint + "/" + webSite);
            return task;
           
        }

        /// <summary>
        /// Retunrs a list of all the web sites in the engine DB
        /// Used in admin tools
        /// </summary>
        /// <returns> a list of all the web sites in the engine DB </returns>
        public async Task<List<string>> GetAllWebSites()
        {
            var task = await GetAsync<List<string>>(MetaConfig.Instance.CommonProperties.EngineConnection.GetAllWebSitesEndPoint);
            return task;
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
            var task = await GetAsync<ICollection<ResultResponseModel>>(MetaConfig.Instance.CommonProperties.EngineConnection.ResultGetInstanceModuleResults + "/" + webSite + "/" + startDate.ToString("yyyy-MM-dd") + "/" + endDate.ToString("yyyy-MM-dd"));
            return task;
        }
        /// <summary>
        /// Returns the interactions total cleanded
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> ResultTotalCleaned(string webSite)
        {
            var task = await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.ResultTotalCleaned + "/" + webSite);
            return task;
        }

        /// <summary>
        /// Return the cleanings made by site and extension
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> ResultGetNumberOfCleaningBySitesAndExtensions(string webSite)
        {
            var task = await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.ResultGetNumberOfCleaningBySitesAndExtensionsEndPoint + "/" + webSite);

            return task;
        }
        /// <summary>
        /// Returns the average time for each site and extension
        /// </summary>
        /// <param name="webSite"></param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> ResultGetTimeAverageOfCleaningBySitesAndExtensions(string webSite)
        {
            var task = await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.ResultGetTimeAverageOfCleaningBySitesAndExtensionsEndPoint + "/" + webSite);
            return task;

        }

        /// <summary>
        /// Returns a list of all the website in the engine DB
        /// </summary>
        /// <returns></returns>
        public async Task<List<string>> ResultGetAllWebSites()
        {
            var task = await GetAsync<List<string>>(MetaConfig.Instance.CommonProperties.EngineConnection.GetAllWebSitesEndPoint);
            return task;
        }

        public async Task<EngineHttpClientResponse> ResultGenerateResultsStatistics()
        {
            var task = await PrivateGetAsync(MetaConfig.Instance.CommonProperties.EngineConnection.GenerateResultsStatisticsEndPoint);
            return task;
        }

        /// <summary>
        /// Ask for a pack of notifications that do not have the flag done set to true
        /// </summary>
        /// <returns>the pack of notifications</returns>
        public async Task<CommunicationTaskModel> GetNotificacion()
        {
            var task = await GetAsync<CommunicationTaskModel>(MetaConfig.Instance.CommonProperties.EngineConnection.GetNotificationEndpoint);

            return task;
        }

        /// <summary>
        /// Sets the flag done to true when a notification is processed succesfully
        /// </summary>
        /// <param name="setNotificationModel"> an object that contains the instance module id and the id of the notification</param>
        /// <returns> HTTP status code returned </returns>
        public async Task<EngineHttpClientResponse> SetNotificationToDone(SetNotificationModel setNotificationModel)
        {
            var task = await PrivatePostAsJsonAsync(MetaConfig.Instance.CommonProperties.EngineConnection.SetNotificationToDoneEndpoint, setNotificationModel);
            return task;
        }

        public async Task<EngineHttpClientResponse> RegisterInstanceModule(string data)
        {
            return await PrivatePostAsync(MetaConfig.Instance.CommonProperties.EngineConnection.RegisterEndPoint + "/" + data, null);
        }

        /// <summary>
        /// Unregisters the specified instance module from the engine.
        /// </summary>
        /// <param name="instanceModuleId">Instance module identifier.</param>
        /// <returns> The response from the engine</returns>
        public async Task<EngineHttpClientResponse> UnregisterInstanceModule(string instanceModuleId)
        {
            return await PrivateDeleteAsJsonAsync(MetaConfig.Instance.CommonProperties.EngineConnection.UnregisterEndPoint.Replace("{id}", instanceModuleId), null);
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
