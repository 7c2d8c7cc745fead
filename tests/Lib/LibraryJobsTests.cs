using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using EngineCommunication;
using EngineCommunication.Configuration;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;
using Microsoft.Win32;
using Newtonsoft.Json;
using RequestResponseModels.ConsoleModels;
using RequestResponseModels.RequestResponseModels;
using Xunit;

namespace Tests.Lib
{
    /// <summary>
    /// The configuration and message jobs of the EngineCommunication library, run for real against Mono's registry
    /// and temporary files.
    /// </summary>
    public class LibraryJobsTests
    {
        /// <summary>
        /// A fresh folder per run, so files left by earlier runs are never read back as this run's
        /// results.
        /// </summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "libtests-" + Guid.NewGuid().ToString("N"));

        static LibraryJobsTests()
        {
            // Where the installer points the file server edition: set before its type is first used.
            Directory.CreateDirectory(Root);
            // CreateSubKey opens the key if it already exists, so each run just overwrites the
            // root value.
            Registry.LocalMachine.CreateSubKey(MetashieldConfigurationTask.MsProtectRegistryPath)
                .SetValue(MetashieldConfigurationTask.MsProtectRegistryRootPath, Root);
        }

        private static InstanceConfigurationTaskModel SampleModel() => new InstanceConfigurationTaskModel
        {
            HostEngine = "engine.local", PortEngine = "12001", IdRegisterLicense = "LIC-1", ForceSSL = true,
            UseProxy = true, ProxyHost = "proxy.local", ProxyPort = "3128", ProxySSL = true, ProxyUsername = "bob"
        };

        /// <summary>
        /// Compared as object arrays so a failure shows all nine fields at once. IPHostEngine and
        /// IgnoreSSLErrors are not listed; another test checks them.
        /// </summary>
        private static void AssertSameModel(InstanceConfigurationTaskModel expected, InstanceConfigurationTaskModel actual)
        {
            Assert.Equal(
                new object[] { expected.HostEngine, expected.PortEngine, expected.IdRegisterLicense, expected.ForceSSL, expected.UseProxy, expected.ProxyHost, expected.ProxyPort, expected.ProxySSL, expected.ProxyUsername },
                new object[] { actual.HostEngine, actual.PortEngine, actual.IdRegisterLicense, actual.ForceSSL, actual.UseProxy, actual.ProxyHost, actual.ProxyPort, actual.ProxySSL, actual.ProxyUsername });
        }

        [Fact]
        public void InstanceConfiguration_KeepsValuesInRegistry_AndReadsConfigIni()
        {
            // The same id maps to the same registry key, so the second instance only sees these
            // values if each setter writes through at once.
            var id = Guid.NewGuid();
            var first = new InstanceConfiguration(id, RegistryView.Default);
            first.HostEngine = "engine.local";
            first.PortEngine = "12001";
            first.UseProxy = true;
            first.ProxyUsername = "bob";
            var second = new InstanceConfiguration(id, RegistryView.Default);
            Assert.Equal(new object[] { "engine.local", "12001", true, "bob" }, new object[] { second.HostEngine, second.PortEngine, second.UseProxy, second.ProxyUsername });
            // A fresh id with nothing written falls back to "localhost".
            Assert.Equal("localhost", new InstanceConfiguration(Guid.NewGuid(), RegistryView.Default).HostEngine);

            // An instance whose install folder holds config.ini takes its values and removes the file.
            var iniId = Guid.NewGuid();
            string folder = Directory.CreateDirectory(Path.Combine(Root, iniId.ToString("N"))).FullName;
            // One "Name:Value" pair per line.
            File.WriteAllLines(Path.Combine(folder, "config.ini"), new[] { "HostEngine:ini.host", "PortEngine:13000", "ForceSSL:True" });
            // The key name uses the id in upper-case "D" form (hyphenated), while the folder uses
            // "N" form. The instance finds the folder through InstallPath.
            Registry.LocalMachine.CreateSubKey(string.Format(ECConstants.InstanceKeyPathFormat, ECConstants.InstanceKeyPathPrefix, iniId.ToString("D").ToUpperInvariant()))
                .SetValue("InstallPath", folder);
            // The first construction imports and deletes config.ini. The second can then only get
            // these values from where the first stored them.
            new InstanceConfiguration(iniId, RegistryView.Default);
            var fromIni = new InstanceConfiguration(iniId, RegistryView.Default);
            Assert.Equal(new object[] { "ini.host", "13000", true }, new object[] { fromIni.HostEngine, fromIni.PortEngine, fromIni.ForceSSL });
            Assert.False(File.Exists(Path.Combine(folder, "config.ini")));
        }

