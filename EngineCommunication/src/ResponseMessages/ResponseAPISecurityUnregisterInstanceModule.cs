/*
 * Maps the status codes of the unregister-instance-module call to outcomes. NoContent means
 * success, while Unauthorized and Conflict are errors.
 */
using MetashieldConfiguration;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPISecurityUnregisterInstanceModule: IResponseMessages
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // Unauthorized uses the same message as in the instance unregister map. OK (200) has
            // no entry, because success here is NoContent (204).
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>
            {
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.InstanceModule_unregistered_ok)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.Error_bad_id_register_license)},
                { HttpStatusCode.Conflict, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.InstanceModule_is_not_registered)}
            };
        }
    }
}
