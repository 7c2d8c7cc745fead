/*
 * Maps the status codes of the set-notification-to-done call to outcomes. Both listed codes count
 * as success.
 */
using MetashieldConfiguration;
using System.Collections.Generic;
using System.Net;
using System.Runtime.CompilerServices;

namespace EngineCommunication.ResponseMessages
{
    public class ResponseAPITaskSetNotificationToDone: IResponseMessages
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages()
        {
            // OK and NoContent both give the OK type, so a caller that needs to know whether
            // anything was updated must look at the message or the code.
            return new Dictionary<HttpStatusCode, EngineHttpClientResponse>
            {
                { HttpStatusCode.OK, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.Notification_updated_ok)},
                { HttpStatusCode.NoContent, new EngineHttpClientResponse(EngineReturnValuesType.OK,LanguageEC.Any_notification_to_update)}
            };
        }
    }
}
