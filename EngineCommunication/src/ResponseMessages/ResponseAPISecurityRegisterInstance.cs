/*
 * Maps each HTTP status code that the instance registration call can return to an engine return
 * value paired with a localized message, for the IResponseMessages contract. Status codes not
 * listed here have no entry in the dictionary.
 */
using MetashieldConfiguration;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace EngineCommunication.ResponseMessages
{
    public partial class ResponseAPISecurityRegisterInstance: IResponseMessages
    {
        /// <summary>
        /// A new dictionary is built on every call, so callers never share one instance.
        /// PartialContent maps to UpdateAvaliable rather than to an error, while Unauthorized,
        /// ServiceUnavailable and BadRequest map to Error with their own messages.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // Registration success is Created, not OK. PaymentRequired means no licenses are free,
            // and Conflict means the instance is already registered.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>
            {
                { HttpStatusCode.Created, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.Instance_registerd_ok)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Error_bad_id_register_license)},
                { HttpStatusCode.PartialContent, new EngineHttpClientResponse(EngineReturnValuesType.UpdateAvaliable,LanguageEC.There_are_task)},
                { HttpStatusCode.ServiceUnavailable, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Console_unavalilable)},
                { HttpStatusCode.PaymentRequired, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Error_not_licenses_availables)},
                { HttpStatusCode.Conflict, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Instance_already_registered)},
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Instance_registerd_error)}
            };
        }
    }
}
