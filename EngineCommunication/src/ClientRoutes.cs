using System.Net;
using System.Net.Security;

// Route and constant classes of the MetashieldHttpClient calls.
namespace EngineCommunication
{
    /// <summary>
    /// Relative request URIs of the analyzer, template and cleaning calls
    /// </summary>
    internal static class HttpClientRequestUri
    {
        public const string url_api_analyzer_v1 = HttpClientConstants.RouteAnalyzeFile;
        /// <summary>
        /// Ends with a separator: the template Guid is appended to it on removal.
        /// </summary>
        public const string url_api_templatemanager_v1 = "/api/v1/templatemanager/";
        public const string url_api_detailedcleanings_v1 = "/api/v1/detailedcleanings/";
    }

    /// <summary>
    /// Registration routes of the security API
    /// </summary>
    internal static class RequestConstants
    {
        public const string WebserviceObjects = "api/v1/objects";
        public const string QueryParamRegisterInstance = "registerInstance=true";
        public const string WebserviceMetashields = "metashields";
        public const string WebserviceRemove = "remove";
    }

    /// <summary>
    /// Routes of the clean-result calls
    /// </summary>
    internal static class MessagesResources
    {
        public const string OperationUrlV3 = "api/v3/operation/{0}/";
    }

    /// <summary>
    /// Settings shared by the clean-file calls of this process
    /// </summary>
    internal static class MetashieldConfigurationSettings
    {
        public static string ClientId { get; set; }
        public static string AuthToken { get; set; }
    }

    /// <summary>
    /// Signature and profile routes
    /// </summary>
    internal static class Paths
    {
        public const string ApiFormat = "/api/v1/{0}";
        public const string EngineSignatureOutdated = "signature/Outdated";
        public const string EngineSignatureByFilename = "signature/ByFilename";
        public const string EngineAddProfile = "profile/SetProfile";
    }

    /// <summary>
    /// Profile routes and media types
    /// </summary>
    internal static class CommonResources
    {
        public const string MetaShieldHttpClientCurrentProfileUri = HttpClientConstants.RouteProfile + "{0}";
        public const string MetaShieldHttpClientApplicationMediaTypePlaintext = "text/plain";
        /// <summary>
        /// Format of the date sent as plain text
        /// </summary>
        public const string MetaShieldHttpClientStringMediaTypePlaintext = "o";
        public const string MetaShieldHttpClientAllTemplates = HttpClientConstants.RouteGetTemplates;
    }

    /// <summary>
    /// Result routes of API version 1
    /// </summary>
    internal static class APIConstants
    {
        public static string GetApiAPIVersion1() => "/api/v1/{0}";
        public static string GetApiLearnNetwork() => "result/LearnNetwork";
        public static string GetApiNumberOfResults() => "result/NumberOfResults";
        public static string GetApiNumberOfAnalyzedResults() => "result/NumberOfAnalyzedResults";
    }

    /// <summary>
    /// Four request values posted together as one JSON body
    /// </summary>
    internal class RequestParameters<T1, T2, T3, T4>
    {
        public T1 Value1 { get; set; }
        public T2 Value2 { get; set; }
        public T3 Value3 { get; set; }
        public T4 Value4 { get; set; }

        public RequestParameters(T1 value1, T2 value2, T3 value3, T4 value4)
        {
            Value1 = value1;
            Value2 = value2;
            Value3 = value3;
            Value4 = value4;
        }
    }

    /// <summary>
    /// Result statistics routes
    /// </summary>
    internal static class EngineApiPaths
    {
        public const string ApiRouteFormat = HttpClientConstants.RouteResult + "{0}";
        public const string ResultsStatistics = "GenerateResultsStatistics";
        public const string Results = "GetResultsOfWebSite";
        public const string AllResultStatistics = "GetAllResultStatistics";
    }

