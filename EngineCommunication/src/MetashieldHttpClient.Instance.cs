/*
 * Persists per-instance settings and sends the client's HTTP calls to the engine.
 * SaveInstanceSpecificConfiguration copies a task model into the current configuration's instance
 * settings, protecting secrets before one save. LoadInstanceSpecificConfiguration picks the source
 * of a task model from a small set of fixed identifiers. Each request method first rebuilds
 * httpClient's shared default headers from RequestHeaders through AddMetashieldClientHeaders, so
 * every later request on that client carries them too. Several successful responses pass through
 * LoadMetaShieldRequestData, which writes engine-reported versions to the registry, and failures
 * mostly record the reason in LastErrorMessage.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using EngineCommunication.Configuration;
using EngineCommunication.ResponseMessages;
using MetaShield.ConfigurationManagement;
using Microsoft.Win32;
using Newtonsoft.Json;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.EngineModels;
using RequestResponseModels.RequestResponseModels;
using ServerMessageManager;
using ResponseCode = RequestResponseModels.RequestResponseModels.ResponseCode;

namespace EngineCommunication
{
    internal partial class MetashieldHttpClient : IDisposable
    {
        #region Public methods

        /// <summary>
        /// Does nothing when configuration is null or idInstance is null or empty; otherwise it
        /// sets the instance id and overwrites fields of ConfigurationManager.Current's instance
        /// settings. Empty secret fields leave the stored values as they were instead of clearing
        /// them. When isConfigurationFromTask is true the proxy fields are left alone, so only
        /// licensing, timeout and prompt settings change.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveInstanceSpecificConfiguration(InstanceConfigurationTaskModel configuration,
            string idInstance, bool isConfigurationFromTask)
        {
            if (configuration != null)
            {
                if (!string.IsNullOrEmpty(idInstance))
                {
                    ConfigurationManager.Current.InstanceId = idInstance;
                    var refConf = ConfigurationManager.Current.Configuration.InstanceSettings;
                    refConf.LicenseFileNumber = configuration.LicenseNumber;
                    if (!string.IsNullOrEmpty(configuration.LicenseAuthenticationKey))
                    {
                        // The key goes through MetashieldHashingHelper.Protect before it is
                        // stored.
                        refConf.LicenseAuthenticationKey =
                            MetashieldHashingHelper.Protect(configuration.LicenseAuthenticationKey);
                    }
                    refConf.EngineServerTimeout = configuration.EngineServerTimeout;
                    refConf.LicenseGracePeriodTimeout = configuration.LicenseGracePeriodTimeout;
                    // The flag is inverted: AlwaysUseValues true stores AskForValues false, and
                    // false stores true.
                    refConf.AskForValues = !configuration.AlwaysUseValues;

                    if (!isConfigurationFromTask)
                    {
                        refConf.ProxyAddress = configuration.ProxyHost;
                        refConf.ProxyPort = configuration.ProxyPort;
                        if (!string.IsNullOrEmpty(configuration.ProxyPassword))
                        {
                            refConf.ProxyPassword = MetashieldHashingHelper.Protect(configuration.ProxyPassword);
                        }
                        refConf.ProxyUsername = configuration.ProxyUsername;
                        refConf.ProxyDomain = configuration.ProxyDomain;
                        refConf.ProxyWorkstation = configuration.ProxyWorkstation;
                    }

                    // Nothing is written until this single Save, after every field has been
                    // assigned.
                    ConfigurationManager.Current.Save();
                }
            }
        }

        /// <summary>
        /// Returns null for a null or empty id and for any id other than the five fixed identifiers
        /// below, compared case-insensitively. The first reloads the configuration manager and
        /// reads the file server configuration, the second reads an InstanceConfiguration from the
        /// current user's registry hive, the third uses the model's defaults, and the last two load
        /// a server configuration file named after the id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InstanceConfigurationTaskModel LoadInstanceSpecificConfiguration(string idInstance)
        {
            if (string.IsNullOrEmpty(idInstance))
            {
                return null;
            }

            string id = idInstance;

            if (string.Equals(id, "00000000-0000-0000-0000-000000000001", StringComparison.InvariantCultureIgnoreCase))
            {
                ConfigurationManager.Reload();
                FileserverConfiguration fileServerConf = FileserverConfiguration.GetConfig();
                return new InstanceConfigurationTaskModel(fileServerConf);
            }

            if (string.Equals(id, "00000000-0000-0000-0000-000000000002", StringComparison.InvariantCultureIgnoreCase))
            {
                // Guid.Parse takes the trimmed id, while the equality test above matched the
                // untrimmed string.
                InstanceConfiguration refConf = new InstanceConfiguration(Guid.Parse(idInstance.Trim()), RegistryView.Default,
                    RegistryHive.CurrentUser, false);
                return new InstanceConfigurationTaskModel(refConf);
            }

            if (string.Equals(id, "00000000-0000-0000-0000-000000000003", StringComparison.InvariantCultureIgnoreCase))
            {
                return InstanceConfigurationTaskModel.LoadDefault();
            }

            if (!string.Equals(id, "00000000-0000-0000-0000-000000000004", StringComparison.InvariantCultureIgnoreCase) &&
                !string.Equals(id, "00000000-0000-0000-0000-000000000005", StringComparison.InvariantCultureIgnoreCase))
            {
                return null;
            }

            Guid tryParsedGuid;
            if (!Guid.TryParse(id, out tryParsedGuid))
            {
                return null;
            }

            // The name is "Server" plus the id in upper-case hyphenated form, e.g.
            // "Server00000000-0000-0000-0000-000000000004".
            string serverConfigFileName = string.Format("Server{0}", tryParsedGuid.ToString("D").ToUpperInvariant());
            ServerConfiguration servConf = ServerConfiguration.Load(serverConfigFileName);
            return new InstanceConfigurationTaskModel(servConf);
        }

        /// <summary>
        /// Returns without touching headers when RequestHeaders is null. Otherwise Clear drops
        /// every header already present, Accept included, and the set is rebuilt from
        /// RequestHeaders. The license registration id, user agent and session are added only when
        /// non-null. Because callers pass httpClient.DefaultRequestHeaders, the result applies to
        /// every request made on that client afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddMetashieldClientHeaders(HttpRequestHeaders headers)
        {
            if (RequestHeaders == null)
            {
                return;
            }

            headers.Clear();
            headers.Add("MetashieldInstanceID", RequestHeaders.InstanceId);
            // Set by the registration calls just before the headers are built.
            if (RequestHeaders.IdRegisterLicense != null)
            {
                headers.Add("MetashieldIdRegisterLicense", RequestHeaders.IdRegisterLicense);
            }
            headers.Add("Metashield-Client-Os", RequestHeaders.ClientOs);
            headers.Add("Metashield-Client-Os-Details", RequestHeaders.ClientOsDetails);
            headers.Add("Metashield-Client-Product-Id", RequestHeaders.ClientProductId);
            // ParseAdd splits the value into product tokens and throws FormatException on text it
            // cannot parse.
            if (RequestHeaders.UserAgent != null)
            {
                headers.UserAgent.Clear();
                headers.UserAgent.ParseAdd(RequestHeaders.UserAgent);
            }
            headers.Add("Metashield-Client-Language", RequestHeaders.ClientLanguage);
            headers.Add("Metashield-Client-Version", RequestHeaders.ClientVersion);
            if (RequestHeaders.ClientSession != null)
            {
                headers.Add("Metashield-Client-Session", RequestHeaders.ClientSession);
            }
            // The checksum is recomputed and cached in ClientMd5 on every call, and sent only when
            // both ClientOs and ClientVersion are non-empty.
            if (!string.IsNullOrEmpty(RequestHeaders.ClientOs) && !string.IsNullOrEmpty(RequestHeaders.ClientVersion))
            {
                RequestHeaders.ClientMd5 = RequestHeaders.CalculateClientMd5();
                headers.Add("Metashield-Client-Md5", RequestHeaders.ClientMd5);
            }
            if (!string.IsNullOrEmpty(RequestHeaders.ClientChannel))
            {
                headers.Add("Metashield-Client-Channel", RequestHeaders.ClientChannel);
            }
            else
            {
                // A null or empty channel is sent as "Stable".
                headers.Add("Metashield-Client-Channel", "Stable");
            }
        }

        /// <summary>
        /// Replaces only the Md5 header with a checksum computed over the given file bytes, leaving
        /// the other headers untouched. Call it after AddMetashieldClientHeaders, whose Clear would
        /// otherwise drop this value. When ClientOs or ClientVersion is empty it returns early,
        /// keeping any Md5 header already present.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddMetashieldClientHeadersMD5File(HttpRequestHeaders headers, byte[] file)
        {
            if (string.IsNullOrEmpty(RequestHeaders.ClientOs) || string.IsNullOrEmpty(RequestHeaders.ClientVersion))
            {
                return;
            }

            RequestHeaders.ClientMd5 = RequestHeaders.CalculateClientMd5(file);
            // Remove comes first because Add would append a second value to an existing header.
            headers.Remove("Metashield-Client-Md5");
            headers.Add("Metashield-Client-Md5", RequestHeaders.ClientMd5);
        }
        #endregion

        /// <summary>
        /// Copies the two version headers of a response into registry values. A header missing from
        /// the response leaves its registry value unchanged.
        /// </summary>
        private void LoadMetaShieldRequestData(HttpResponseMessage response)
        {
            IEnumerable<string> version = new List<string>();

            if (response.Headers.TryGetValues("AddInClientVersion", out version))
            {
                SaveVersions(version, "AddInSoftwareVersion");
            }

            if (response.Headers.TryGetValues("EngineClientVersion", out version))
            {
                SaveVersions(version, "EngineSoftwareVersion");
            }
        }

        /// <summary>
        /// Keeps the versions the engine reports under the product's registry key
        /// </summary>
        private static void SaveVersions(IEnumerable<string> version, string valueName)
        {
            // Several header values are joined with commas, e.g. "1.2" and "1.3" are stored as the
            // string "1.2,1.3".
            RegistryHelper.SetRegistryValue(HttpClientConstants.TasksRegistryPath, valueName, string.Join(",", version), RegistryValueKind.String);
        }

        // The post-response hooks: error text and reported versions, the status code, or error
        // text with the status enforced.
        private void HandleResponse(HttpResponseMessage response)
        {
            CheckForError(response);
            LoadMetaShieldRequestData(response);
        }

        private void UpdateLastStatusCode(HttpResponseMessage response) => LastStatusCode = response.StatusCode;

        /// <summary>
        /// EnsureSuccessStatusCode throws HttpRequestException for a non-success code, after
        /// CheckForError has seen the response.
        /// </summary>
        private void CheckHttpResponse(HttpResponseMessage response)
        {
            CheckForError(response);
            response.EnsureSuccessStatusCode();
        }

        #region HttpClient requests

        /// <summary>
        /// Returns the body with every double quote removed, so a JSON string "abc" becomes abc. On
        /// failure it records the reason phrase and returns an empty string, not null.
        /// </summary>
        public async Task<string> GetCompunterInstanceID()
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.GetAsync("GetID");
            if (response.IsSuccessStatusCode)
            {
                LoadMetaShieldRequestData(response);
                var content = response.Content.ReadAsStringAsync();
                return content.Result.Replace("\"", "");
            }

            LastErrorMessage = response.ReasonPhrase;

            return "";
        }

        /// <summary>
        /// Blocks on GetAsync through Result instead of awaiting. Hyphens are stripped from code
        /// before it goes into the path, so "AB-CD" requests GetLicenseList/ABCD. On failure it
        /// returns null and records the reason phrase.
        /// </summary>
        public IEnumerable<LicenseResponseModel> GetLicenses(string code)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);

            // Accept is cleared before its one application/json entry is added to the shared
            // defaults.
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = httpClient.GetAsync("GetLicenseList/" + code.Replace("-", "")).Result;
            if (response.IsSuccessStatusCode)
            {
                LoadMetaShieldRequestData(response);
                return response.Content.ReadAsAsync<IEnumerable<LicenseResponseModel>>().Result;
            }

            LastErrorMessage = response.ReasonPhrase;
            return null;
        }

        public async Task<EngineDiagnosticsResponseModel> GetEngineDiagnostics()
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.GetAsync("GetEngineDiagnostics");
            if (response.IsSuccessStatusCode)
            {
                LoadMetaShieldRequestData(response);
                var content = response.Content.ReadAsStringAsync();
                // Each doubled quote in the body is collapsed to a single quote before Json.NET
                // deserializes it.
                return JsonConvert.DeserializeObject<EngineDiagnosticsResponseModel>(content.Result.Replace("\"\"", "\""));
            }
            LastErrorMessage = response.ReasonPhrase;
            return null;
        }

        /// <summary>
        /// Unlike GetCompunterInstanceID, this returns null on failure and does not pass the
        /// response to LoadMetaShieldRequestData.
        /// </summary>
        public async Task<string> GetEngineHardwareId()
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.GetAsync("GetUniqueHardwareID");
            if (response.IsSuccessStatusCode)
            {
                var content = response.Content.ReadAsStringAsync();
                return content.Result.Replace("\"", "");
            }
            LastErrorMessage = response.ReasonPhrase;
            return null;
        }

        /// <summary>
        /// Posts the token serialized as JSON. On failure it logs the status code at error level
        /// and the whole response at debug level. It then appends the server's message and details
        /// when ReadErrorMessage yields a model, and stores the combined text in LastErrorMessage.
        /// </summary>
        public async Task<EngineHttpClientResponse> InitAuthToken(string token)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.PostAsJsonAsync("InitAuthToken", token);

            var type = response.IsSuccessStatusCode;

            if (type)
            {
                return EngineHttpClientResponse.Success;
            }

            // For a 401 this starts as "Unable to set authentication token", a newline, then "HTTP
            // response code: 401".
            string errorMessage = $"Unable to set authentication token\nHTTP response code: {(int) response.StatusCode}";
            ServerMessageHelper.SendInformationToEngineLogger(this, errorMessage, ServerEngineLogger.LogLevels.LogERROR);
            ServerMessageHelper.SendInformationToEngineLogger(this,
                "Failed to init auth token with response: " + response, ServerEngineLogger.LogLevels.LogDEBUG);
            var model = await response.ReadErrorMessage();
            if (model != null)
            {
                errorMessage += $"\nError message: {model.ResponseMessage}\nDetails: {model.ErrorMessage}";
            }

            LastErrorMessage = errorMessage;

            return EngineHttpClientResponse.Fail;
        }

        /// <summary>
        /// Deletes through the Unregister route. Either result carries response.StatusCode, and
        /// LastErrorMessage is not set here.
        /// </summary>
        public async Task<EngineHttpClientResponse> UnregisterInstance(string id)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.DeleteAsync("Unregister/" + id);
            var result = response.IsSuccessStatusCode
                ? EngineHttpClientResponse.Success
                : EngineHttpClientResponse.Fail;
            result.StatusCode = response.StatusCode;
            return result;
        }

        /// <summary>
        /// Works like UnregisterInstance but uses the UnregisterInstanceOnlyInEngine route.
        /// </summary>
        public async Task<EngineHttpClientResponse> UnregisterInstanceOnlyInEngine(string id)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.DeleteAsync("UnregisterInstanceOnlyInEngine/" + id);
            var result = response.IsSuccessStatusCode
                ? EngineHttpClientResponse.Success
                : EngineHttpClientResponse.Fail;
            result.StatusCode = response.StatusCode;
            return result;
        }

        /// <summary>
        /// Hyphens are removed from licenseNumber before it goes into the path. No status code or
        /// error message is recorded for either outcome.
        /// </summary>
        public async Task<EngineHttpClientResponse> DeleteLicense(string licenseNumber)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            var response = await httpClient.DeleteAsync("DeleteLicense/" + licenseNumber.Replace("-", ""));
            return response.IsSuccessStatusCode
                ? EngineHttpClientResponse.Success
                : EngineHttpClientResponse.Fail;
        }

        /// <summary>
        /// Uses the same header and Accept setup as GetLicenses and also blocks through Result. The
        /// body is read before LoadMetaShieldRequestData runs. On failure it sets both
        /// LastErrorMessage and LastStatusCode and returns null.
        /// </summary>
        public IEnumerable<ComputerInstanceLicenseResponseModel> GetComputerInstanceLicense(string code)
        {
            AddMetashieldClientHeaders(httpClient.DefaultRequestHeaders);
            httpClient.DefaultRequestHeaders.Accept.Clear();
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            var response = httpClient.GetAsync("GetComputerInstancesLicenses/" + code.Replace("-", "")).Result;

            if (response.IsSuccessStatusCode)
            {
                var content = response.Content.ReadAsAsync<IEnumerable<ComputerInstanceLicenseResponseModel>>().Result;
                LoadMetaShieldRequestData(response);
                return content;
            }
            LastErrorMessage = response.ReasonPhrase;
            LastStatusCode = response.StatusCode;
            return null;
        }

        #endregion
    }
}