        [Fact]
        public void InstanceConfiguration_ReadsBackWhatItWrites()
        {
            // The LocalMachine hive is passed explicitly here; the second instance leaves the hive
            // at its default.
            var inLocalMachine = new InstanceConfiguration(Guid.NewGuid(), RegistryView.Default, RegistryHive.LocalMachine);
            inLocalMachine.TimeStamp = "12345";
            Assert.Equal("12345", inLocalMachine.TimeStamp);

            string folder = Path.Combine(Root, "install-" + Guid.NewGuid().ToString("N"));
            var inCurrentUser = new InstanceConfiguration(Guid.NewGuid(), RegistryView.Default);
            inCurrentUser.InstallPath = folder;
            Assert.Equal(folder, inCurrentUser.InstallPath);
        }

        [Fact]
        public void FileserverConfiguration_SaveAndGetConfig_KeepTheXmlFile()
        {
            var config = FileserverConfiguration.GetConfig();
            config.DirectoryList = new BindingList<DirectoryData> { new DirectoryData { Path = "/data/in", IncludeSubdirectories = true, Backup = true } };
            config.BackUpPath = "/data/backup";
            config.HostEngine = "fs.engine";
            config.EnginePort = 12002;
            config.UseProxy = true;
            config.ProxyHost = "proxy.fs";
            config.ProxyPort = 8080;
            config.ProxyPassword = "secret-pass";
            FileserverConfiguration.Save();
            // The proxy password must never appear in the file as given.
            Assert.DoesNotContain("secret-pass", File.ReadAllText(FileserverConfiguration.ConfigFilePath));

            // GetConfig caches its result. Invalidating forces a reread from the file, which
            // NotSame then proves.
            FileserverConfiguration.InvalidateCachedData();
            var read = FileserverConfiguration.GetConfig();
            Assert.NotSame(config, read);
            Assert.Equal("/data/in", read.DirectoryList.Single().Path);
            Assert.True(read.DirectoryList[0].IncludeSubdirectories && read.DirectoryList[0].Backup);
            // The ports are ushort. A boxed int would not equal them, hence the casts.
            Assert.Equal(new object[] { "/data/backup", "fs.engine", (ushort)12002, true, "proxy.fs", (ushort)8080 },
                new object[] { read.BackUpPath, read.HostEngine, read.EnginePort, read.UseProxy, read.ProxyHost, read.ProxyPort });
        }

        [Fact]
        public void ServerConfiguration_SaveAndLoad_KeepTheFile()
        {
            // A unique key per run. InstallationFolder holds the full path of the file Save
            // writes, not a folder.
            string registryPath = "SOFTWARE\\LibTests\\" + Guid.NewGuid().ToString("N");
            Registry.LocalMachine.CreateSubKey(registryPath).SetValue("InstallationFolder", Path.Combine(Root, "server.xml"));
            var config = new ServerConfiguration { CacheType = "Memory", MaxSizeCache = 900, CacheLiveTime = 30, MD5FileContent = true };
            config.Engine.Host = "iis.engine";
            config.Engine.Port = "12003";
            config.sites.Add(new SiteConfig { Name = "site1", Cache = true });
            config.Engine.ProxyPassword = "proxy-pass";
            config.Save(registryPath);
            // Saving twice must leave the in-memory proxy password exactly as set.
            config.Save(registryPath);
            Assert.Equal("proxy-pass", config.Engine.ProxyPassword);

            var read = ServerConfiguration.Load(registryPath);
            // MaxSizeCache is a long, so the expected value is 900L.
            Assert.Equal(new object[] { "Memory", 900L, 30, true, "iis.engine", "12003", "site1" },
                new object[] { read.CacheType, read.MaxSizeCache, read.CacheLiveTime, read.MD5FileContent, read.Engine.Host, read.Engine.Port, read.sites.Single().Name });
            // A registry path that does not exist makes Load throw ArgumentException.
            Assert.Throws<ArgumentException>(() => ServerConfiguration.Load("SOFTWARE\\LibTests\\missing"));
        }

