/*
 * Maps statuses from the license-removal call to result types and localized messages, looked up by
 * MetashieldEngineResponse.GetResponseMessage.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPISecurityRemoveLicense : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // 204 NoContent is the only success code. A 200 would be unlisted and so become an
            // Error. 409 means no such license exists, and 401 means the license is invalid.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK, LanguageEC.License_unregistered_ok, (HttpContent)null) },
                { HttpStatusCode.Conflict, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_license_not_exist, (HttpContent)null)},           
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.License_invalid, (HttpContent)null)},            
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.License_unregistered_error, (HttpContent)null)}
            };
        }
    }
}
