/*
 * Maps the status codes of the get-notification call to outcomes. Both listed codes count as
 * success.
 */
using MetashieldConfiguration;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPITaskGetNotification: IResponseMessages
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // Both entries share the OK type, so only the message shows whether a notification
            // came back (200) or there was none (204).
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.Get_notification_ok)},
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.Any_notification_to_return)}
            };
        }
    }
}
