/*
 * Holds the outcome of an engine API call: a result type and message, plus the HTTP content,
 * status code, headers, auth token and task flag. Both constructors set the type and message, and
 * the first also sets the content. The other values keep their defaults (null, or status 0) until
 * a caller assigns them.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Collections.Generic;
using RequestResponseModels;

namespace EngineCommunication.ResponseMessages
{
	/// <summary>
	/// The return message from the engine API's informing of the request status
	/// </summary>
    public partial class EngineHttpClientResponse
	{
		/// <summary>
		/// Nullable so that an unreported value (null) stays distinct from false.
		/// </summary>
		private bool? haveTasks;
		private EngineReturnValuesType responseType;
		private string responseMessage;
		private HttpContent _content;
		private IEnumerable<string> _authToken;
		private HttpStatusCode _statusCode;
		private HttpResponseHeaders _headers;

		public EngineReturnValuesType ResponseType { get => responseType; set => responseType = value; }
		public string ResponseMessage { get => responseMessage; set => responseMessage = value; }
		public HttpContent Content { get => _content; set => _content = value; }
		public IEnumerable<string> AuthToken { get => _authToken; set => _authToken = value; }
		public HttpStatusCode StatusCode { get => _statusCode; set => _statusCode = value; }
		public bool? HaveTasks { get => haveTasks; set => haveTasks = value; }
		public HttpResponseHeaders headers { get => _headers; set => _headers = value; }

		public EngineHttpClientResponse(EngineReturnValuesType responseType, string responseMessage,
			HttpContent content)
		{
			ResponseType = responseType;
			ResponseMessage = responseMessage;
			Content = content;
		}

		/// <summary>
		/// Content stays null with this constructor.
		/// </summary>
		public EngineHttpClientResponse(EngineReturnValuesType responseType, string responseMessage)
		{
			ResponseType = responseType;
			ResponseMessage = responseMessage;
		}
	}
}