        [Fact]
        public void OutlookSettingsModel_ReadsBackEachSettingFromRegistry()
        {
            // The installer creates the edition's key; the model only writes values into it.
            Registry.CurrentUser.CreateSubKey("Software\\GalbeZa\\iStartCAS");
            // Both values are written and read, so a setter that ignores its value or stores only
            // one state fails.
            foreach (bool value in new[] { true, false })
            {
                OutlookSettingsModel.ShowProgressWindow = value;
                OutlookSettingsModel.SelectedFilesManually = value;
                OutlookSettingsModel.AutoCloseWindowOnSuccess = value;
                OutlookSettingsModel.NeedConfirmSendMail = value;
                OutlookSettingsModel.WriteLogFile = value;
                OutlookSettingsModel.ValidateCertificate = value;
                Assert.All(new[] { OutlookSettingsModel.ShowProgressWindow, OutlookSettingsModel.SelectedFilesManually, OutlookSettingsModel.AutoCloseWindowOnSuccess,
                    OutlookSettingsModel.NeedConfirmSendMail, OutlookSettingsModel.WriteLogFile, OutlookSettingsModel.ValidateCertificate }, v => Assert.Equal(value, v));
            }
            OutlookSettingsModel.AuthToken = "token-1";
            OutlookSettingsModel.HardwareID = "hw-1";
            // Joined into one string so a single assert reports both values.
            Assert.Equal("token-1|hw-1", OutlookSettingsModel.AuthToken + "|" + OutlookSettingsModel.HardwareID);
        }

        [Fact]
        public void TaskModelConversions_KeepEveryField()
        {
            var model = SampleModel();
            var fileserver = new FileserverConfiguration();
            fileserver.LoadFromInstanceConfiguration(model);
            AssertSameModel(model, new InstanceConfigurationTaskModel(fileserver));

            var server = new ServerConfiguration();
            server.LoadFromInstanceConfiguration(model);
            AssertSameModel(model, new InstanceConfigurationTaskModel(server));

            var instance = new InstanceConfiguration(Guid.NewGuid(), RegistryView.Default);
            instance.SaveConfiguration(model);
            AssertSameModel(model, new InstanceConfigurationTaskModel(instance));

            // Same precondition as the settings test: the key must exist before the model writes
            // into it.
            Registry.CurrentUser.CreateSubKey("Software\\GalbeZa\\iStartCAS");
            OutlookSettingsModel.LoadFromInstanceConfiguration(model);
            // LoadDefault must read back what the Outlook model was given.
            AssertSameModel(model, InstanceConfigurationTaskModel.LoadDefault());

            // A task only changes the engine connection; the proxy stays.
            var task = new InstanceConfigurationTaskModel { HostEngine = "task.host", PortEngine = "1", ProxyHost = "other.proxy" };
            fileserver.LoadFromInstanceConfiguration(task, true);
            Assert.Equal("task.host|proxy.local", fileserver.HostEngine + "|" + fileserver.ProxyHost);
        }

        [Fact]
        public void TaskModelConversions_KeepEngineIpAndIgnoredCertificateErrors()
        {
            // The two fields AssertSameModel leaves out, checked through each conversion in turn.
            var model = new InstanceConfigurationTaskModel { HostEngine = "engine.local", IPHostEngine = "10.0.0.7", PortEngine = "12001", IgnoreSSLErrors = true };
            var fileserver = new FileserverConfiguration();
            fileserver.LoadFromInstanceConfiguration(model);
            Assert.True(new InstanceConfigurationTaskModel(fileserver).IgnoreSSLErrors);

            var server = new ServerConfiguration();
            server.LoadFromInstanceConfiguration(model);
            var fromServer = new InstanceConfigurationTaskModel(server);
            Assert.Equal("10.0.0.7|True", fromServer.IPHostEngine + "|" + fromServer.IgnoreSSLErrors);

            var instance = new InstanceConfiguration(Guid.NewGuid(), RegistryView.Default);
            instance.SaveConfiguration(model);
            var fromInstance = new InstanceConfigurationTaskModel(instance);
            Assert.Equal("10.0.0.7|True", fromInstance.IPHostEngine + "|" + fromInstance.IgnoreSSLErrors);

            Registry.CurrentUser.CreateSubKey("Software\\GalbeZa\\iStartCAS");
            OutlookSettingsModel.LoadFromInstanceConfiguration(model);
            Assert.True(InstanceConfigurationTaskModel.LoadDefault().IgnoreSSLErrors);
        }

