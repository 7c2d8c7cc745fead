using System;
using System.Linq;
using System.Net.Http;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using EngineCommunication.Configuration;
using System.Threading.Tasks;
using EngineCommunication.ResponseMessages;

namespace EngineCommunication
{
    /// <summary>
    /// This encapsulates the specifics of the API over HTTP to make calls simple
    /// and easy.  This is built on the HTTP Client class provided from dotnet
    /// and wraps an instance of it.
    /// </summary>
    internal partial class MetashieldHttpClient : IDisposable
    {
        /// <summary>
        /// This is the method to call upon initial licensure of the product/plug-in
        /// and should ideally be called only ONCE at the very beginning of when the
        /// plug-in/product is launched or powered on.
        /// </summary>
        /// <param name="token">This is the token sent to register this instance (string)</param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> LicenseInitiationApi(string token)
        {
            EngineHttpClientResponse retVal = null;
            HttpResponseMessage httpResponseMessage;
            EngineCommunication.ResponseMessages.MetashieldEngineResponse mResponse;

            // These headers go on the shared client's default headers, so they apply to every
            // later request made through it.
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);

            // Registers the instance to get the authorization token
            mResponse = new EngineCommunication.ResponseMessages.MetashieldEngineResponse(new ResponseAPISecurityInitAuthToke());
            // Blocking on Result makes this method complete synchronously, since nothing in it is
            // awaited.
            httpResponseMessage = httpClient.PostAsync("api/security/instance/register", new StringContent(token)).Result;
            // The response is built from the status code, reason phrase and headers only; the
            // response body is never read.
            retVal = mResponse.GetResponseMessage(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, httpResponseMessage.Headers);

            // store the authorization token in the instance configuration
            EngineCommunication.Configuration.InstanceConfiguration ic = null;
            // The token is saved only when the instance id is present and parses as a Guid;
            // otherwise the response is still returned but nothing is persisted.
            if (!string.IsNullOrEmpty(RequestHeaders.InstanceId))
            {
                Guid instanceGuid;
                if (Guid.TryParse(RequestHeaders.InstanceId, out instanceGuid))
                {
                    // CurrentUser keeps the saved token per Windows user rather than per machine.
                    ic = new InstanceConfiguration(instanceGuid, registryView, RegistryHive.CurrentUser, false);
                    // Multiple token values are saved as one comma-separated string, so ["a","b"]
                    // becomes "a,b".
                    if (retVal.AuthToken != null)
                        ic.AuthToken = string.Join(",", retVal.AuthToken);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Unregister an instance from the Security service.
        /// </summary>
        /// <param name="id">The identifier sent to unregister the instance</param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> UnregisterInstanceApi(string id)
        {
            EngineCommunication.ResponseMessages.MetashieldEngineResponse mResponse;

            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);

            // Unregisters the instance
            mResponse = new EngineCommunication.ResponseMessages.MetashieldEngineResponse(new ResponseAPISecurityUnregisterInstance());
            return await httpClient.PostAsync("api/security/instance/unregister", new StringContent(id)).ContinueWith(
                (tc) =>
                {
                    // Reading tc.Result rethrows a failed request as an AggregateException instead
                    // of producing a response object.
                    return mResponse.GetResponseMessage(tc.Result.StatusCode, tc.Result.ReasonPhrase, tc.Result.Headers);
                }
                );
        }

        /// <summary>
        /// Sends a license expiration request to the Security service.
        /// </summary>
        /// <param name="id">The identifier sent with the request (string)</param>
        /// <returns></returns>
        public async Task<EngineHttpClientResponse> LicenseExpirationWarningApi(string id)
        {
            EngineHttpClientResponse response = null;
            EngineCommunication.ResponseMessages.MetashieldEngineResponse mResponse;

            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);

            mResponse = new EngineCommunication.ResponseMessages.MetashieldEngineResponse(new ResponseAPISecurityUnregisterInstance());
            response = await httpClient.PostAsync("api/security/licenseexpire", new StringContent(id)).ContinueWith(
                (tc) =>
                {
                    // A faulted or cancelled post surfaces here as an AggregateException when
                    // Result is read.
                    return mResponse.GetResponseMessage(tc.Result.StatusCode, tc.Result.ReasonPhrase, tc.Result.Headers);
                });

            return response;
        }
    }
}
