/*
 * Maps the status codes of the unregister-instance call to outcomes. NoContent is the only
 * success, PartialContent gives UpdateAvaliable rather than an error, and the other four listed
 * codes are errors.
 */
using MetashieldConfiguration;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPISecurityUnregisterInstance: IResponseMessages
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // A lookup for OK (200) finds nothing here, because success is signalled by NoContent
            // (204). The keys must stay distinct, since a duplicate key in a collection
            // initializer throws when this method runs.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>
            {
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.Instance_unregistered_ok)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Error_bad_id_register_license)},
                { HttpStatusCode.PartialContent, new EngineHttpClientResponse(EngineReturnValuesType.UpdateAvaliable,LanguageEC.There_are_task)},
                { HttpStatusCode.ServiceUnavailable, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Console_unavalilable)},
                { HttpStatusCode.Conflict, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Instance_is_not_registered)},
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Instance_unregistered_error)},
            };
        }
    }
}
