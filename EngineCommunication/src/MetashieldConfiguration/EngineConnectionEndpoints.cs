using EngineCommunication;

namespace MetashieldConfiguration
{
    /// <summary>
    /// Engine routes read by the result, statistics and notification calls of the client
    /// </summary>
    public partial class EngineConnectionConfig
    {
        /// <summary>
        /// Every endpoint reads its route constant on each access and stores nothing, so all
        /// configs give the same routes.
        /// </summary>
        public string GetTimeAverageOfCleaningBySitesAndExtensionsEndPoint => HttpClientConstants.RouteGetTimeAverageOfCleaningBySitesAndExtensions;
        public string GetAllWebSitesEndPoint => HttpClientConstants.RouteGetAllWebSites;
        public string GenerateResultsStatisticsEndPoint => HttpClientConstants.RouteGenerateResultsStatistics;
        /// <summary>
        /// Despite this property's name, it returns the route for a web site's results.
        /// </summary>
        public string ResultGetInstanceModuleResults => HttpClientConstants.RouteResultGetResultsOfWebSite;
        public string ResultTotalCleaned => HttpClientConstants.RouteResultTotalCleaned;
        public string ResultGetNumberOfCleaningBySitesAndExtensionsEndPoint => HttpClientConstants.RouteResultGetNumberOfCleaningBySitesAndExtensions;
        /// <summary>
        /// The Result-prefixed and unprefixed time-average endpoints read two different route
        /// constants.
        /// </summary>
        public string ResultGetTimeAverageOfCleaningBySitesAndExtensionsEndPoint => HttpClientConstants.RouteResultGetTimeAverageOfCleaningBySitesAndExtensions;
        public string GetNotificationEndpoint => HttpClientConstants.RouteGetNotification;
        public string SetNotificationToDoneEndpoint => HttpClientConstants.RouteSetNotificationToDone;
    }
}
