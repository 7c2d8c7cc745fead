/*
 * Maps the HTTP status codes of the add-license call to an outcome type and a LanguageEC message.
 * OK is the only success, while Unauthorized and Conflict are errors.
 */
using MetashieldConfiguration;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPISecurityAddLicense: IResponseMessages
    {
        /// <summary>
        /// Each call builds a new dictionary. Any status code other than the three listed has no
        /// entry in the map.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.License_registerd_ok)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.License_invalid)},
                { HttpStatusCode.Conflict, new EngineHttpClientResponse(EngineReturnValuesType.Error,LanguageEC.License_already_registered)}
            };
        }
    }
}
