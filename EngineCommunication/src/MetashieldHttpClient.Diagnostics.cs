/*
 * Sends HTTP GET requests to the engine service and returns either the body as a string or a
 * deserialized diagnostics model. Each method runs the same steps: apply the client headers, build
 * the URI from BaseAddress, reset Accept to JSON, block on the GET, check the response with
 * CheckHttpResponse, then read the content.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.EngineModels;
using RequestResponseModels.RequestResponseModels;

namespace EngineCommunication {
    internal partial class MetashieldHttpClient : IDisposable {
        public async Task<string> GetDiagnosticsTextRequest() {
            // Headers go on the client's defaults, so they persist for every later request through
            // this client.
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            // Resolves against BaseAddress; unless the base ends with a slash, its last segment is
            // replaced.
            var uri = new Uri(new Uri(BaseAddress), @"api/v1/engines/diagnostics");
            // HTTP GET
            httpClient.DefaultRequestHeaders.Accept.Clear();
            // Accept is cleared first because defaults are shared; otherwise each call would
            // append another JSON entry.
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = httpClient.GetAsync(uri).Result;
            CheckHttpResponse(response);
            // ReadAsAsync deserializes through media formatters, so the body must be a JSON string
            // literal.
            return await response.Content.ReadAsAsync<string>();
        }

        public async Task<EngineDiagnosticsResponseModel> GetDiagnosticsRequest() {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var uri = new Uri(new Uri(BaseAddress), @"v1/engines/diagnostics");
            // HTTP GET
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = httpClient.GetAsync(uri).Result;
            CheckHttpResponse(response);
            return await response.Content.ReadAsAsync<EngineDiagnosticsResponseModel>();
        }

        public async Task<string> GetEngineTextRequest() {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var uri = new Uri(new Uri(BaseAddress), @"ENGINE_REQUEST_PATH");
            // HTTP GET
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = httpClient.GetAsync(uri).Result;
            CheckHttpResponse(response);
            return await response.Content.ReadAsAsync<string>();
        }
    }
}
