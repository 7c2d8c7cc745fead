/*
 * Maps statuses from the auth-token initialisation call to result types and messages. The token
 * itself is not in this table. MetashieldEngineResponse.GetResponseMessage copies it from the
 * auth-token response header onto the matched entry.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPISecurityInitAuthToke : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // 200 and 201 both count as success with the same message. 401 is reported as not
            // registered rather than as unauthorized.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.Auth_token_init, (HttpContent)null)                },
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_not_registered, (HttpContent)null)         },
                { HttpStatusCode.Created, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.Auth_token_init, (HttpContent)null)               },
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.Auth_token_init_error, (HttpContent)null)  }

            };
        }
    }
}
