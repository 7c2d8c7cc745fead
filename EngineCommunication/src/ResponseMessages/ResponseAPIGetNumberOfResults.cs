/*
 * Holds the status table for the result-count call, looked up by
 * MetashieldEngineResponse.GetResponseMessage.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPIGetNumberOfResults : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // Only 200 is listed. Every other status, even another 2xx, becomes an Error with the
            // caller's fallback text.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.Results_count_ok, (HttpContent)null) }
            };
        }
    }
}
