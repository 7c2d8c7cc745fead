namespace EngineCommunication.Configuration
{
    using System.ComponentModel;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using Microsoft.Win32;
    using RequestResponseModels.ConsoleModels;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// FileserverConfiguration Class Implements The Configuration for Metashield Protect
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Configuration", Namespace = "", IsNullable = false)]
    public class FileserverConfiguration
    {
        #region Properties

        /// <summary>
        /// List of Directories for scan in real-time
        /// </summary>
        [XmlArrayItem("Directory")]
        [XmlArray("Directories")]
        public BindingList<DirectoryData> DirectoryList { get; set; }

        /// <summary>
        /// Engine port for comunications
        /// </summary>
        public ushort EnginePort { get; set; }

        /// <summary>
        /// Register Id for the license
        /// </summary>
        public string IdRegisterLicense { get; set; }

        /// <summary>
        /// Hardware Id where the instance is working
        /// </summary>
        public string HardwareID { get; set; }

        /// <summary>
        /// Backup path where save and restore original file if block file and restore
        /// </summary>
        public string BackUpPath { get; set; }

        /// <summary>
        /// Seconds interval for the xml writer
        /// </summary>
        public ushort XmlWriterSecondsInterval { get; set; }

        /// <summary>
        /// Profile Changed Flag
        /// </summary>
        public bool ProfileChanged { get; set; }

        /// <summary>
        /// Last Profile Modification Date Time
        /// </summary>
        public DateTime LastProfileModification { get; set; }

        /// <summary>
        /// Write Trace Log Flag
        /// </summary>
        public bool WriteLog { get; set; }

        /// <summary>
        /// Engine use SLL or not
        /// </summary>
        public bool ForceSSL { get; set; }

        /// <summary>
        /// Engine Host
        /// </summary>
        public string HostEngine { get; set; }

        /// <summary>
        /// Proxy Host
        /// </summary>
        public string ProxyHost { get; set; }

        /// <summary>
        /// Proxy Port
        /// </summary>
        public ushort ProxyPort { get; set; }

        /// <summary>
        /// Proxy Password
        /// </summary>
        public string ProxyPassword { get; set; }

        /// <summary>
        /// Proxy User
        /// </summary>
        public string ProxyUsername { get; set; }

        /// <summary>
        /// Use Proxy
        /// </summary>
        public bool UseProxy { get; set; }

        /// <summary>
        /// Proxy use SSL or not
        /// </summary>
        public bool ProxySSL { get; set; }

        /// <summary>
        /// Engine validates the SSL certificates
        /// </summary>
        public bool ValidateCertificate { get; set; }

        #endregion Properties

        /// <summary>
        /// Gets the software root path in the operating system
        /// </summary>
        /// <param name="registryPath">The registry key path.</param>
        /// <returns >The Path</returns>
        private static string GetPathSoftware(string registryPath)
        {
            try
            {
                // Any failure, including a missing key that makes OpenSubKey return null, falls to
                // the catch and yields an empty root path.
                RegistryKey rk = Registry.LocalMachine;
                rk = rk.OpenSubKey(registryPath);
                var pathobj = rk.GetValue(MetashieldConfigurationTask.MsProtectRegistryRootPath);
                return pathobj != null ? pathobj.ToString() : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Singleton for get the active protect configuration
        /// </summary>
        private static FileserverConfiguration _configuration = null;
        private static string _registryPath = MetashieldConfigurationTask.MsProtectRegistryPath;

        /// <summary>
        /// Resolved once when the type is first used; if the registry lookup fails, the root is
        /// empty and the file name is taken relative to the working directory.
        /// </summary>
        public static readonly string ConfigFilePath = Path.Combine(GetPathSoftware(_registryPath), "Configuration.xml");

        public static object locker = new Object();

        /// <summary>
        /// Gets the settings.
        /// </summary>
        /// <returns>The Fileserver Configuration </returns>
        public static FileserverConfiguration GetConfig()
        {
            // Loads the file once per process and caches it; InvalidateCachedData forces the next
            // call to read the file again. A missing or unreadable file leaves the cache null and
            // falls through to defaults below.
            if (_configuration == null)
                ReadFromXml(ConfigFilePath);

            if (_configuration == null)
                _configuration = new FileserverConfiguration();

            if (_configuration.DirectoryList == null)
                _configuration.DirectoryList = new BindingList<DirectoryData>();

            // A zero or missing interval becomes 5 seconds, and a zero port becomes 11011; ushort
            // has no negatives, so the test only catches zero.
            if (_configuration.XmlWriterSecondsInterval < 1)
                _configuration.XmlWriterSecondsInterval = 5;

            if (_configuration.EnginePort < 1)
                _configuration.EnginePort = 11011;

            // Normalises null to empty so callers never need a null check; HardwareID keeps an
            // existing empty value as it is.
            if (string.IsNullOrEmpty(_configuration.IdRegisterLicense))
                _configuration.IdRegisterLicense = string.Empty;

            if (_configuration.HardwareID == null)
                _configuration.HardwareID = string.Empty;

            if (string.IsNullOrEmpty(_configuration.HostEngine))
                _configuration.HostEngine = MetashieldConfigurationTask.MsProtectHost;

            return _configuration;
        }

        /// <summary>
        /// Invalidates the cached data.
        /// </summary>
        public static void InvalidateCachedData()
        {
            // Next GetConfig reloads from disk; unsaved changes on the old instance are no longer
            // returned.
            _configuration = null;
        }

        /// <summary>
        /// Read the settings in xml from the configuration file path
        /// </summary>
        /// <param name="p">The configuration file path.</param>
        private static void ReadFromXml(object p)
        {
            try
            {
                if (p != null && File.Exists((string)p))
                {
                    // Shares the lock with WriteToXml so a read does not see a half-written file.
                    lock (locker)
                    {
                        using (FileStream reader = new FileStream((string)p, FileMode.Open))
                        using (XmlReader xmlReader = XmlReader.Create(reader, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                        {
                            _configuration = new XmlSerializer(typeof(FileserverConfiguration)).Deserialize(xmlReader) as FileserverConfiguration;
                        }
                        // The file holds the password encrypted; it is decrypted straight after
                        // deserialising so the cached instance always carries plain text. A
                        // failure here is caught below and leaves the freshly read object cached
                        // with its stored password.
                        _configuration.ProxyPassword = ECUtilities.DecryptStringFromBytes_Aes(
                            _configuration.ProxyPassword,
                            MetashieldConfigurationTask.MsProtectSecretKey1,
                            MetashieldConfigurationTask.MsProtectSecretKey2);
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Metashield Protect : {0}", ex.Message));
            }
        }

        /// <summary>
        /// Refresh the configuration from Instance Configuration Task Model
        /// </summary>
        /// <param name="configuration">The instance configuration.</param>
        /// <param name="isFromTask">True when the proxy settings must be kept.</param>
        public void LoadFromInstanceConfiguration(InstanceConfigurationTaskModel configuration, bool isFromTask = false)
        {
            // Any exception stops the copy partway and is swallowed, so fields set before it keep
            // their new values.
            try
            {
                this.ForceSSL = configuration.ForceSSL;

                this.HostEngine = configuration.HostEngine;
                this.IdRegisterLicense = configuration.IdRegisterLicense;

                // A port that does not parse or is out of range gives TryParse a result of 0, so
                // EnginePort becomes 0; GetConfig turns it back into 11011 only when the cache is
                // rebuilt.
                if (string.IsNullOrEmpty(configuration.PortEngine) == false)
                {
                    ushort port;
                    ushort.TryParse(configuration.PortEngine, out port);
                    EnginePort = port;
                }

                // The model holds the opposite flag, so certificate validation is on unless errors
                // are to be ignored.
                ValidateCertificate = !configuration.IgnoreSSLErrors;

                // When called from a task, the proxy fields are left as they are, so a task cannot
                // overwrite locally set proxy settings.
                if (isFromTask == false)
                {
                    this.ProxyHost = configuration.ProxyHost;
                    this.ProxyPassword = configuration.ProxyPassword;
                    if (string.IsNullOrEmpty(configuration.ProxyPort) == false)
                    {
                        ushort port;
                        ushort.TryParse(configuration.ProxyPort, out port);
                        ProxyPort = port;
                    }
                    this.ProxySSL = configuration.ProxySSL;
                    this.ProxyUsername = configuration.ProxyUsername;

                    UseProxy = configuration.UseProxy;
                }
            }
            catch(Exception)
            {
            }
        }


        /// <summary>
        /// Convert the configuration to Instance Configuration Task Model
        /// </summary>
        /// <param name="configuration">The configuration to convert.</param>
        /// <returns>The Instance Configuration Task Model, or null on error</returns>
        public InstanceConfigurationTaskModel ToConfigurationTaskModel(FileserverConfiguration configuration)
        {
            try
            {
                InstanceConfigurationTaskModel configurationTaskModel = new InstanceConfigurationTaskModel();
                configurationTaskModel.ForceSSL = configuration.ForceSSL;
                configurationTaskModel.IgnoreSSLErrors = !configuration.ValidateCertificate;

                configurationTaskModel.ProxyUsername = configuration.ProxyUsername;
                configurationTaskModel.ProxyHost = configuration.ProxyHost;
                configurationTaskModel.ProxySSL = configuration.ProxySSL;
                configurationTaskModel.HostEngine = configuration.HostEngine;

                // For example, an EnginePort of 11011 becomes the string "11011"; a ProxyPort of 0
                // becomes "0".
                configurationTaskModel.PortEngine = configuration.EnginePort.ToString();

                configurationTaskModel.IdRegisterLicense = configuration.IdRegisterLicense;
                // The password goes out in plain text here; only the XML file holds it encrypted.
                configurationTaskModel.ProxyPassword = configuration.ProxyPassword;
                configurationTaskModel.ProxyPort = configuration.ProxyPort.ToString();
                configurationTaskModel.UseProxy = configuration.UseProxy;

                return configurationTaskModel;
            }
            catch (Exception)
            {
                // Null signals failure to the caller; it happens only if the configuration
                // argument is null.
                return null;
            }
        }

        /// <summary>
        /// Write the configuration to xml at the configuration file path
        /// </summary>
        /// <param name="p">The configuration file path.</param>
        private static void WriteToXml(object p)
        {
            try
            {
                // Read from Xml To Conserve Data Not Can Modify By Window Interface
                FileserverConfiguration configuration = GetConfig();
                // Encrypting, writing and restoring happen under one lock so a concurrent read
                // never sees the cached password in its encrypted form.
                lock (locker)
                {
                    string plainPassword = configuration.ProxyPassword;

                    if (!string.IsNullOrEmpty(configuration.ProxyPassword))
                        configuration.ProxyPassword = ECUtilities.EncryptStringToBytes_Aes(
                            configuration.ProxyPassword,
                            MetashieldConfigurationTask.MsProtectSecretKey1,
                            MetashieldConfigurationTask.MsProtectSecretKey2);

                    try
                    {
                        // FileMode.Create truncates an existing file, so a serialisation error can
                        // leave it incomplete.
                        using (var sw = new FileStream((string)p, FileMode.Create))
                        {
                            new XmlSerializer(typeof(FileserverConfiguration)).Serialize(sw, configuration);
                        }
                    }
                    finally
                    {
                        // Put the plain password back even if the write fails, because the cached
                        // singleton is the same object that was encrypted above; otherwise later
                        // callers would see and re-encrypt the cipher text.
                        configuration.ProxyPassword = plainPassword;
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Metashield Protect : {0}", ex.Message));
            }
        }

        /// <summary>
        /// Writes the settings to a xml file on system.
        /// </summary>
        public static void Save()
        {
            WriteToXml(ConfigFilePath);
        }
    }
}
