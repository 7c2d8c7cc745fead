using System.Collections.Generic;
using System.Linq;
using System.Net;
using MetashieldConfiguration;
using RequestResponseModels.EngineModels;

namespace EngineCommunication.ResponseMessages
{
    /// <summary>
    /// The fixed replies of the client calls that only tell success from failure, and the reply
    /// built from a response model
    /// </summary>
    public partial class EngineHttpClientResponse
    {
        public static EngineHttpClientResponse Success => new EngineHttpClientResponse(EngineReturnValuesType.OK, string.Empty);
        public static EngineHttpClientResponse Fail => new EngineHttpClientResponse(EngineReturnValuesType.Error, string.Empty);
        public static EngineHttpClientResponse Added => new EngineHttpClientResponse(EngineReturnValuesType.OK, LanguageEC.License_registerd_ok);
        public static EngineHttpClientResponse Incorrect => new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.License_invalid);

        /// <summary>
        /// The response model the reply was built from
        /// </summary>
        public IResponseMessages Messages { get; }

        /// <summary>
        /// Builds the reply from a response model: OK without errors; otherwise Error with the
        /// first error's message, its code standing for the HTTP status.
        /// </summary>
        public EngineHttpClientResponse(IResponseMessages responseMessages)
        {
            Messages = responseMessages;
            MetashieldEngineError error = (responseMessages as ResponseAPISecurityRegisterInstance)?.Errors?.FirstOrDefault();
            if (error == null)
            {
                ResponseType = EngineReturnValuesType.OK;
                return;
            }
            ResponseType = EngineReturnValuesType.Error;
            ResponseMessage = error.ErrorMessage;
            StatusCode = (HttpStatusCode)error.ErrorCode;
        }
    }

    public partial class ResponseAPISecurityRegisterInstance
    {
        public List<MetashieldEngineError> Errors { get; set; }
        public ClientCleaningResponseModel ClientCleaning { get; set; }
    }
}
