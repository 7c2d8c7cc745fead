using System.Collections.Generic;
using System.Net;

namespace EngineCommunication.ResponseMessages
{
    /// <summary>
    /// Contains the response messages for each code of each error related with each method
    /// </summary>
    public interface IResponseMessages
    {
        /// <summary>
        /// Initialize the messages
        /// </summary>
        /// <returns>Messages</returns>
        Dictionary<HttpStatusCode, EngineHttpClientResponse> InitializeMessages();
    }
}
