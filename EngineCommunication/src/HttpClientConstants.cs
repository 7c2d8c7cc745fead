/*
 * Builds the relative URL paths of the engine's HTTP API by joining a versioned base route with a
 * method name, and also holds one header name and one registry path. Each route is a const built
 * from another const, so the compiler does the concatenation. Changing a base route such as
 * RouteProfile changes every route built on it. Core, security, profile, discover and task routes
 * are on v1, while the result routes are on v2.
 */
namespace EngineCommunication
{
    /// <summary>
    /// Constants of the HTTP client library
    /// </summary>
    internal static class HttpClientConstants
    {
        // API Security
        public const string RouteAPISecurity = "/api/v1/security/";
        /// <summary>
        /// Every base route ends with a slash, so method names are appended without one; for
        /// example RouteAPICore + "AnalyzeFile" gives "/api/v1/core/AnalyzeFile".
        /// </summary>
        public const string RouteAPICore = "/api/v1/core/";
        public const string RouteProfile = "/api/v1/profile/";
        public const string RouteTask = "/api/v1/task/";
        public const string RouteDiscover = "/api/v1/discover/";
        /// <summary>
        /// This is the only base route on version v2.
        /// </summary>
        public const string RouteResult = "/api/v2/result/";

        // API Discover
        // Core Methods
        public const string RouteGetDiscover = RouteDiscover + "Get";
        public const string RouteCleanFileStep1 = RouteAPICore + "CleanFileStep1";
        public const string RouteCleanFileStep2 = RouteAPICore + "CleanFileStep2";
        public const string RouteCacheResult = RouteAPICore + "CacheFileResult";
        public const string RouteCleaningExtensionsNames = RouteAPICore + "CleaningExtensionsNames";
        public const string RouteAnalyzeFile = RouteAPICore + "AnalyzeFile";

        // Security Methods
        public const string RouteRegisterInstance = RouteAPISecurity + "RegisterInstance";
        public const string RouteUnregisterInstance = RouteAPISecurity + "UnregisterInstance";
        public const string RouteUnregisterInstanceOnlyInEngine = RouteAPISecurity + "UnregisterInstanceOnlyInEngine";
        public const string RouteAddLicense = RouteAPISecurity + "AddLicense";
        public const string RouteDeleteLicense = RouteAPISecurity + "DeleteLicense";
        public const string RouteRegisterInstanceModule = RouteAPISecurity + "RegisterInstanceModule";
        public const string RouteUnregisterInstanceModule = RouteAPISecurity + "UnregisterInstanceModule";
        /// <summary>
        /// The segment sent is "InitializeATSystem", so the constant's name does not match the path
        /// it produces: "/api/v1/security/InitializeATSystem".
        /// </summary>
        public const string RouteInitToken = RouteAPISecurity + "InitializeATSystem";
        public const string RouteDiagnostics = RouteAPISecurity + "EngineDiagnostics";
        public const string RouteHardwareId = RouteAPISecurity + "GetEngineHardwareId";
        public const string RouteComputerInstanceId = RouteAPISecurity + "GetComputerInstanceId";
        public const string RouteIsRegistered = RouteAPISecurity + "IsRegistered";
        public const string RouteChangeEngineName = RouteAPISecurity + "ChangeEngineName";


        // Profile Methods
        public const string RouteTestProfile = RouteProfile + "TestProfileModel";
        public const string RouteGetProfile = RouteProfile + "GetProfile";
        public const string RouteIsNecessaryReloadProfile = RouteProfile + "IsNecessaryReloadProfile";
        public const string RouteSetProfile = RouteProfile + "SetProfile";
        /// <summary>
        /// These statistics method names also exist under RouteResult below, so the same name
        /// reaches either "/api/v1/profile/…" or "/api/v2/result/…" depending on which constant is
        /// used.
        /// </summary>
        public const string RouteGetResultsOfWebSite = RouteProfile + "GetResultsOfWebSite";
        public const string RouteTotalCleaned = RouteProfile + "TotalCleaned";
        public const string RouteGetNumberOfCleaningBySitesAndExtensions = RouteProfile + "GetNumberOfCleaningBySitesAndExtensions";
        public const string RouteGetTimeAverageOfCleaningBySitesAndExtensions = RouteProfile + "GetTimeAverageOfCleaningBySitesAndExtensions";
        public const string RouteGetAllWebSites = RouteProfile + "GetAllWebSites";
        public const string RouteGenerateResultsStatistics = RouteProfile + "GenerateResultsStatistics";
        public const string RouteSetTemplate = RouteProfile + "SetTemplate";
        public const string RouteGetTemplates = RouteProfile + "GetTemplates";
        public const string RouteRemoveTemplate = RouteProfile + "RemoveTemplate";


        // Result
        public const string RouteResultGetResultsOfWebSite = RouteResult + "GetResultsOfWebSite";
        public const string RouteResultTotalCleaned = RouteResult + "TotalCleaned";
        public const string RouteResultGetNumberOfCleaningBySitesAndExtensions = RouteResult + "GetNumberOfCleaningBySitesAndExtensions";
        public const string RouteResultGetTimeAverageOfCleaningBySitesAndExtensions = RouteResult + "GetTimeAverageOfCleaningBySitesAndExtensions";
        public const string RouteResultGetAllWebSites = RouteResult + "GetAllWebSites";
        public const string RouteResultGenerateResultsStatistics = RouteResult + "GenerateResultsStatistics";

        // Task
        public const string RouteGetNotification = RouteTask + "GetNotification";
        public const string RouteSetNotificationToDone = RouteTask + "SetNotificationToDone";

        //Headers
        public const string TasksHeaderName = "X-Tasks";
        /// <summary>
        /// The doubled backslashes in the C# literal become single backslashes, which separate the
        /// registry key levels.
        /// </summary>
        public const string TasksRegistryPath = "SOFTWARE\\BeldeNix\\Metashield";
    }
}
