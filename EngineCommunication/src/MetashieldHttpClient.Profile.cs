/*
 * Talks to the engine's current-profile and template endpoints over one shared HttpClient. Each
 * method first resets that client's default request headers (client headers, then a single Accept
 * media type), so these headers are shared state rewritten on every call. On a non-success status
 * the methods fall back to false, null or an empty array, and each call records the last status
 * code.
 */
namespace EngineCommunication
{
    using System;
    using System.Collections.Generic;
    using RequestResponseModels.RequestResponseModels;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Threading.Tasks;
    using System.Linq;
    using EngineCommunication.ResponseMessages;
    using MetashieldConfiguration;

    internal partial class MetashieldHttpClient : IDisposable
    {
        async Task<bool> PostLastModified(DateTime lastModified)
        {
            bool isSuccessStatusCode;
            MetashieldEngineResponse engineResponse;
            // The action name is formatted into the current-profile path template, which is then
            // resolved against BaseAddress.
            Uri uri = new Uri(new Uri(this.BaseAddress), string.Format(
                CommonResources.MetaShieldHttpClientCurrentProfileUri,
                "postLastModified"));
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            // Clearing before adding leaves exactly one Accept value; otherwise repeated calls
            // would pile entries onto the shared default headers.
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue(CommonResources.MetaShieldHttpClientApplicationMediaTypePlaintext));
            engineResponse = new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            isSuccessStatusCode = false;
            EngineHttpClientResponse response = null;
            bool result = false;
            // The body is the date formatted with a resource format string. The continuation
            // records the success flag and wraps the raw reply through engineResponse, and Result
            // blocks until that wrapper exists.
            response = this.httpClient.PostAsync(
            uri,
            new StringContent(lastModified.ToString(CommonResources.MetaShieldHttpClientStringMediaTypePlaintext)))
                .ContinueWith(task =>
                {
                    isSuccessStatusCode = task.Result.IsSuccessStatusCode;
                    return engineResponse.GetResponseMessage(
                        task.Result.StatusCode,
                        task.Result.ReasonPhrase,
                        task.Result.Content,
                        task.Result.Headers);
                }).Result;
            // The status code is copied from the wrapped response here, whereas the GET methods go
            // through UpdateLastStatusCode.
            this.LastStatusCode = response.StatusCode;

            if (!isSuccessStatusCode)
            {
                result = false;
            }
            else
            {
                // On success, the boolean read from the body is the result, not the status itself.
                return await response.Content.ReadAsAsync<bool>();
            }

            return result;
        }

        async Task<ProfileResponseModel> GetCurrentProfile()
        {
            ProfileResponseModel profile = null;
            HttpResponseMessage response = null;
            Uri uri = new Uri(new Uri(this.BaseAddress), string.Format(
                CommonResources.MetaShieldHttpClientCurrentProfileUri,
                "getCurrentProfile"));
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue(CommonResources.MetaShieldHttpClientApplicationMediaTypePlaintext));
            new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            response = this.httpClient.GetAsync(uri).Result;
            // Both the status and the reason phrase are stored even on success, so they always
            // describe the latest call.
            this.UpdateLastStatusCode(response);
            this.LastErrorMessage = response.ReasonPhrase;
            if (response.IsSuccessStatusCode)
            {
                profile = await response.Content.ReadAsAsync<ProfileResponseModel>();
            }
            else
            {
                // Null stands for any failed status; the cause is left in LastStatusCode and
                // LastErrorMessage.
                profile = null;
            }
            return profile;
        }

        async Task<ICollection<TemplateResponseModel>> GetAllTemplates()
        {
            ICollection<TemplateResponseModel> templates = null;
            HttpResponseMessage response = null;

            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            // Unlike the profile calls, this path is a fixed resource with no action name
            // formatted in.
            Uri uri = new Uri(new Uri(this.BaseAddress), CommonResources.MetaShieldHttpClientAllTemplates);

            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(
                    new MediaTypeWithQualityHeaderValue(CommonResources.MetaShieldHttpClientApplicationMediaTypePlaintext));
            new MetashieldEngineResponse(new ResponseAPIGetSetProfile());
            response = this.httpClient.GetAsync(uri).Result;
            this.UpdateLastStatusCode(response);
            this.LastErrorMessage = response.ReasonPhrase;
            if (response.IsSuccessStatusCode)
            {
                templates = await response.Content.ReadAsAsync<ICollection<TemplateResponseModel>>();
            }
            else
            {
                // An empty array rather than null lets callers enumerate the result without a null
                // check.
                templates = Enumerable.Empty<TemplateResponseModel>().ToArray();
            }

            return templates;
        }
    }
}