        [Fact]
        public void UpdateModel_SaveAndGetConfig_KeepTheUpdateList()
        {
            string path = Path.Combine(Root, "updates.xml");
            // UpdateModel keeps a static cache. Clearing it first stops a model cached for another
            // path from being returned.
            UpdateModel.InvalidateCachedData();
            UpdateModel.GetConfig(path).Updates.Add(new UpdateData { InstanceId = "I1", Date = "2020-01-01", UpdateFilePath = "/u/1.zip" });
            UpdateModel.Save();
            UpdateModel.InvalidateCachedData();
            var read = UpdateModel.GetConfig(path).Updates.Single();
            Assert.Equal("I1|2020-01-01|/u/1.zip", read.InstanceId + "|" + read.Date + "|" + read.UpdateFilePath);

            // A file that cannot be read gives no list, and Save leaves the file as it is.
            File.WriteAllText(path, "<UpdatesAvailable><Updates>");
            UpdateModel.InvalidateCachedData();
            Assert.Null(UpdateModel.GetConfig(path));
            // With nothing loaded, Save must leave the unreadable file untouched.
            UpdateModel.Save();
            Assert.Equal("<UpdatesAvailable><Updates>", File.ReadAllText(path));
        }

        [Fact]
        public void ClientHeaders_GenerateHeaderToken_XorsTimeAndKeyWithIds()
        {
            var headers = new ClientHeaders { ComputerId = Guid.NewGuid().ToString(), InstanceId = Guid.NewGuid().ToString() };
            byte[] Utf16(string s) => Encoding.Unicode.GetBytes(s);
            // The key is the UTF-16 bytes of both ids without hyphens, XORed pairwise: 32 hex
            // chars × 2 = 64 bytes.
            byte[] ids = Utf16(headers.ComputerId.Replace("-", "")).Zip(Utf16(headers.InstanceId.Replace("-", "")), (a, b) => (byte)(a ^ b)).ToArray();
            // XOR is its own inverse, so XORing the decoded token with the key again gives the
            // plain bytes. Zip stops at the shorter sequence, here the 64-byte key.
            byte[] Plain(string token) => Convert.FromBase64String(token).Zip(ids, (a, b) => (byte)(a ^ b)).ToArray();

            byte[] plain = Plain(headers.GenerateHeaderToken());
            // The first 8 bytes hold a DateTime.ToBinary value.
            DateTime time = DateTime.FromBinary(BitConverter.ToInt64(plain, 0));
            Assert.InRange((DateTime.UtcNow - time).TotalMinutes, 0, 1);
            // Bytes 8 to 63 are 56 bytes, that is 28 UTF-16 chars of lower-case hex; 8 + 56 = 64
            // fills the key exactly.
            Assert.Matches("^[0-9a-f]{28}$", Encoding.Unicode.GetString(plain, 8, 56));

            byte[] file = Encoding.ASCII.GetBytes("file body");
            string md5 = string.Concat(System.Security.Cryptography.MD5.Create().ComputeHash(file).Select(b => b.ToString("x2")));
            // With a file, those 28 chars are the first 28 of the file's 32-char MD5 hex.
            Assert.Equal(md5.Substring(0, 28), Encoding.Unicode.GetString(Plain(headers.GenerateHeaderToken(file)), 8, 56));

            // Without both ids there is no key, and the token is the literal "invalid-input".
            Assert.Equal("invalid-input", new ClientHeaders { ComputerId = headers.ComputerId }.GenerateHeaderToken());
            Assert.Equal("invalid-input", new ClientHeaders { InstanceId = headers.InstanceId }.GenerateHeaderToken(file));
        }

        [Fact]
        public void MetashieldEngineResponse_MapsEveryTableAndReadsHeaders()
        {
            // Every concrete IResponseMessages in the assembly. The count is pinned, so adding or
            // removing a table fails here until the test is updated.
            var tables = typeof(IResponseMessages).Assembly.GetTypes().Where(t => typeof(IResponseMessages).IsAssignableFrom(t) && !t.IsInterface).ToList();
            Assert.Equal(15, tables.Count);
            foreach (var type in tables)
            {
                var table = (IResponseMessages)Activator.CreateInstance(type);
                foreach (var entry in table.InitializeMessages())
                {
                    // HttpResponseHeaders has no public constructor, so headers are taken from a
                    // response message.
                    var reply = new HttpResponseMessage(entry.Key);
                    reply.Headers.Add(EngineMessageProperties.EngineAuthTokenHeaderString, "tok");
                    reply.Headers.Add(EngineMessageProperties.EngineHaveTasksHeaderString, "true");
                    var result = new MetashieldEngineResponse(table).GetResponseMessage(entry.Key, "none", reply.Headers);
                    Assert.Equal(entry.Value.ResponseType, result.ResponseType);
                    Assert.False(string.IsNullOrEmpty(result.ResponseMessage), type.Name + " " + entry.Key);
                    Assert.Equal(entry.Value.ResponseMessage, result.ResponseMessage);
                    // The header value "true" must parse to HaveTasks, and the token comes back as
                    // a one-element sequence.
                    Assert.Equal(new object[] { entry.Key, "tok", true }, new object[] { result.StatusCode, result.AuthToken.Single(), result.HaveTasks });
                }
            }
            // A status missing from the table gives Error, the passed text as message, and that
            // status. Null headers are accepted.
            var unknown = new MetashieldEngineResponse(new ResponseAPISecurityAddLicense()).GetResponseMessage(HttpStatusCode.Gone, "none", null);
            Assert.Equal(new object[] { EngineReturnValuesType.Error, "none", HttpStatusCode.Gone }, new object[] { unknown.ResponseType, unknown.ResponseMessage, unknown.StatusCode });
            Assert.Equal("Console unavailable.", new ResponseAPISecurityRegisterInstance().InitializeMessages()[HttpStatusCode.ServiceUnavailable].ResponseMessage);
        }

