using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;

namespace EngineCommunication.ResponseMessages
{
    /// <summary>
    /// Maps an engine reply to a typed result, using the status-code table supplied by the
    /// IResponseMessages passed in for the call type.
    /// </summary>
    public class MetashieldEngineResponse
    {
        protected IResponseMessages responseMessages;

        public MetashieldEngineResponse(IResponseMessages _responseMessages)
        {
            this.responseMessages = _responseMessages;
        }
        /// <summary>
        /// Get reponse without content - metashield engine return HTTPHeader response
        /// </summary>
        /// <param name="statusCode"> HTTP Header statsu code from message reponse</param>
        /// <param name="notImplementedResponse">if status code not exist in Dictionary return notimeplemented</param>
        /// <param name="headers">HTTP headers</param>
        /// <returns></returns>
        public EngineHttpClientResponse GetResponseMessage(HttpStatusCode statusCode, string notImplementedResponse, HttpResponseHeaders headers)
        {
            EngineHttpClientResponse outMessage;
            // The table is built fresh on every call, so setting fields on the result never
            // changes the entries later calls get.
            var messageDictionary = this.responseMessages.InitializeMessages();
            // Any status code missing from the table becomes an Error carrying the caller's
            // notImplementedResponse text.
            if (!messageDictionary.TryGetValue(statusCode, out outMessage))
            {
                outMessage = new EngineHttpClientResponse(EngineReturnValuesType.Error, notImplementedResponse);
            }
            // The status code is always recorded, including on the fallback result, so callers can
            // still tell which code arrived.
            outMessage.StatusCode = statusCode;
            IEnumerable<string> authHeaderString;
            // With null headers the result keeps whatever AuthToken and HaveTasks its constructor
            // gave it.
            if (headers != null)
            {
                if (headers.TryGetValues(EngineMessageProperties.EngineAuthTokenHeaderString, out authHeaderString))
                {
                    // Every value of the token header is kept, not just the first.
                    outMessage.AuthToken = authHeaderString;
                }
                IEnumerable<string> haveTasksHeaderString;
                if (headers.TryGetValues(EngineMessageProperties.EngineHaveTasksHeaderString, out haveTasksHeaderString))
                {
                    // Only the first value is read. Convert.ToBoolean accepts "true" or "false" in
                    // any letter case and throws FormatException on any other text.
                    if (haveTasksHeaderString.Any())
                    {
                        outMessage.HaveTasks = Convert.ToBoolean(haveTasksHeaderString.FirstOrDefault());
                    }
                }
            }
            return outMessage;
        }
        /// <summary>
        /// Get reponse with content - metashield engine return HTTPHeader response and some content
        /// </summary>
        /// <param name="statusCode"> HTTP Header statsu code from message reponse</param>
        /// <param name="notImplementedResponse">if status code not exist in Dictionary return notimeplemented</param>
        /// <param name="content">response content</param>
        /// <param name="headers">HTTP headers</param>
        /// <returns></returns>
        public EngineHttpClientResponse GetResponseMessage(HttpStatusCode statusCode, string notImplementedResponse, HttpContent content, HttpResponseHeaders headers)
        {
            EngineHttpClientResponse outMessage;

            // Builds on the header-only overload, so the status lookup, the fallback and the token
            // handling are the same for both.
            outMessage = GetResponseMessage(statusCode, notImplementedResponse, headers);
            outMessage.Content = content;
            // The status code and HaveTasks were already set by the overload above; setting them
            // again here gives the same values.
            outMessage.StatusCode = statusCode;
            // Unlike the header-only overload, this one also keeps the raw headers on the result.
            outMessage.headers = headers;

            if (headers != null)
            {
                IEnumerable<string> haveTasksHeaderString;
                if (headers.TryGetValues(EngineMessageProperties.EngineHaveTasksHeaderString, out haveTasksHeaderString))
                {
                    if (haveTasksHeaderString.Any())
                    {
                        outMessage.HaveTasks = Convert.ToBoolean(haveTasksHeaderString.FirstOrDefault());
                    }
                }
            }
            return outMessage;
        }
    }
}
