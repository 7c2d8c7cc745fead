using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using EngineCommunication;
using EngineCommunication.Configuration;
using EngineCommunication.ResponseMessages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Win32;
using RequestResponseModels.EngineModels.Analyzer;
using RequestResponseModels.RequestResponseModels;
using Xunit;

namespace Tests.Client
{
    /// <summary>
    /// The client calls the context menu and the profile editor make whose routes are plain text,
    /// against a listener standing for the engine; the client is built as they build it.
    /// </summary>
    public class ClientJobsTests
    {
        /// <summary>
        /// Pairs a status code with a body; the body defaults to empty.
        /// </summary>
        private static Tuple<int, string> Reply(int status, string body = "") => Tuple.Create(status, body);

        /// <summary>
        /// Without headers, a fixed instance id goes out. Each client points at its own stub.
        /// </summary>
        private static MetashieldHttpClient NewClient(EngineStub engine, ClientHeaders headers = null)
        {
            return new MetashieldHttpClient(engine.BaseAddress, headers ?? new ClientHeaders { InstanceId = "4b1f0c9e-0000-4000-8000-000000000001" }, null, false);
        }

        [Fact]
        public void AddLicense_SendsNumberWithoutDashes_AndMapsAcceptedAndRefused()
        {
            // The stub answers requests in order from this queue, and one request too many
            // dequeues from an empty queue and throws.
            var statuses = new Queue<int>(new[] { 200, 401 });
            using (var engine = new EngineStub(r => Reply(statuses.Dequeue())))
            using (var client = NewClient(engine))
            {
                EngineHttpClientResponse added = client.AddLicense("AB12-CD34-EF56").Result;
                EngineHttpClientResponse refused = client.AddLicense("AB12-CD34-EF56").Result;

                Assert.Equal("POST", engine.Requests[0].Method);
                Assert.Equal(HttpClientConstants.RouteAddLicense, engine.Requests[0].Path);
                // The dashes are stripped before sending: "AB12-CD34-EF56" goes out as the 12
                // characters "AB12CD34EF56".
                Assert.Equal("AB12CD34EF56", engine.Requests[0].Body);
                Assert.Equal(HttpStatusCode.OK, added.StatusCode);
                Assert.Equal(EngineReturnValuesType.OK, added.ResponseType);
                Assert.Equal(LanguageEC.License_registerd_ok, added.ResponseMessage);
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
                Assert.Equal(EngineReturnValuesType.Error, refused.ResponseType);
                Assert.Equal(LanguageEC.License_invalid, refused.ResponseMessage);
            }
        }

        [Fact]
        public void RegisterInstance_SendsModelAndLicenceHeader_AndReturnsEachStatus()
        {
            // Every registration status is returned as is, including 200 besides 201.
            var statuses = new Queue<int>(new[] { 201, 200, 409 });
            using (var engine = new EngineStub(r => Reply(statuses.Dequeue())))
            using (var client = NewClient(engine))
            {
                var model = new RegisterInstanceModel { IdRegisterLicense = "lic-7", InstanceId = "inst-1", ComputerName = "host" };
                var created = client.RegisterInstance(model).Result;
                var ok = client.RegisterInstance(model).Result;
                var conflict = client.RegisterInstance(model).Result;

                EngineStub.Request first = engine.Requests[0];
                Assert.Equal(HttpClientConstants.RouteRegisterInstance, first.Path);
                // The license id travels in a header as well as inside the JSON body.
                Assert.Equal("lic-7", first.Headers["MetashieldIdRegisterLicense"]);
                var sent = JsonConvert.DeserializeObject<RegisterInstanceModel>(first.Body);
                Assert.Equal("inst-1", sent.InstanceId);
                Assert.Equal("host", sent.ComputerName);
                Assert.Equal(HttpStatusCode.Created, created.StatusCode);
                Assert.Equal(LanguageEC.Instance_registerd_ok, created.ResponseMessage);
                Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
                Assert.Equal(HttpStatusCode.Conflict, conflict.StatusCode);
                Assert.Equal(LanguageEC.Instance_already_registered, conflict.ResponseMessage);
                // LastStatusCode holds the status of the latest call, here the 409 of the third.
                Assert.Equal(HttpStatusCode.Conflict, client.LastStatusCode);
            }
        }

