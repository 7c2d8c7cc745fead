/*
 * Cleans a file through the engine in two HTTP steps. A GET carrying the file name obtains an
 * upload token, then a multipart POST sends the model as camelCase JSON together with the file
 * bytes, and the reply body is decoded into a new result model. ReadResponse reads both replies:
 * it records LastStatusCode, maps the status through a table chosen for each step, and turns a
 * failed or cancelled request into an Error reply instead of an exception. A token stored in the
 * registry-backed instance configuration is loaded first, and a token returned by either step is
 * written back there. Failures in validation or in the first step return the caller's own model
 * with ResultType and messages set.
 */
using EngineCommunication.Configuration;
using EngineCommunication.Properties;
using EngineCommunication.ResponseMessages;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using RRS = RequestResponseModels.RequestResponseModels;

namespace EngineCommunication
{
    internal partial class MetashieldHttpClient :IDisposable
    {
        #region Public Methods

        public async Task<RRS.CleanFileResponseModel> CleanFileAsync(RRS.CleanFileResponseModel cleanFile)
        {
            RRS.CleanFileResponseModel cleanFileResponse = new RRS.CleanFileResponseModel();
            MetashieldEngineResponse mResponse = new MetashieldEngineResponse(new ResponseAPICoreCleanFile());
            InstanceConfiguration instanceConfiguration = null;

            Guid clientId;
            // When ClientId is missing or not a Guid, instanceConfiguration stays null, and every
            // later token write-back to the registry is skipped.
            if (!string.IsNullOrEmpty(MetashieldConfigurationSettings.ClientId)
                && Guid.TryParse(MetashieldConfigurationSettings.ClientId, out clientId))
            {
                // The stored token replaces the configured one only when it is not empty.
                instanceConfiguration = new InstanceConfiguration(clientId, registryView, RegistryHive.CurrentUser, false);
                if (!string.IsNullOrEmpty(instanceConfiguration.AuthToken))
                {
                    MetashieldConfigurationSettings.AuthToken = instanceConfiguration.AuthToken;
                }
            }

            // This runs after the token load, and it returns the caller's model itself rather than
            // a new one.
            if (string.IsNullOrEmpty(cleanFile.FileName))
            {
                cleanFile.ResultType = RRS.ResultType.Undefined;
                cleanFile.Error = Resources.FileNameMissing;
                return cleanFile;
            }

            Uri requestUri = new Uri(new Uri(BaseAddress), string.Concat("api-path-part-1", "api-path-part-2"));
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            // The file name is appended after the separator as given. ContinueWith routes a
            // faulted request into ReadResponse, so it arrives as an Error reply.
            EngineHttpClientResponse response = await httpClient.GetAsync(string.Concat(requestUri, "query-separator", cleanFile.FileName)).ContinueWith(t => ReadResponse(t, mResponse));

            // HaveTasks is copied even when the step fails.
            cleanFile.HaveTasks = response.HaveTasks;
            if (response.AuthToken != null)
            {
                MetashieldConfigurationSettings.AuthToken = string.Join(",", response.AuthToken);
            }
            if (instanceConfiguration != null && response.AuthToken != null)
            {
                instanceConfiguration.AuthToken = MetashieldConfigurationSettings.AuthToken;
            }

            // Only an OK reply continues to the upload. For example, a 401 gives Unauthorized with
            // AuthenticationFailed, and any unlisted status gives Undefined with ServiceError.
            if (response.ResponseType != EngineReturnValuesType.OK)
            {
                cleanFile.Error = response.ResponseMessage;
                HttpStatusCode status = response.StatusCode;
                switch (status)
                {
                    case HttpStatusCode.Unauthorized:
                        cleanFile.ResultType = RRS.ResultType.Unauthorized;
                        cleanFile.MessageToClient = Resources.AuthenticationFailed;
                        break;

                    case HttpStatusCode.NotAcceptable:
                        cleanFile.ResultType = RRS.ResultType.NotSupported;
                        cleanFile.MessageToClient = Resources.RequestNotAcceptable;
                        break;

                    case HttpStatusCode.PreconditionFailed:
                        cleanFile.ResultType = RRS.ResultType.UsageExceeded;
                        cleanFile.MessageToClient = Resources.VersionNotSupported;
                        break;

                    default:
                        cleanFile.ResultType = RRS.ResultType.Undefined;
                        cleanFile.MessageToClient = Resources.ServiceError;
                        break;
                }
                return cleanFile;
            }

            // The whole body of the first reply is the upload token. Setting it before
            // serialization puts it into the JSON part.
            cleanFile.UploadToken = await response.Content.ReadAsStringAsync();

            MultipartFormDataContent content = new MultipartFormDataContent();
            // The camelCase resolver renames properties, so UploadToken is sent as uploadToken.
            var data = JsonConvert.SerializeObject(cleanFile, new JsonSerializerSettings
            {
                ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
            });
            content.Add(new StringContent(data, Encoding.UTF8, "application/json"), "json");
            // The raw file bytes form the part named content, labelled application/bson.
            ByteArrayContent bsonData = new ByteArrayContent(cleanFile.FileData);
            bsonData.Headers.ContentType = new MediaTypeHeaderValue("application/bson");
            content.Add(bsonData, "content");
            requestUri = new Uri(new Uri(BaseAddress), "api/core/clean-doc/");
            // A separate client from ClientHandler carries the MD5 header of the file bytes and
            // the two-minute timeout, which leaves the shared client's default headers without
            // them.
            var client = HttpClientFactory.Create(ClientHandler);
            AddMetashieldClientHeaders(client.DefaultRequestHeaders);
            AddMetashieldClientHeadersMD5File(client.DefaultRequestHeaders, cleanFile.FileData);
            client.Timeout = TimeSpan.FromMinutes(2);
            mResponse = new MetashieldEngineResponse(new ResponseAPICoreCleanFileStep2());
            response = await client.PostAsync(requestUri, content).ContinueWith(t => ReadResponse(t, mResponse));

            // In this step the token goes to the result model and the registry, not to the shared
            // setting.
            cleanFileResponse.HaveTasks = response.HaveTasks;
            if (response.AuthToken != null)
            {
                cleanFileResponse.AuthToken = string.Join(",", response.AuthToken);
            }
            if (instanceConfiguration != null && response.AuthToken != null)
            {
                instanceConfiguration.AuthToken = string.Join(",", response.AuthToken);
            }

            // Only Error stops here; any other reply type goes on to the header checks.
            if (response.ResponseType == EngineReturnValuesType.Error)
            {
                cleanFileResponse.Error = response.ResponseMessage;
                cleanFileResponse.ResultType = RRS.ResultType.Undefined;
                cleanFileResponse.MessageToClient = Resources.ServiceError;
                // When both texts match, Error is blanked so the text appears only in
                // MessageToClient.
                if (cleanFileResponse.Error == cleanFileResponse.MessageToClient)
                {
                    cleanFileResponse.Error = string.Empty;
                }
                return cleanFileResponse;
            }

            // These defaults are what the early returns below report when a required header is
            // absent.
            cleanFileResponse.MessageToClient = Resources.InvalidResponse;
            cleanFileResponse.Error = Resources.InvalidResponseError;
            cleanFileResponse.ResultType = RRS.ResultType.Undefined;

            IEnumerable<string> values;
            // Both headers must be present. They are copied onto the content headers, which the
            // formatter receives alongside the body.
            if (!response.headers.TryGetValues("header-name-1", out values))
            {
                return cleanFileResponse;
            }
            response.Content.Headers.Add("header-name-1", values);
            if (!response.headers.TryGetValues("header-name-2", out values))
            {
                return cleanFileResponse;
            }
            response.Content.Headers.Add("header-name-2", values);

            RRS.CleanFileResponseModel responseBody = await response.Content.ReadAsAsync<RRS.CleanFileResponseModel>(new MediaTypeFormatter[] { new CleanFileMediaType() });
            // A body that decodes to null is returned as null, without the token or HaveTasks.
            if (responseBody != null)
            {
                if (response.AuthToken != null)
                {
                    responseBody.AuthToken = string.Join(",", response.AuthToken);
                }
                responseBody.HaveTasks = response.HaveTasks;
            }
            return responseBody;
        }

        /// <summary>
        /// The reply of a finished request mapped through the call's table; a failed or cancelled
        /// request gives an Error reply with the failure's message.
        /// </summary>
        private EngineHttpClientResponse ReadResponse(Task<HttpResponseMessage> task, MetashieldEngineResponse mResponse)
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                // A cancelled task has no exception, so it falls back to ServiceError.
                return new EngineHttpClientResponse(EngineReturnValuesType.Error, task.Exception?.GetBaseException().Message ?? Resources.ServiceError);
            }
            HttpResponseMessage httpResponse = task.Result;
            // This is set only when a reply arrives, so a failed request leaves the previous
            // value.
            LastStatusCode = httpResponse.StatusCode;
            return mResponse.GetResponseMessage(httpResponse.StatusCode, httpResponse.ReasonPhrase, httpResponse.Content, httpResponse.Headers);
        }

        #endregion Public Methods
    }
}
