/*
 * Registers and unregisters an instance module by posting a string body to an engine API route
 * resolved against BaseAddress. Each call first sets the client headers and a JSON Accept header
 * on the shared httpClient, then sends the request. A continuation runs HandleResponse and
 * converts the reply through a MetashieldEngineResponse built around that operation's own response
 * model.
 */
using System;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Headers;
using RequestResponseModels;
using MetashieldConfiguration;
using EngineCommunication.ResponseMessages;

namespace EngineCommunication
{
	internal partial class MetashieldHttpClient : IDisposable
	{
		public async Task<EngineHttpClientResponse> RegisterInstanceModule(string data)
		{
			// The relative route keeps the last path segment of BaseAddress only if BaseAddress
			// ends with a slash.
			Uri requestURI = new Uri(new Uri(BaseAddress), string.Format(Constants._APIROUTE, Constants._REGISTERINSTANCEMODULE));
			AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
			// These headers live on DefaultRequestHeaders and persist between calls, so Accept is
			// cleared before JSON is added, to avoid repeated entries.
			httpClient.DefaultRequestHeaders.Accept.Clear();
			httpClient.DefaultRequestHeaders.Accept.Add(
					new MediaTypeWithQualityHeaderValue(Constants._APPLICATIONJSON));
			MetashieldEngineResponse response = new MetashieldEngineResponse(new ResponseAPISecurityRegisterInstanceModule());
			// StringContent sends the body as text/plain in UTF-8. If the post fails, reading
			// Result throws an AggregateException, which the await passes on.
			return await httpClient.PostAsync(requestURI, new StringContent(data)).ContinueWith(
					(requestTask) =>
					{
						// HandleResponse runs before the reply is converted, on the same response
						// message.
						HandleResponse(requestTask.Result);
						return response.GetResponseMessage(requestTask.Result.StatusCode, requestTask.Result.ReasonPhrase, 
							requestTask.Result.Content, requestTask.Result.Headers);
					});
		}

		public async Task<EngineHttpClientResponse> UnregisterInstanceModule(string instanceModuleId)
		{
			Uri requestURI = new Uri(new Uri(BaseAddress), string.Format(Constants._APIROUTE, Constants._UNREGISTERINSTANCEMODULE));
			AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
			httpClient.DefaultRequestHeaders.Accept.Clear();
			httpClient.DefaultRequestHeaders.Accept.Add(
					new MediaTypeWithQualityHeaderValue(Constants._APPLICATIONJSON));
			MetashieldEngineResponse response = new MetashieldEngineResponse(new ResponseAPISecurityUnregisterInstanceModule());
			return await httpClient.PostAsync(requestURI, new StringContent(instanceModuleId)).ContinueWith(
				(requestTask) =>
				{
					HandleResponse(requestTask.Result);
					return response.GetResponseMessage(requestTask.Result.StatusCode, requestTask.Result.ReasonPhrase,
						requestTask.Result.Content, requestTask.Result.Headers);
				});
		}
	}
}