        [Fact]
        public void UnregisterInstance_GivesSuccessAndFailureWithStatus()
        {
            var statuses = new Queue<int>(new[] { 204, 500 });
            using (var engine = new EngineStub(r => Reply(statuses.Dequeue())))
            using (var client = NewClient(engine))
            {
                // An empty id still sends the request, to the route with its trailing slash and
                // nothing after it.
                var done = client.UnregisterInstance(string.Empty).Result;
                var failed = client.UnregisterInstance(string.Empty).Result;

                Assert.Equal("DELETE", engine.Requests[0].Method);
                Assert.Equal("/Unregister/", engine.Requests[0].Path);
                Assert.Equal(EngineReturnValuesType.OK, done.ResponseType);
                Assert.Equal(HttpStatusCode.NoContent, done.StatusCode);
                Assert.Equal(EngineReturnValuesType.Error, failed.ResponseType);
                Assert.Equal(HttpStatusCode.InternalServerError, failed.StatusCode);
            }
        }

        [Fact]
        public void GetEngineDiagnostics_ReadsTheDiagnosticsModel()
        {
            // Built as JSON so that the licenses array and the settings object deserialize into
            // the model's list and dictionary.
            string body = new JObject
            {
                ["EngineHardwareID"] = "HW-42",
                ["ConnectionString"] = "Server=db;Database=engine",
                ["IdRegisterInstance"] = "reg-9",
                ["Licenses"] = new JArray("L1", "L2"),
                ["EngineSettings"] = new JObject { ["Port"] = "8006", ["Ssl"] = "false" }
            }.ToString();
            using (var engine = new EngineStub(r => Reply(200, body)))
            using (var client = NewClient(engine))
            {
                var diagnostics = client.GetEngineDiagnostics().Result;

                Assert.Equal("/GetEngineDiagnostics", engine.Requests[0].Path);
                Assert.Equal("HW-42", diagnostics.EngineHardwareID);
                Assert.Equal("Server=db;Database=engine", diagnostics.ConnectionString);
                Assert.Equal("reg-9", diagnostics.IdRegisterInstance);
                Assert.Equal(new[] { "L1", "L2" }, diagnostics.Licenses.ToArray());
                Assert.Equal("8006", diagnostics.EngineSettings["Port"]);
            }
        }

        [Fact]
        public void Templates_SetReachesEngine_AndRemovalMapsStatus()
        {
            // The template set and the first removal get 200; the second removal gets 409.
            var statuses = new Queue<int>(new[] { 200, 200, 409 });
            using (var engine = new EngineStub(r => Reply(statuses.Dequeue())))
            using (var client = NewClient(engine))
            {
                var template = new TemplateResponseModel { Id = Guid.NewGuid(), Name = "Corporate", Active = true };
                var set = client.SetTemplateResponseModel(template).Result;
                var removed = client.RemoveTemplate(template.Id).Result;
                var refused = client.RemoveTemplate(template.Id).Result;

                Assert.Equal("POST", engine.Requests[0].Method);
                Assert.Equal("Corporate", JsonConvert.DeserializeObject<TemplateResponseModel>(engine.Requests[0].Body).Name);
                Assert.Equal(HttpStatusCode.OK, set.StatusCode);
                Assert.Equal("DELETE", engine.Requests[1].Method);
                // The template id is appended to the removal route as the last path segment.
                Assert.EndsWith("/" + template.Id, engine.Requests[1].Path);
                Assert.Equal(HttpStatusCode.OK, removed.StatusCode);
                Assert.Equal(HttpStatusCode.Conflict, refused.StatusCode);
                Assert.Equal(EngineReturnValuesType.Error, refused.ResponseType);
            }
        }

