using RequestResponseModels.RequestResponseModels;
using System;
using System.Linq;
using System.Net.Http.Formatting;
using System.Net.Http;
using System.Net.Http.Headers;
using EngineCommunication.Properties;
using Newtonsoft.Json;
using EngineCommunication.ResponseMessages;
using System.Threading.Tasks;

namespace EngineCommunication
{
    /// <summary>
    /// Metashield HTTP CLient used to do request from Metashield Engine to Cloud API
    /// </summary>
    partial class MetashieldHttpClient : IDisposable
    {
        /// <summary>
        /// Removes a license from Cloud API
        /// </summary>
        /// <param name="licenseNumber">license number to remove</param>
        /// <returns>EngineHttpClientResponse result of the call to Cloud API</returns>
        public async Task<EngineHttpClientResponse> RemoveLicense(string licenseNumber)
        {
            // The result object is chosen per endpoint so GetResponseMessage maps status codes to
            // this call's own messages.
            var mResponse = new MetashieldEngineResponse(new ResponseAPISecurityRemoveLicense());
            // The relative path is passed straight to PostAsync, so it is resolved against the
            // HttpClient's own BaseAddress rather than this.BaseAddress as in the other calls.
            var response = await this.httpClient.PostAsync(NET.CloudAPI.POST_Registration_Remove, new StringContent(licenseNumber)).ContinueWith
                ((task) =>
                {
                    // task.Result rethrows any transport failure wrapped in an AggregateException,
                    // so connection errors surface here rather than as a typed result.
                    return mResponse.GetResponseMessage
                        (task.Result.StatusCode, task.Result.ReasonPhrase, task.Result.Headers);
                });
            return response;
        }

        /// <summary>
        /// Adds a license for the current instance id running Metashield Engine
        /// </summary>
        /// <param name="licenseNumber">license number to register</param>
        /// <returns>EngineHttpClientResponse result of the call to Cloud API</returns>
        public async Task<EngineHttpClientResponse> AddLicense(string licenseNumber)
        {
            // Default headers are shared by every later request on this HttpClient, so client
            // headers set here also go out with RemoveLicense.
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            Uri baseAddress = new Uri(this.BaseAddress);
            var url = new Uri(baseAddress, NET.CloudAPI.POST_Registration_Add);

            // Accept is cleared before the media type is added, so the shared default headers
            // hold it once.
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue(NET.CloudAPI.MEDIA_TYPE));

            var mResponse = new MetashieldEngineResponse(new ResponseAPISecurityAddLicense());
            var response = await this.httpClient.PostAsync(url, new StringContent(licenseNumber.Replace("-", ""))).ContinueWith
                ((task) =>
                {
                    // The reply's error text and version headers are kept before mapping.
                    this.HandleResponse(task.Result);

                    return mResponse.GetResponseMessage
                        (task.Result.StatusCode, task.Result.ReasonPhrase, task.Result.Headers);
                });
            return response;
        }

        /// <summary>
        /// Register a new instance on Cloud API
        /// </summary>
        /// <param name="rInstanceModel">Register Instance model required to correctly register the instance</param>
        /// <returns>EngineHttpClientResponse result of the call to Cloud API</returns>
        public async Task<EngineHttpClientResponse> RegisterInstance(RegisterInstanceModel rInstanceModel)
        {
            Uri baseAddress = new Uri(this.BaseAddress);
            Uri url = new Uri(baseAddress, String.Format(NET.CloudAPI.Post_EngineInstsource_Register, NET.CloudAPI.EngineInstSourceType));

            // IdRegisterLicense must be copied before AddMetashieldClientHeaders runs, or the
            // headers would carry the previous value.
            this.RequestHeaders.IdRegisterLicense = rInstanceModel.IdRegisterLicense;
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);

            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue(NET.CloudAPI.MEDIA_TYPE));

            var mResponse = new MetashieldEngineResponse(new ResponseAPISecurityRegisterInstance());
            var response = await this.httpClient.PostAsJsonAsync<RegisterInstanceModel>(url, rInstanceModel).ContinueWith
                ((task) =>
                {
                    // Only registration records the raw status code; the other calls expose it
                    // only through the returned result.
                    this.LastStatusCode = task.Result.StatusCode;
                    return mResponse.GetResponseMessage
                        (task.Result.StatusCode, task.Result.ReasonPhrase, task.Result.Headers);
                });
            return response;
        }

    }
}
