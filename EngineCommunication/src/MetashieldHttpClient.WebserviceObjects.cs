/*
 * Calls the engine's web service over the shared HttpClient to register an instance, by a bare GET
 * or by POSTing a registration model, and to remove an entry by name. Each method first writes the
 * client headers and a JSON Accept header into the client's default headers, then blocks on the
 * send. A failure status gives false; on success the body is read as a JSON boolean.
 */
using Newtonsoft.Json;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Threading.Tasks;

namespace EngineCommunication
{
    using System.Diagnostics;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Http.Formatting;
    using ResponseMessages;

    internal partial class MetashieldHttpClient : IDisposable
    {
        public async Task<bool> AddProtectedFileAsync()
        {
            // Same URI as the registration POST below, but sent as a GET with no body.
            Uri uriAdd = new Uri(new Uri(BaseAddress), string.Format("{0}?{1}", RequestConstants.WebserviceObjects, RequestConstants.QueryParamRegisterInstance));
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            // Default headers stay on the client for every later request, so Accept is cleared
            // first to keep repeated calls from piling up JSON entries.
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            HttpResponseMessage responseMessageAdd = httpClient.GetAsync(uriAdd).Result;
            // Recorded before the success check, so callers can read the status even when false is
            // returned.
            LastStatusCode = responseMessageAdd.StatusCode;

            // A failure status gives false; a non-JSON or non-boolean body on success makes
            // ReadAsAsync throw.
            if (!responseMessageAdd.IsSuccessStatusCode) return false;
            return await responseMessageAdd.Content.ReadAsAsync<bool>();
        }

        public async Task<bool> AddMetashieldFileAsync(RegisterInstanceModel registerInstanceModel)
        {
            bool result = true;
            Uri uri = new Uri(new Uri(BaseAddress), string.Format("{0}?{1}", RequestConstants.WebserviceObjects, RequestConstants.QueryParamRegisterInstance));
            // Set before AddMetashieldClientHeaders runs, so the license id is already in place
            // when the headers are written.
            this.RequestHeaders.IdRegisterLicense = registerInstanceModel.IdRegisterLicense;
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var engineResponse = new MetashieldEngineResponse(new ResponseAPISecurityRegisterInstance());
            // The model is serialized into a JSON request body.
            HttpResponseMessage responseMessage = this.httpClient.PostAsJsonAsync(uri, registerInstanceModel).Result;
            this.LastStatusCode = responseMessage.StatusCode;

            if (!responseMessage.IsSuccessStatusCode) return false;
            var responseObject = await responseMessage.Content.ReadAsAsync<bool>();
            result = responseObject;
            Trace.WriteLine(string.Format("Register instance result: {0}", result.ToString()));

            return result;
        }

        public async Task<bool> RemoveMetashieldAsync(string newName)
        {

            // Unlike the registration URI, this one joins three segments with slashes and has no
            // query string.
            Uri uri = new Uri(new Uri(BaseAddress), string.Format("{0}/{1}/{2}", RequestConstants.WebserviceObjects, RequestConstants.WebserviceMetashields, RequestConstants.WebserviceRemove));
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            // The name goes as a plain-text body rather than JSON.
            HttpResponseMessage responseMessage = this.httpClient.PostAsync(uri, new StringContent(newName)).Result;
            this.HandleResponse(responseMessage);
            if (!responseMessage.IsSuccessStatusCode) return false;
            return await responseMessage.Content.ReadAsAsync<bool>();
        }
    }
}