        [Fact]
        public void ClientHeaders_GoOutWithARequest()
        {
            var headers = new ClientHeaders
            {
                InstanceId = "4b1f0c9e-0000-4000-8000-000000000002",
                UserAgent = "Profile/3.1",
                ClientOs = "Windows",
                ClientOsDetails = "10.0.19045",
                ClientProductId = "product-5",
                ClientLanguage = "es-ES",
                ClientVersion = "3.1.0",
                ClientSession = "session-1"
            };
            using (var engine = new EngineStub(r => Reply(204)))
            using (var client = NewClient(engine, headers))
            {
                client.UnregisterInstance("x").Wait();
                client.UnregisterInstance("x").Wait();

                // The second request is checked, so headers must still go out on later calls, not
                // only on the first.
                var sent = engine.Requests[1].Headers;
                Assert.Equal(headers.InstanceId, sent["MetashieldInstanceID"]);
                Assert.Equal("Profile/3.1", sent["User-Agent"]);
                Assert.Equal("Windows", sent["Metashield-Client-Os"]);
                Assert.Equal("10.0.19045", sent["Metashield-Client-Os-Details"]);
                Assert.Equal("product-5", sent["Metashield-Client-Product-Id"]);
                Assert.Equal("es-ES", sent["Metashield-Client-Language"]);
                Assert.Equal("3.1.0", sent["Metashield-Client-Version"]);
                Assert.Equal("session-1", sent["Metashield-Client-Session"]);
                // The MD5 header is computed by the headers object; the channel header is
                // "Stable", though no field above sets it.
                Assert.Equal(headers.CalculateClientMd5(), sent["Metashield-Client-Md5"]);
                Assert.Equal("Stable", sent["Metashield-Client-Channel"]);
            }
        }

        [Fact]
        public void CallsWithHiddenRoutes_EndInTheirFailurePath_WithoutARequest()
        {
            // The stub would answer anything with 200, so every outcome below comes from the
            // client, not the engine.
            using (var engine = new EngineStub(r => Reply(200, "[]")))
            using (var client = NewClient(engine))
            {
                // These four calls end in false or null instead of throwing.
                Assert.False(client.IsEngineConnectionAvailable());
                Assert.False(client.isRegistered().Result);
                Assert.Null(client.GetTemplates().Result);
                Assert.Null(client.CleanFile(new CleanFileResponseModel { FileName = "a.docx" }).Result);
                // These build their route outside any try block, or their catch block writes a hidden
                // text too, so the failure reaches the caller.
                var failures = new Func<object>[]
                {
                    () => client.SetProfileResponseModel(new ProfileResponseModel()).Result,
                    () => client.GetProfileResponseModel().Result,
                    () => client.CleaningExtensionsNames().Result
                };
                foreach (var call in failures)
                    Assert.IsType<NotSupportedException>(Assert.Throws<AggregateException>(call).GetBaseException());
                // None of these calls may reach the engine.
                Assert.Empty(engine.Requests);
            }
        }

        [Fact]
        public void RepeatedCalls_SendOnlyTheMediaTypeTheCallAsksFor()
        {
            using (var engine = new EngineStub(r => Reply(200, "{}")))
            using (var client = NewClient(engine))
            {
                // Repeating the same call checks that Accept values do not pile up across
                // requests.
                client.AnalyzeFileAsync(new AnalyzeFileResponseModel { FileName = "a.docx" }).Wait();
                client.AnalyzeFileAsync(new AnalyzeFileResponseModel { FileName = "a.docx" }).Wait();
                client.SignatureTextByFilename("a.docx").Wait();

                // Exact matches: the second analysis asks only for JSON, and the signature call
                // that follows it asks only for plain text.
                Assert.Equal("application/json", engine.Requests[1].Headers["Accept"]);
                Assert.Equal("text/plain", engine.Requests[2].Headers["Accept"]);
            }
        }