        [Fact]
        public void CleanFileMediaType_SplitsDescriptionAndFile()
        {
            // The description is JSON encoded as UTF-16.
            byte[] description = Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(new CleanFileResponseModel { FileName = "a.docx", ResultType = ResultType.Warning, MessageToClient = "cleaned" }));
            byte[] file = { 1, 2, 3, 4, 5 };
            CleanFileResponseModel Read(byte[] body)
            {
                var content = new ByteArrayContent(body);
                // The two headers give byte lengths, and the body is the description followed by
                // the file bytes.
                content.Headers.Add("DescriptionSize", description.Length.ToString());
                content.Headers.Add("FileSize", file.Length.ToString());
                return (CleanFileResponseModel)new CleanFileMediaType().ReadFromStreamAsync(typeof(CleanFileResponseModel), new MemoryStream(body), content, null).Result;
            }

            var model = Read(description.Concat(file).ToArray());
            Assert.Equal(new object[] { "a.docx", ResultType.Warning, "cleaned" }, new object[] { model.FileName, model.ResultType, model.MessageToClient });
            Assert.Equal(file, model.FileData);

            // A body shorter than the two sizes add up to yields an Exception result instead of a
            // thrown error.
            var shortReply = Read(description.Concat(file.Take(2)).ToArray());
            Assert.Equal(ResultType.Exception, shortReply.ResultType);
            Assert.StartsWith("Problem with getting responce.Message: ", shortReply.Messages);

            // Without DescriptionSize the body cannot be split, and the result is Exception.
            var noDescription = new ByteArrayContent(file);
            noDescription.Headers.Add("FileSize", file.Length.ToString());
            var noDescriptionReply = (CleanFileResponseModel)new CleanFileMediaType().ReadFromStreamAsync(typeof(CleanFileResponseModel), new MemoryStream(file), noDescription, null).Result;
            Assert.Equal(ResultType.Exception, noDescriptionReply.ResultType);
        }

        [Fact]
        public void MetaConfig_LoadChangeSaveLoad_KeepsValues()
        {
            string path = Path.Combine(Root, "client.config");
            // MetaConfig is a single shared instance, so state set here is seen by any later use.
            var config = MetaConfig.Instance;
            config.Load(path);
            config.CommonProperties.EngineConnection.Port = 12004;
            config.CommonProperties.EngineConnection.IdRegisterLicense = "LIC-2";
            config.CommonProperties.Machine.HardwareId = HardwareId.Value();
            config.CommonProperties.Instance.isRegisterd = true;
            config.InstanceName = "Desk";
            config.License = "L-9";
            config.IIS.CacheLog = true;
            config.Save();

            // The in-memory values are overwritten so the asserts can only pass if Load restores
            // them from the file.
            config.InstanceName = "changed";
            config.CommonProperties = new CommonPropertiesConfiguration();
            config.Load(path);
            Assert.Equal(new object[] { (ushort)12004, "LIC-2", HardwareId.Value(), true, "Desk", "L-9", true },
                new object[] { config.CommonProperties.EngineConnection.Port, config.CommonProperties.EngineConnection.IdRegisterLicense,
                    config.CommonProperties.Machine.HardwareId, config.CommonProperties.Instance.isRegisterd, config.InstanceName, config.License, config.IIS.CacheLog });
            // The hardware id has a GUID's shape in upper case. It is also asserted to be the same
            // on two calls.
            Assert.Matches("^[0-9A-F-]{36}$", HardwareId.Value());
        }
    }
}