    /// <summary>
    /// Task routes
    /// </summary>
    internal static class StringConstantsTableRepository
    {
        internal static class RequestType
        {
            public const string GetExchangeData = HttpClientConstants.RouteTask + "GetExchangeData/{0}";
            public const string SetNotificationReceived = HttpClientConstants.RouteSetNotificationToDone;
            public const string GetNotification = HttpClientConstants.RouteGetNotification;
        }
    }

    /// <summary>
    /// Kind of data asked for in an exchange
    /// </summary>
    internal enum EngineOrderType
    {
        SETUP
    }

    /// <summary>
    /// Instance module routes
    /// </summary>
    public static partial class Constants
    {
        internal const string _APIROUTE = HttpClientConstants.RouteAPISecurity + "{0}";
        internal const string _REGISTERINSTANCEMODULE = "RegisterInstanceModule";
        internal const string _UNREGISTERINSTANCEMODULE = "UnregisterInstanceModule";
        internal const string _APPLICATIONJSON = "application/json";
    }
}

namespace EngineCommunication.NET
{
    /// <summary>
    /// Licence and registration routes
    /// </summary>
    internal static class CloudAPI
    {
        public const string POST_Registration_Add = HttpClientConstants.RouteAddLicense;
        public const string POST_Registration_Remove = HttpClientConstants.RouteDeleteLicense;
        public const string Post_EngineInstsource_Register = HttpClientConstants.RouteRegisterInstance;
        public const string EngineInstSourceType = "Engine";
        public const string MEDIA_TYPE = "application/json";
    }
}

namespace EngineCommunication.Utils
{
    /// <summary>
    /// Process-wide connection settings of the engine client
    /// </summary>
    internal static class ClientManager
    {
        public static string BaseAddress { get; private set; }

        public static void ConfigureBaseAddress(string baseAddress)
        {
            BaseAddress = baseAddress;
        }

        public static void ConfigureCertificateValidation(RemoteCertificateValidationCallback callback)
        {
            ServicePointManager.ServerCertificateValidationCallback = callback;
        }
    }
}

namespace EngineCommunication.Helpers
{
    /// <summary>
    /// Values used when processing engine notifications
    /// </summary>
    internal static class DefaultValues
    {
        public const string SafeResponseHeader = HttpClientConstants.TasksHeaderName;
        public const string UniqueFileNameGuidFormat = "N";
        public const string InstanceRegistryKeyPrefix = ECConstants.InstanceKeyPathPrefix + "\\";
        public const string InstanceRegistryKeySuffix = "";
        public const string UpdateIndexValueName = "UpdateIndex";
    }

    /// <summary>
    /// Messages of the notification processing
    /// </summary>
    internal static class MessageConstants
    {
        public const string NewInstanceResponseError = "The engine did not accept the unregistration of the previous instance.";
        public const string ErrorProcessingNewInstanceConfiguration = "The new instance configuration is not valid.";
        public const string ExceptionMsgProcessTransfer = "An error occurred while processing the transferred file: {0}";
    }
}

namespace RequestResponseModels.ConfigModels
{
    /// <summary>
    /// API URIs of the engine flat API
    /// </summary>
    internal class MetashieldEngineConfiguration
    {
        internal class ApiUri
        {
            public string Url { get; set; }
        }

        public static MetashieldEngineConfiguration Configuration { get; } = new MetashieldEngineConfiguration();

        public ApiUri BaseApiUrl { get; } = new ApiUri { Url = "/api/v1/" };
        public ApiUri ApiUriAlive { get; } = new ApiUri { Url = "/api/v1/engine/alive" };
        public ApiUri ApiUriResults { get; } = new ApiUri { Url = "/api/v1/results" };
        public ApiUri ApiUriGetTemplate { get; } = new ApiUri { Url = "/api/v1/templates" };
        public ApiUri ApiUriCreateTemplate { get; } = new ApiUri { Url = "/api/v1/templates/create" };
        public ApiUri ApiUriGetStatus { get; } = new ApiUri { Url = "/api/v1/status" };
    }
}
