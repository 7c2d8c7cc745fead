/*
 * Maps each HTTP status the engine can return for a file analysis to a preset
 * EngineHttpClientResponse holding a result type and a localized message.
 * MetashieldEngineResponse.GetResponseMessage calls InitializeMessages on every response and looks
 * up the status code. It then writes the status code, auth token, task flag and content onto the
 * entry it finds. Any code not listed becomes an Error carrying the caller's fallback text.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPICoreAnalyzeFile : IResponseMessages
    {
        /// <summary>
        /// Initialize DictionaryMessages
        /// </summary>
        /// <returns></returns>
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // A new dictionary is built on every call, so an entry that GetResponseMessage
            // modifies is never reused for a later response. 501 is listed here, so it gives the
            // read-only-document error rather than the fallback text.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>()
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse( EngineReturnValuesType.OK, LanguageEC.File_analyze_success, (HttpContent)null) },
                { HttpStatusCode.PreconditionFailed, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_maginc_number, (HttpContent)null)},
                { HttpStatusCode.NotAcceptable, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_resultId_not_Exist, (HttpContent)null)},
                { HttpStatusCode.Unauthorized, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_unauthorized, (HttpContent)null)},              
                { HttpStatusCode.PartialContent, new EngineHttpClientResponse( EngineReturnValuesType.UpdateAvaliable, LanguageEC.There_are_task, (HttpContent)null)},              
                { HttpStatusCode.PaymentRequired, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_not_registered, (HttpContent)null)},
                { HttpStatusCode.NotImplemented, new EngineHttpClientResponse( EngineReturnValuesType.Error, LanguageEC.Error_ReadOnlyDocument, (HttpContent)null)},
                { HttpStatusCode.BadRequest, new EngineHttpClientResponse(EngineReturnValuesType.Error, LanguageEC.Error_processing_file, (HttpContent)null)}
            };
        }
    }
}
