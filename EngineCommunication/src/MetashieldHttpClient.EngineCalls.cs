/*
 * Handles the client's HTTP calls to a remote engine: checking that the engine is reachable,
 * checking that this instance is registered and registering it again through RegisterNewInstance
 * when it is not, sending files to be cleaned or analysed, reading and writing profiles and
 * templates, and fetching cleaning results. Every call goes through the shared httpClient field.
 * Some methods build absolute URIs from BaseAddress, while others pass relative paths that depend
 * on the client's own base address. Both isRegistered overloads and IsEngineConnectionAvailable
 * rewrite the client's default Accept header, so the header sent on later calls depends on which
 * check ran last. Several calls store their status in LastStatusCode, and most failures come back
 * as null, false or a ConnectionFail error rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Handlers;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RequestResponseModels.EngineModels;
using RequestResponseModels.EngineModels.Analyzer;
using RequestResponseModels.RequestResponseModels;
using EngineCommunication.ResponseMessages;
using EngineCommunication.Utils;

namespace EngineCommunication
{
    internal partial class MetashieldHttpClient : IDisposable
    {
        /// <summary>
        /// The certificate callback shared by every client of this process
        /// </summary>
        private static RemoteCertificateValidationCallback certificateValidationCallback;

        /// <summary>
        /// Registers the instance again; true when the engine created or already holds it.
        /// </summary>
        private async Task<bool> RegisterNewInstance(RequestResponseModels.RequestResponseModels.RegisterInstanceModel registerInstanceModel)
        {
            EngineHttpClientResponse response = await this.RegisterInstance(registerInstanceModel);
            // Only the status of the awaited RegisterInstance call is inspected, so a 409 or 500
            // yields false just as a missing answer would.
            return response.StatusCode == HttpStatusCode.Created || response.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Checks registration without registering again. It returns false when the engine is
        /// unreachable, when the lookup status is not a success, when the body contains the marker
        /// string from Ushn1vyok(8172), or when the user agent equals the string from
        /// Ushn1vyok(8225) while ClientHandler is set. Exceptions from the lookup GET are not
        /// caught here, unlike the overload below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> isRegistered()
        {
            HttpResponseMessage httpResponseMessage;
            Uri uri;
            // IsEngineConnectionAvailable blocks on its own probe request and swallows its
            // exceptions, so an unreachable engine ends here with false before ClientManager or
            // the static callback is touched.
            if (this.IsEngineConnectionAvailable())
            {
                ClientManager.ConfigureBaseAddress(this.BaseAddress);
                // The static callback is replaced on every pass, so all instances share whichever
                // delegate was created last. ClientManager receives it together with the base
                // address before the lookup request is sent.
                MetashieldHttpClient.certificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                ClientManager.ConfigureCertificateValidation(MetashieldHttpClient.certificateValidationCallback);
                uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8314)));
                // This request still carries the Accept header set by IsEngineConnectionAvailable.
                // The header is switched to the Ushn1vyok(8354) media type only after a successful
                // answer.
                httpResponseMessage = await this.httpClient.GetAsync(uri);
                this.LastStatusCode = httpResponseMessage.StatusCode;
                if (httpResponseMessage.IsSuccessStatusCode && !(await httpResponseMessage.Content.ReadAsStringAsync()).Contains(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8172)))
                {
                    this.httpClient.DefaultRequestHeaders.Accept.Clear();
                    this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8354)));
                    // When ClientHandler is null, the result is true whatever the user agent is.
                    // When ClientHandler is set, the result is true only if the user agent differs
                    // from the fixed string.
                    if (this.httpClient.DefaultRequestHeaders.UserAgent.ToString() != q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8225) || this.ClientHandler == null)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Registers the instance when the engine's answer shows it is not registered. A failing
        /// GET on the base address, or a successful one whose body lacks the marker from
        /// Ushn1vyok(8268), clears the file server cache and then registers. A body with the marker
        /// leads to the same lookup as the parameterless overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> isRegistered(RequestResponseModels.RequestResponseModels.RegisterInstanceModel registerInstanceModel)
        {
            HttpResponseMessage httpResponseMessage;
            Uri uri;
            if (this.IsEngineConnectionAvailable())
            {
                // Exceptions from this first GET are not caught and reach the caller; only the
                // second lookup sits inside a try block.
                httpResponseMessage = await this.httpClient.GetAsync(this.BaseAddress);
                if (!httpResponseMessage.IsSuccessStatusCode)
                {
                    // The cache is cleared before registering, so it stays cleared even when the
                    // registration that follows returns false.
                    InvalidateFileserverCache();
                    return await this.RegisterNewInstance(registerInstanceModel);
                }
                if ((await httpResponseMessage.Content.ReadAsStringAsync()).Contains(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8268)))
                {
                    ClientManager.ConfigureBaseAddress(this.BaseAddress);
                    MetashieldHttpClient.certificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
                    ClientManager.ConfigureCertificateValidation(MetashieldHttpClient.certificateValidationCallback);
                    uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8314)));
                    try
                    {
                        // Unlike the parameterless overload, LastStatusCode is not updated here.
                        // An exception from this request or from reading its body gives false
                        // instead of propagating.
                        httpResponseMessage = await this.httpClient.GetAsync(uri);
                        if (httpResponseMessage.IsSuccessStatusCode && !(await httpResponseMessage.Content.ReadAsStringAsync()).Contains(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8172)))
                        {
                            this.httpClient.DefaultRequestHeaders.Accept.Clear();
                            this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8354)));
                            if (this.httpClient.DefaultRequestHeaders.UserAgent.ToString() != q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8225) || this.ClientHandler == null)
                            {
                                return true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    InvalidateFileserverCache();
                    return await this.RegisterNewInstance(registerInstanceModel);
                }
            }
            // This line is reached when the engine is unreachable, or when the lookup or
            // user-agent test fails in the marker branch.
            return false;
        }

        /// <summary>
        /// Sends the new name as JSON with a PUT. The method returns true whenever the request
        /// completes, whatever status comes back, and false only when an exception is thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> ChangeEngineName(string newName)
        {
            HttpResponseMessage httpResponseMessage;
            bool result;
            try
            {
                Uri uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(4584)));
                // The anonymous object serialises to a JSON object with a single NewName property.
                httpResponseMessage = await this.httpClient.PutAsJsonAsync(uri, new { NewName = newName });
                result = true;
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Posts the id as a form field to the base address itself. Returns null on a non-success
        /// status or on any exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> CacheFileResult(string id)
        {
            string result;
            try
            {
                // The request goes to the base address itself. The id travels as the only
                // URL-encoded form field, whose name comes from Ushn1vyok(364).
                HttpRequestMessage request = new HttpRequestMessage
                {
                    Content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        {
                            q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(364),
                            id
                        }
                    }),
                    Method = HttpMethod.Post,
                    RequestUri = new Uri(this.BaseAddress)
                };
                // A send failure, such as a refused connection, skips the inner block and is
                // turned into null by the outer catch. The inner catch covers logging, reading the
                // body and the replacements.
                HttpResponseMessage httpResponseMessage = await this.httpClient.SendAsync(request);
                try
                {
                    this.LastStatusCode = httpResponseMessage.StatusCode;
                    // The id is written to the console twice, each time with its own format
                    // string.
                    Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5684), id);
                    Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5716), id);
                    if (httpResponseMessage.IsSuccessStatusCode)
                    {
                        HttpContent httpContent = httpResponseMessage.Content;
                        // The body is read as text. Two string replacements are then applied in
                        // order, so the second one works on the output of the first.
                        result = (await httpContent.ReadAsStringAsync()).Replace(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(1072), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8396)).Replace(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(2516), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8390));
                        return result;
                    }
                    // A non-success status gives null, with that status left in LastStatusCode for
                    // the caller.
                    result = null;
                }
                catch (Exception)
                {
                    result = null;
                }
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Posts the cleanFile model as JSON and deserialises a successful body with Newtonsoft
        /// into a new CleanFileResponseModel, the same type as the argument. A non-success status
        /// or any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<CleanFileResponseModel> CleanFile(CleanFileResponseModel cleanFile)
        {
            CleanFileResponseModel result;
            try
            {
                // The request URI is a relative string, so it is resolved against httpClient's own
                // BaseAddress property. If that property is not set, HttpClient throws
                // InvalidOperationException, which the catch turns into null.
                HttpResponseMessage httpResponseMessage = await this.httpClient.PostAsJsonAsync(Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(660)), cleanFile);
                this.LastStatusCode = httpResponseMessage.StatusCode;
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<CleanFileResponseModel>(await httpResponseMessage.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
                result = null;
                return result;
            }
            result = null;
            return result;
        }

        /// <summary>
        /// Posts the analysis model at most twice, blocking on each post with .Result. A first
        /// success is deserialised with Newtonsoft. After a failed first status it posts once more
        /// and parses a successful reply with the client's formatters.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<AnalyzeFileResponseModel> AnalyzeFile(AnalyzeFileResponseModel analyzeFile)
        {
            HttpResponseMessage httpResponseMessage;
            try
            {
                // Because .Result blocks, a failure arrives wrapped in AggregateException, so the
                // logged message is the wrapper's message rather than the inner one.
                httpResponseMessage = this.httpClient.PostAsJsonAsync(HttpClientRequestUri.url_api_analyzer_v1, analyzeFile).Result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8450), ex.Message);
                return null;
            }
            // A first success returns without updating LastStatusCode.
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<AnalyzeFileResponseModel>(await httpResponseMessage.Content.ReadAsStringAsync());
            }
            // The status and body of the first failure are recorded and logged before the second
            // attempt.
            this.LastStatusCode = httpResponseMessage.StatusCode;
            Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8540) + await httpResponseMessage.Content.ReadAsStringAsync());
            // The second post is outside any try block, so a connection failure here reaches the
            // caller as an AggregateException.
            httpResponseMessage = this.httpClient.PostAsJsonAsync(HttpClientRequestUri.url_api_analyzer_v1, analyzeFile).Result;
            if (httpResponseMessage.IsSuccessStatusCode)
            {
                // The log line appends the file name and the byte length of the response body
                // stream.
                Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8598) + analyzeFile.FileName + (await httpResponseMessage.Content.ReadAsStreamAsync()).Length);
                // Unlike the first branch, this body is parsed by ReadAsAsync with the default
                // formatters, so its content type must match one of them.
                return await httpResponseMessage.Content.ReadAsAsync<AnalyzeFileResponseModel>();
            }
            // When the second attempt also fails, its status and body are logged and null is
            // returned, and LastStatusCode keeps the first failure's status.
            Console.WriteLine(httpResponseMessage.StatusCode.ToString() + await httpResponseMessage.Content.ReadAsStringAsync());
            return null;
        }

        /// <summary>
        /// Handles progress reports of type HttpProgressEventArgs: it logs the percentage, the
        /// bytes sent and the total, then stores a value in Uploaded. A report of 25 percent sets
        /// Uploaded to 25. When TotalBytes has no value the length is unknown, so Uploaded is
        /// forced to 100.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHttpProgress(object sender, HttpProgressEventArgs e)
        {
            Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5602) + e.ProgressPercentage.ToString());
            Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5628) + e.BytesTransferred.ToString());
            Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5662) + e.TotalBytes.ToString());
            if (e.TotalBytes.HasValue)
            {
                this.Uploaded = e.ProgressPercentage;
            }
            else
            {
                this.Uploaded = 100;
            }
            // Uploaded is passed as a boxed int in the sender slot, with null EventArgs, because
            // OnUploadingFileProgress casts the sender back to int.
            this.OnUploadingFileProgress(this.Uploaded, null);
        }

        /// <summary>
        /// Raises UploadingFileProgress with this as sender, then copies the passed value into
        /// Uploaded. The sender must be a boxed int; any other type throws InvalidCastException
        /// after the handlers have already run. With no subscribers nothing happens and Uploaded is
        /// left as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnUploadingFileProgress(object sender, EventArgs e)
        {
            // The event is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a NullReferenceException.
            EventHandler handler = this.UploadingFileProgress;
            if (handler != null)
            {
                handler(this, e);
                this.Uploaded = (int)sender;
            }
        }

        /// <summary>
        /// Sends a GET to a relative path and parses a successful body into a list of strings, or
        /// returns null for any other status. There is no try block, so network and parsing
        /// exceptions reach the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<ICollection<string>> CleaningExtensionsNames()
        {
            HttpResponseMessage response = await this.httpClient.GetAsync(Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8740)));
            ICollection<string> result;
            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsAsync<List<string>>();
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Follows the same pattern as CleaningExtensionsNames, but the body is parsed as a single
        /// string through the formatters rather than taken as raw text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<string> Discover()
        {
            HttpResponseMessage response = await this.httpClient.GetAsync(Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(8788)));
            string result;
            if (response.IsSuccessStatusCode)
            {
                result = await response.Content.ReadAsAsync<string>();
            }
            else
            {
                result = null;
            }
            return result;
        }
        
        /// <summary>
        /// A blocking probe. It returns false on any exception, on a non-success status or on an
        /// empty body. Otherwise the user-agent test decides. It also leaves the Accept header set
        /// to the Ushn1vyok(5740) media type for the requests that follow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEngineConnectionAvailable()
        {
            HttpResponseMessage httpResponseMessage;
            Uri uri;
            try
            {
                // The probe uses the prefix from Ushn1vyok(5686), the one the profile calls share,
                // not the Ushn1vyok(864) prefix used by the registration lookups.
                uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5686), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5696)));
                this.httpClient.DefaultRequestHeaders.Accept.Clear();
                this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5740)));
                httpResponseMessage = this.httpClient.GetAsync(uri).Result;
                this.LastStatusCode = httpResponseMessage.StatusCode;
                if (!httpResponseMessage.IsSuccessStatusCode || string.IsNullOrEmpty(httpResponseMessage.Content.ReadAsStringAsync().Result))
                {
                    return false;
                }
                string userAgent = this.httpClient.DefaultRequestHeaders.UserAgent.ToString();
                // True needs both comparisons to hold: the user agent must equal one fixed string
                // and its lowercase form must equal another. Otherwise a null ClientHandler gives
                // true and a set one gives false.
                if (userAgent == q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(1144) && userAgent.ToLower() == q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5764))
                {
                    return true;
                }
                return this.ClientHandler == null;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Turns a host into an address string. An empty host gives a fixed string, a host
        /// containing either of two marker strings is returned unchanged, and anything else goes
        /// through a DNS lookup. The cast at the top sits outside the try block, so a non-string
        /// argument throws InvalidCastException to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ResolveHostAddress(object host)
        {
            if (string.IsNullOrEmpty((string)host))
            {
                return q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5774);
            }
            if (((string)host).Contains(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5804)) || ((string)host).Contains(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5822)))
            {
                return (string)host;
            }
            try
            {
                IPHostEntry iPHostEntry = Dns.GetHostEntry((string)host);
                IPAddress[] hostAddresses = iPHostEntry.AddressList;
                // The loop returns on its first pass, so only AddressList[0] is used. A DNS
                // failure returns the Ushn1vyok(5830) string, and an empty list falls through to
                // the Ushn1vyok(5874) string.
                for (int i = 0; i < hostAddresses.Length; i++)
                {
                    IPAddress iPAddress = hostAddresses[i];
                    return iPAddress.ToString();
                }
            }
            catch
            {
                return q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5830);
            }
            return q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5874);
        }

        /// <summary>
        /// With reset true, the process-wide ServicePointManager callback is cleared for every
        /// connection. Otherwise the shared static callback is created if needed and appended to
        /// whatever callback is already installed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCertificateValidation(bool reset)
        {
            if (reset)
            {
                ServicePointManager.ServerCertificateValidationCallback = null;
                return;
            }
            RemoteCertificateValidationCallback current = ServicePointManager.ServerCertificateValidationCallback;
            if (MetashieldHttpClient.certificateValidationCallback == null)
            {
                MetashieldHttpClient.certificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
            }
            // Delegate.Combine builds a multicast delegate, and when invoked only the last
            // callback's bool is returned, which here is ValidateServerCertificate's. Each call
            // without reset appends another copy, so two such calls run it twice. Combining with a
            // null current yields the callback alone.
            ServicePointManager.ServerCertificateValidationCallback = (RemoteCertificateValidationCallback)Delegate.Combine(current, MetashieldHttpClient.certificateValidationCallback);
        }

        /// <summary>
        /// Posts the profile model synchronously to a test path, passes the reply to HandleResponse
        /// and returns the raw response. There is no try block, so failures surface as
        /// AggregateException from .Result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HttpResponseMessage TestProfileModel(ProfileResponseModel model)
        {
            HttpResponseMessage httpResponseMessage;
            Uri uri;
            uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5686), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5902)));
            // These headers are added to DefaultRequestHeaders, so they stay on every later
            // request made through this client, not only this one.
            this.AddMetashieldClientHeaders(this.httpClient.DefaultRequestHeaders);
            this.httpClient.DefaultRequestHeaders.Accept.Clear();
            this.httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5392)));
            new MetashieldEngineResponse(new ResponseAPISecurityRegisterInstance());
            httpResponseMessage = this.httpClient.PostAsJsonAsync(uri, model).Result;
            this.HandleResponse(httpResponseMessage);
            return httpResponseMessage;
        }

        /// <summary>
        /// A completed POST gives the status mapped through the profile table. Exceptions are
        /// reported with ConnectionFail.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<EngineHttpClientResponse> SetProfileResponseModel(ProfileResponseModel profile)
        {
            HttpResponseMessage httpResponseMessage;
            Uri uri;
            // The same profile URI, built from Ushn1vyok(5686) and Ushn1vyok(9300), serves the
            // POST here, the GET in GetProfileResponseModel and the HEAD in
            // IsNecessaryReloadProfile.
            uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5686), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9300)));
            try
            {
                httpResponseMessage = await this.httpClient.PostAsJsonAsync(uri, profile);
                // The status, reason phrase, content and headers are all passed to the profile
                // response table, which builds the returned message from them.
                return new MetashieldEngineResponse(new ResponseAPIGetSetProfile()).GetResponseMessage(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, httpResponseMessage.Content, httpResponseMessage.Headers);
            }
            catch (Exception ex)
            {
                Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9358), ex.Message);
                return new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
                {
                    Errors = new List<MetashieldEngineError>
                    {
                        new MetashieldEngineError
                        {
                            ErrorCode = MetashieldEngineErrors.ConnectionFail,
                            ErrorMessage = ex.Message
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Parses the body with the JSON formatter without checking the status, so an error reply
        /// is parsed too. A parse failure, an unsupported content type or a network error is logged
        /// and gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<ProfileResponseModel> GetProfileResponseModel()
        {
            ProfileResponseModel result;
            try
            {
                Uri uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5686), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9300)));
                HttpResponseMessage httpResponseMessage = await this.httpClient.GetAsync(uri);
                result = await httpResponseMessage.Content.ReadAsAsync<ProfileResponseModel>(new MediaTypeFormatter[]
                {
                    new JsonMediaTypeFormatter()
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9396), ex.Message);
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Sends a HEAD for the profile and returns true only when a Last-Modified header is
        /// present and its UTC time has the same ticks as lastModified. A missing header gives
        /// null, which compares unequal, so the result is false. HTTP dates carry whole seconds, so
        /// an argument with a fractional second never matches. A request still pending after 30
        /// seconds is cancelled, and the exception yields false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<bool> IsNecessaryReloadProfile(DateTime lastModified)
        {
            bool result;
            try
            {
                Uri uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(5686), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9300)));
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, uri);
                TimeSpan timeout = new TimeSpan(0, 0, 30);
                HttpResponseMessage httpResponseMessage = await this.httpClient.SendAsync(request, new CancellationTokenSource(timeout).Token);
                DateTime? left = httpResponseMessage.Content.Headers.LastModified.HasValue ? new DateTime?(httpResponseMessage.Content.Headers.LastModified.Value.UtcDateTime) : null;
                result = !(left != lastModified);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// The path is a single relative string combined with BaseAddress. The body is parsed as a
        /// template collection whatever the status, and any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<ICollection<TemplateResponseModel>> GetTemplates()
        {
            ICollection<TemplateResponseModel> result;
            try
            {
                string requestUri = q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9444);
                Uri uri = new Uri(new Uri(this.BaseAddress), requestUri);
                HttpResponseMessage httpResponseMessage = await this.httpClient.GetAsync(uri);
                result = await httpResponseMessage.Content.ReadAsAsync<ICollection<TemplateResponseModel>>(new MediaTypeFormatter[]
                {
                    new JsonMediaTypeFormatter()
                });
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// This has no try block, so connection errors reach the caller. The status that comes
        /// back is mapped through the profile table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<EngineHttpClientResponse> SetTemplateResponseModel(TemplateResponseModel template)
        {
            HttpResponseMessage httpResponseMessage;
            Uri uri;
            // Templates use the url_api_templatemanager_v1 constant directly rather than a
            // combined path, yet the reply is mapped through the profile table.
            uri = new Uri(new Uri(this.BaseAddress), HttpClientRequestUri.url_api_templatemanager_v1);
            httpResponseMessage = await this.httpClient.PostAsJsonAsync(uri, template);
            return new MetashieldEngineResponse(new ResponseAPIGetSetProfile()).GetResponseMessage(httpResponseMessage.StatusCode, httpResponseMessage.ReasonPhrase, httpResponseMessage.Content, httpResponseMessage.Headers);
        }

        /// <summary>
        /// The Guid is appended with its default hyphenated 36-character form, so
        /// url_api_templatemanager_v1 must end with a separator for the Guid to become its own path
        /// segment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<EngineHttpClientResponse> RemoveTemplate(Guid templateGuid)
        {
            HttpResponseMessage httpResponseMessage;
            EngineHttpClientResponse result;
            try
            {
                Uri uri = new Uri(new Uri(this.BaseAddress), HttpClientRequestUri.url_api_templatemanager_v1 + templateGuid);
                httpResponseMessage = await this.httpClient.DeleteAsync(uri);
                if (httpResponseMessage.IsSuccessStatusCode)
                {
                    // A success returns a response carrying only the status code, with no errors
                    // set.
                    result = new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance()) { StatusCode = httpResponseMessage.StatusCode };
                    return result;
                }
            }
            catch (Exception ex)
            {
                result = new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
                {
                    Errors = new List<MetashieldEngineError>
                    {
                        new MetashieldEngineError
                        {
                            ErrorCode = MetashieldEngineErrors.ConnectionFail,
                            ErrorMessage = ex.Message
                        }
                    }
                });
                return result;
            }
            result = new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
            {
                Errors = new List<MetashieldEngineError>
                {
                    new MetashieldEngineError
                    {
                        // A non-success status becomes the error code by its number, so a 404
                        // turns into the enum value 404. C# accepts this cast even when the enum
                        // defines no such member.
                        ErrorMessage = httpResponseMessage.ReasonPhrase,
                        ErrorCode = (MetashieldEngineErrors)Convert.ToInt32(httpResponseMessage.StatusCode)
                    }
                }
            });
            return result;
        }

        /// <summary>
        /// Posts the site, date range and count as one GetResultModel, then parses the body as a
        /// result list whatever the status. numResults defaults to 100 and is sent as given, and
        /// any exception gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<ICollection<ResultResponseModel>> GetInstanceModuleResults(string webSite, DateTime startDate, DateTime endDate, int numResults = 100)
        {
            ICollection<ResultResponseModel> result;
            Uri uri;
            uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(9588)));
            try
            {
                GetResultModel getResultModel = new GetResultModel
                {
                    numResults = numResults,
                    StartDate = startDate,
                    EndDate = endDate,
                    WebSite = webSite
                };
                HttpResponseMessage httpResponseMessage = await this.httpClient.PostAsJsonAsync(uri, getResultModel);
                result = await httpResponseMessage.Content.ReadAsAsync<List<ResultResponseModel>>();
                return result;
            }
            catch (Exception)
            {
                result = null;
                return result;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<EngineHttpClientResponse> TotalCleaned(string webSite)
        {
            Uri uri;
            // The URI is built before the try block, so an exception from Path.Combine or from the
            // Uri constructor, for example one caused by characters in webSite, reaches the
            // caller.
            uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), HttpClientRequestUri.url_api_detailedcleanings_v1 + webSite));
            try
            {
                HttpResponseMessage response = await this.httpClient.GetAsync(uri);
                // A non-success status returns null rather than an error response, while an
                // exception is reported with ConnectionFail.
                if (response.IsSuccessStatusCode)
                {
                    ClientCleaningResponseModel clientCleaningResponseModel = await response.Content.ReadAsAsync<ClientCleaningResponseModel>();
                    return new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
                    {
                        ClientCleaning = clientCleaningResponseModel
                    });
                }
            }
            catch (Exception ex)
            {
                return new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
                {
                    Errors = new List<MetashieldEngineError>
                    {
                        new MetashieldEngineError
                        {
                            ErrorCode = MetashieldEngineErrors.ConnectionFail,
                            ErrorMessage = ex.Message
                        }
                    }
                });
            }
            return null;
        }

        /// <summary>
        /// Sends the same request to the same URI as TotalCleaned and handles the reply the same
        /// way, so both methods give the same data for the same webSite.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<EngineHttpClientResponse> GetNumberOfCleaningBySitesAndExtensions(string webSite)
        {
            Uri uri;
            uri = new Uri(new Uri(this.BaseAddress), Path.Combine(q3uifC6dT931xg0UY6.KYJngMCOCJNSf8T7gH.Ushn1vyok(864), HttpClientRequestUri.url_api_detailedcleanings_v1 + webSite));
            try
            {
                HttpResponseMessage response = await this.httpClient.GetAsync(uri);
                if (response.IsSuccessStatusCode)
                {
                    ClientCleaningResponseModel clientCleaningResponseModel = await response.Content.ReadAsAsync<ClientCleaningResponseModel>();
                    return new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
                    {
                        ClientCleaning = clientCleaningResponseModel
                    });
                }
            }
            catch (Exception ex)
            {
                return new EngineHttpClientResponse(new ResponseAPISecurityRegisterInstance
                {
                    Errors = new List<MetashieldEngineError>
                    {
                        new MetashieldEngineError
                        {
                            ErrorCode = MetashieldEngineErrors.ConnectionFail,
                            ErrorMessage = ex.Message
                        }
                    }
                });
            }
            return null;
        }
    }
}
