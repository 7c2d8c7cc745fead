/*
 * Maps HTTP statuses from the engine's file-cleaning call to preset result types and localized
 * messages. MetashieldEngineResponse.GetResponseMessage reads this table and adds headers and
 * content to the matching entry. Codes missing here, such as 412, 402 or 501, fall back to an
 * Error with the caller's text.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPICoreCleanFile : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // Three codes count as success. 200 means fully cleaned, 201 means step one succeeded,
            // and 204 reports the clean-profile message. 400 is the step-one error.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.File_clean_success, (HttpContent)null) },
                { HttpStatusCode.Created, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.File_step1_ok, (HttpContent)null)},
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK, LanguageEC.File_not_clean_profile, (HttpContent)null)},
                { HttpStatusCode.NotAcceptable, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Extension_not_supported, (HttpContent)null)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_unauthorized, (HttpContent)null)},            
                { HttpStatusCode.PartialContent, new EngineHttpClientResponse( EngineReturnValuesType.UpdateAvaliable, LanguageEC.There_are_task, (HttpContent)null)},            
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.File_step1_error, (HttpContent)null)}
            };
        }
    }
}
