/*
 * Maps statuses from the profile get-or-set call to result types and localized messages.
 * MetashieldEngineResponse.GetResponseMessage looks the code up here and fills in the status,
 * headers and content. An unlisted code becomes an Error with the caller's fallback text.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPIGetSetProfile : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // 200 and 204 give the same saved-profile message, so callers cannot tell them apart
            // by message. They can check StatusCode instead. 409 reports a missing template, 400 a
            // save error, and 206 returns UpdateAvaliable.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.Profile_saved_ok, (HttpContent)null) },
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK, LanguageEC.Profile_saved_ok, (HttpContent)null) },
                { HttpStatusCode.NotAcceptable, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Extension_not_supported, (HttpContent)null)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_unauthorized, (HttpContent)null)},            
                { HttpStatusCode.PartialContent, new EngineHttpClientResponse( EngineReturnValuesType.UpdateAvaliable, LanguageEC.There_are_task, (HttpContent)null)},            
                { HttpStatusCode.PaymentRequired, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_not_registered, (HttpContent)null)},
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.Profile_saved_error, (HttpContent)null)},
                { HttpStatusCode.Conflict, new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.Error_template_not_Exist, (HttpContent)null)}       
            };
        }
    }
}
