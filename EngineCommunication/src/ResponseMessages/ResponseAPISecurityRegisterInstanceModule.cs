/*
 * Maps statuses from the instance-module registration call to result types and messages for
 * MetashieldEngineResponse.GetResponseMessage.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPISecurityRegisterInstanceModule : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // Only 201 Created counts as success. A plain 200 is unlisted, so it falls back to an
            // Error with the caller's text.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.Created, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.InstanceModule_registerd_ok, (HttpContent)null) },
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_bad_id_register_license, (HttpContent)null) }
            };
        }
    }
}