        [Fact]
        public void AnalyzeFileAsync_EngineErrorPage_GivesFileError()
        {
            // A 401 with an HTML body must become a file result, not a parse failure.
            using (var engine = new EngineStub(r => Reply(401, "<html><body>Unauthorized</body></html>")))
            using (var client = NewClient(engine))
            {
                var analyzed = client.AnalyzeFileAsync(new AnalyzeFileResponseModel { FileName = "a.docx" }).Result;

                Assert.Equal(ResultType.FileError, analyzed.ResultType);
                Assert.Equal(LanguageEC.Error_unauthorized, analyzed.Messages);
                Assert.Equal(LanguageEC.Error_processing_file, analyzed.MessageToClient);
            }
        }

        [Fact]
        public void GetNotificationAsync_ReadsTheTask_AndGivesNullOnAnErrorStatus()
        {
            // The 500 reply carries a JSON body, yet the call still gives null; only the status
            // decides.
            var replies = new Queue<Tuple<int, string>>(new[] { Reply(200, "{\"NotificationId\":\"n-1\"}"), Reply(500, "{\"Message\":\"An error has occurred.\"}") });
            using (var engine = new EngineStub(r => replies.Dequeue()))
            using (var client = NewClient(engine))
            {
                Assert.Equal("n-1", client.GetNotificationAsync().Result.NotificationId);
                Assert.Null(client.GetNotificationAsync().Result);
                Assert.Equal(HttpClientConstants.RouteGetNotification, engine.Requests[1].Path);
            }
        }

        [Fact]
        public void AnalyzeMessage_FailedNotificationFetch_FaultsItsTask()
        {
            // Any body the stub sends is unreadable as a notification.
            using (var engine = new EngineStub(r => Reply(200, "not json")))
            using (var client = NewClient(engine))
            {
                var response = new HttpResponseMessage(HttpStatusCode.OK);
                // The tasks header set to "true" is what makes AnalyzeMessage fetch a
                // notification.
                response.Headers.Add(HttpClientConstants.TasksHeaderName, "true");

                Task analysis = client.AnalyzeMessage(response);

                // The unreadable notification faults the returned task rather than being
                // swallowed.
                Assert.Throws<AggregateException>(() => analysis.Wait());
                Assert.Equal(HttpClientConstants.RouteGetNotification, engine.Requests[0].Path);
            }
        }

        [Fact]
        public void RegistryConfiguration_WithProxy_GoesThroughTheProxyPortAndScheme()
        {
            Guid id = Guid.NewGuid();
            // This object is not kept; the clients below find these settings through the id alone.
            new InstanceConfiguration(id, RegistryView.Default, RegistryHive.CurrentUser, true)
            {
                HostEngine = "engine.local",
                PortEngine = "8006",
                ForceSSL = true,
                UseProxy = true,
                ProxyHost = "proxy.local",
                ProxyPort = "3128",
                ProxySSL = false
            };
            var headers = new ClientHeaders { InstanceId = id.ToString() };
            // The constructor with a registry view and the one without it must read the same
            // settings.
            var fromInstance = new MetashieldHttpClient(id, RegistryView.Default, headers);
            var fromRegistry = new MetashieldHttpClient(id, headers);

            foreach (var client in new[] { fromInstance, fromRegistry })
            {
                // ForceSSL gives the https scheme, and the engine port is kept in the address.
                Assert.Equal("https://engine.local:8006", client.BaseAddress);
                // ProxySSL false gives an http proxy address at the proxy port; Uri adds the
                // trailing slash.
                Assert.Equal(new Uri("http://proxy.local:3128/"), ((WebProxy)client.ClientHandler.Proxy).Address);
                // Disposed here because neither client is in a using block.
                client.Dispose();
            }
        }
    }
}
