/*
 * Maps statuses from the statistics call to result types and messages for
 * MetashieldEngineResponse.GetResponseMessage.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPIGenerateResultsStatistics : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // 409 Conflict maps to OK, not Error, with its own message. Any other code except 200
            // falls back to Error.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.Statistics_ok, (HttpContent)null) },
                { HttpStatusCode.Conflict, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.Statistics_conflict, (HttpContent)null)}
            };
        }
    }
}
