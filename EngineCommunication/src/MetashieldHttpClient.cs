using Newtonsoft.Json;
using RequestResponseModels;
using RequestResponseModels.ConsoleModels;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using EngineCommunication.Configuration;
using MetashieldConfiguration;
using Microsoft.Win32;

namespace EngineCommunication
{
    /// <summary>
    /// Contains client constructors, allows to use console responses
    /// </summary>
    internal partial class MetashieldHttpClient : IDisposable
    {
        public EventHandler UploadingFileProgress;

        /// <summary>
        /// Address of the RESTApi
        /// </summary>
        public string BaseAddress { get; set; }

        private HttpClient httpClient;
        private bool initialized = false;
        private bool isDisposed = false;
        private RegistryView registryView;

        public HttpClientHandler ClientHandler;

        /// <summary>
        /// Gets the last error message.
        /// </summary>
        /// <value>
        /// The last error message.
        /// </value>
        public string LastErrorMessage { get; set; }
        /// <summary>
        /// Gets the last status code.
        /// </summary>
        /// <value>
        /// The last status code.
        /// </value>
        public HttpStatusCode LastStatusCode { get; set; }

        /// <summary>
        /// Contains number of completed upload operation
        /// </summary>
        public int Uploaded { get; set; }



        /// <summary>
        /// Allows to change the headers.
        /// </summary>
        public ClientHeaders RequestHeaders { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [validate certificate]. If set to true the client looks forward for malformed certificate errors..
        /// </summary>
        /// <value>
        /// <c>true</c> if [validate certificated]; otherwise, <c>false</c>.
        /// </value>
        private bool validateCertificate;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Proxy used by MetashieldClient class's instance.
        /// </summary>
        /// <value>
        /// The proxy.
        /// </value>
        public WebProxy Proxy { private get; set; }

        /// <summary>
        /// Disposes all resources used by this class
        /// </summary>
        /// <param name="disposing">Determines if should dispose explicitly</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (this.httpClient != null) this.httpClient.Dispose();
                    if (this.ClientHandler != null) this.ClientHandler.Dispose();
                }
                isDisposed = true;
            }
        }
        /// <summary>
        /// Creates an instance of MetashieldClient class using explicitly given parameters
        /// </summary>
        /// <param name="baseAddress">An URI used as base address for HTTP request's target</param>
        /// <param name="requestHeaders">Headers used in every HTTP request</param>
        public MetashieldHttpClient(string baseAddress, ClientHeaders requestHeaders)
            : this(baseAddress, requestHeaders, null, false)
        {
        }

        /// <summary>
        /// Creates an instance of MetashieldClient class using explicitly given parameters
        /// </summary>
        /// <param name="baseAddress">An URI used as base address for HTTP request's target</param>
        /// <param name="requestHeaders">Headers used in every HTTP request</param>
        /// <param name="validateCertificate">Determines if client should validate received certificatates</param>
        /// <param name="proxy">Proxy used by this instance</param>
        public MetashieldHttpClient(string baseAddress, ClientHeaders requestHeaders, System.Net.WebProxy proxy, bool validateCertificate = false)
        {
            
            this.ClientHandler = new HttpClientHandler();
            if (proxy != null)
            {
                this.ClientHandler.Proxy = proxy;
                this.ClientHandler.UseProxy = true;
            }
            else
                this.ClientHandler.UseProxy = false;
            this.httpClient = new HttpClient(this.ClientHandler);
            this.validateCertificate = validateCertificate;
            this.BaseAddress = baseAddress;
            this.httpClient.BaseAddress = new Uri(this.BaseAddress);
            this.SetCertificateValidation(validateCertificate);
            this.initialized = true;
            if (requestHeaders != null)
                this.RequestHeaders = requestHeaders;
            
        }

        /// <summary>
        /// Creates an instance of MetashieldClient using default Engine Configuration
        /// </summary>
        /// <param name="instanceID">Guid used by window's registry</param>
        /// <param name="requestHeaders">Headers used in every HTTP request</param>
        /// <param name="registryView">Registry view used by HttpClient's class construction process</param>
        public MetashieldHttpClient(Guid instanceID, RegistryView registryView, ClientHeaders requestHeaders)
        {
            this.RequestHeaders = requestHeaders;
            var configuration = this.InstanceConfigurationToTaskModel(new EngineCommunication.Configuration.InstanceConfiguration(instanceID, registryView, RegistryHive.CurrentUser, false));
            if (configuration != null) this.ConfigureClient(configuration, false);
            this.registryView = registryView;
        }

        public MetashieldHttpClient(Guid instanceID, ClientHeaders requestHeaders)
        {
            if (requestHeaders != null)
                this.RequestHeaders = requestHeaders;
            EngineConfigurationManager.Current.InstanceId = instanceID.ToString();
            this.ConfigureFromRegistry();
        }

        public MetashieldHttpClient()
        {
            this.initialized = false;
            this.RequestHeaders = new ClientHeaders();
        }

        /// <summary>
        /// Creates the HTTP client from the engine connection configuration stored in the registry
        /// </summary>
        private void ConfigureFromRegistry()
        {
            try
            {
                EngineConnectionConfig engineConfigReg = EngineConfigurationManager.FromRegistry(EngineConfigurationManager.Current.InstanceId);
                WebProxy proxy = null;
                this.ClientHandler = new HttpClientHandler();
                this.BaseAddress = string.Format("{0}://{1}:{2}", engineConfigReg.UseSSL ? "https" : "http", engineConfigReg.Host, engineConfigReg.Port);
                if (engineConfigReg.UseProxy)
                {
                    proxy = new WebProxy(string.Format("{0}://{1}:{2}", engineConfigReg.ProxySSL ? "https" : "http", engineConfigReg.ProxyHost, engineConfigReg.ProxyPort), false);
                    if (!string.IsNullOrEmpty(engineConfigReg.ProxyUsername) && !string.IsNullOrEmpty(engineConfigReg.ProxyPassword))
                        proxy.Credentials = new NetworkCredential(engineConfigReg.ProxyUsername, engineConfigReg.ProxyPassword);
                    this.ClientHandler.Proxy = proxy;
                    this.ClientHandler.UseProxy = true;
                }
                else
                    this.ClientHandler.UseProxy = false;
                this.SetCertificateValidation(engineConfigReg.ValidateCertificate);
                this.httpClient = new HttpClient(this.ClientHandler);
                this.httpClient.BaseAddress = new Uri(this.BaseAddress);
                this.initialized = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Error during Http client creation:\n{0}", ex.Message));
            }
        }


        /// <summary>
        /// Converts InstanceConfguration object to RequestResponseModels.ConsoleModels.InstanceConfigurationTaskModel object to use by HttpClient
        /// </summary>
        /// <param name="iConfig"></param>
        /// <returns></returns>
        public RequestResponseModels.ConsoleModels.InstanceConfigurationTaskModel InstanceConfigurationToTaskModel(EngineCommunication.Configuration.InstanceConfiguration iConfig)
        {
            if (iConfig != null)
            {
                // The configuration class's own conversion fills the model.
                return new RequestResponseModels.ConsoleModels.InstanceConfigurationTaskModel(iConfig);
            }
            else return null;

        }

        /// <summary>
        /// Configures the HTTP client using the given address and proxy
        /// </summary>
        /// <param name="baseAddress">An URI used as base address for HTTP request's target</param>
        /// <param name="proxy">Proxy Configuration object</param>
        /// <param name="useProxy">Determines if the proxy is used</param>
        /// <param name="validateCertificate">Determines if client should validate received certificates</param>
        private void ConfigureClient(string baseAddress, System.Net.WebProxy proxy, bool useProxy, bool validateCertificate)
        {
            try
            {
                ClientHandler = new HttpClientHandler();
                this.BaseAddress = baseAddress;
                ClientHandler.Proxy = proxy;
                ClientHandler.UseProxy = useProxy;
                httpClient = new HttpClient(ClientHandler);
                httpClient.BaseAddress = new Uri(this.BaseAddress);
                this.initialized = true;
                this.SetCertificateValidation(validateCertificate);
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("ERROR:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Creates an instance of MetashieldClient using custom Engine Configuration
        /// </summary>
        /// <param name="config">Configuration model</param>
        /// <param name="ignoreProxy">Determines if the configured proxy is skipped</param>
        private void ConfigureClient(RequestResponseModels.ConsoleModels.InstanceConfigurationTaskModel config, bool ignoreProxy)
        {
            try
            {
                System.Net.WebProxy prox = null;
                ClientHandler = new HttpClientHandler();
                this.BaseAddress = string.Format("{0}://{1}:{2}",
                                      config.ForceSSL ? "https" : "http",
                                      config.HostEngine,
                                      config.PortEngine
                                      );
                if (!ignoreProxy && config.UseProxy)
                {
                    prox = new System.Net.WebProxy(string.Format("{0}://{1}:{2}",
                                   config.ProxySSL ? "https" : "http",
                                   config.ProxyHost,
                                   config.ProxyPort
                                   ), false);
                    if (!string.IsNullOrEmpty(config.ProxyUsername) && !string.IsNullOrEmpty(config.ProxyPassword))
                        prox.Credentials = new NetworkCredential(config.ProxyUsername, config.ProxyPassword);
                    ClientHandler.Proxy = prox;
                    ClientHandler.UseProxy = true;
                }
                else
                    ClientHandler.UseProxy = false;
                this.SetCertificateValidation(!config.IgnoreSSLErrors);
                httpClient = new HttpClient(ClientHandler);
                this.httpClient.BaseAddress = new Uri(this.BaseAddress);
                this.initialized = true;

            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Error during Http client creation:\n{0}", ex.Message));
            }
        }
        /// <summary>
        /// Use RequestResponseModels.ConsoleModels.InstanceConfigurationTaskModel object to call a web server to register specified Guid in the Activation System.
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        private async Task<bool> RegisterInstance(RequestResponseModels.ConsoleModels.InstanceConfigurationTaskModel config)
        {
            try
            {
                System.Net.WebProxy proxy = null;
                ClientHandler = new HttpClientHandler();
                if (config.UseProxy)
                {
                    proxy = new System.Net.WebProxy(string.Format("{0}://{1}:{2}",
                                   config.ProxySSL ? "https" : "http",
                                   config.ProxyHost,
                                   config.ProxyPort
                                   ), false);
                    ClientHandler.UseProxy = true;
                    ClientHandler.Proxy = proxy;
                    if (!string.IsNullOrEmpty(config.ProxyUsername))
                        proxy.Credentials = new NetworkCredential(config.ProxyUsername, config.ProxyPassword);
                }
                else
                    ClientHandler.UseProxy = false;

                ClientHandler.ClientCertificates.Add(System.Security.Cryptography.X509Certificates.X509Certificate.CreateFromCertFile(System.AppDomain.CurrentDomain.BaseDirectory + @"Certificate.cer"));
                this.httpClient = new HttpClient(ClientHandler);
                this.BaseAddress = string.Format("{0}://{1}:{2}",
                                      config.ForceSSL ? "https" : "http",
                                      config.HostEngine,
                                      config.PortEngine
                                      );
                this.httpClient.BaseAddress = new Uri(this.BaseAddress);
                HttpResponseMessage response = await httpClient.PostAsJsonAsync("api/Activation/Register", config.IdRegisterLicense);
                this.LastStatusCode = response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("Error during Http client creation:\n{0}", ex.Message));
                return false;
            }
        }
        /// <summary>
        /// Register and autoconfigure Guid key with Activation System.
        /// </summary>
        /// <param name="registerModel"></param>
        /// <returns></returns>
        public async Task<bool> AutoRegister(RequestResponseModels.RequestResponseModels.RegisterInstanceModel registerModel)
        {
            try
            {
                HttpResponseMessage response = await httpClient.PutAsJsonAsync("api/Activation/Register", registerModel);
                this.LastStatusCode = response.StatusCode;
                if (response.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
