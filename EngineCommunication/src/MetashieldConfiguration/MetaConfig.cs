using System;
using System.IO;
using System.Xml.Serialization;
using EngineCommunication.Configuration;

namespace MetashieldConfiguration
{
    /// <summary>
    /// The configuration a client edition works with. Its own values (engine connection, machine,
    /// instance, names) are kept in an XML file; the file server, Outlook and IIS parts are the
    /// library's own configuration classes, handed on as they are.
    /// </summary>
    [XmlRoot("MetaConfig")]
    public partial class MetaConfig
    {
        private bool fileServerUsed;
        private string serverRegistryPath;

        public static MetaConfig Instance { get; } = new MetaConfig();

        /// <summary>
        /// The file Load read and Save writes.
        /// </summary>
        [XmlIgnore]
        public string ConfigFilePath { get; private set; }

        public CommonPropertiesConfiguration CommonProperties { get; set; } = new CommonPropertiesConfiguration();
        public string InstanceName { get; set; }
        public string License { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// The IIS cache log flag; the other IIS values live in the server configuration.
        /// </summary>
        public bool IISCacheLog { get => IIS.CacheLog; set => IIS.CacheLog = value; }

        [XmlIgnore]
        public FileserverConfiguration FileServer
        {
            get
            {
                fileServerUsed = true;
                return FileserverConfiguration.GetConfig();
            }
        }

        [XmlIgnore]
        public OutlookSettings Outlook { get; } = new OutlookSettings();

        [XmlIgnore]
        public IISConfig IIS { get; private set; } = new IISConfig(new ServerConfiguration());

        /// <summary>
        /// Loads the configuration of an instance id, or of the configuration file at the given path.
        /// </summary>
        public void Load(string configuration)
        {
            string path = configuration;
            serverRegistryPath = null;
            Guid instanceId;
            if (Guid.TryParse(configuration, out instanceId))
            {
                string id = instanceId.ToString("D").ToUpperInvariant();
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Metashield", id + ".config");
                serverRegistryPath = string.Format("Server{0}", id);
            }
            ConfigFilePath = path;

            MetaConfig stored = null;
            if (File.Exists(path))
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
                    stored = new XmlSerializer(typeof(MetaConfig)).Deserialize(stream) as MetaConfig;
            }
            stored = stored ?? new MetaConfig();
            CommonProperties = stored.CommonProperties ?? new CommonPropertiesConfiguration();
            InstanceName = stored.InstanceName;
            License = stored.License;
            Message = stored.Message;

            ServerConfiguration server;
            try
            {
                server = serverRegistryPath == null ? new ServerConfiguration() : ServerConfiguration.Load(serverRegistryPath);
            }
            catch (Exception)
            {
                server = new ServerConfiguration();
            }
            IIS = new IISConfig(server) { CacheLog = stored.IISCacheLog };

            FileserverConfiguration.InvalidateCachedData();
            fileServerUsed = false;
        }

        public void Save()
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(ConfigFilePath));
            Directory.CreateDirectory(folder);
            using (var stream = new FileStream(ConfigFilePath, FileMode.Create))
                new XmlSerializer(typeof(MetaConfig)).Serialize(stream, this);

            if (fileServerUsed)
                FileserverConfiguration.Save();
            if (serverRegistryPath != null && !string.IsNullOrEmpty(ServerConfiguration.GetConfigurationFilePath(serverRegistryPath)))
                IIS.Server.Save(serverRegistryPath);
        }
    }

    /// <summary>
    /// The Outlook edition settings under the names the client editions use; values are read from
    /// and written to the registry through OutlookSettingsModel.
    /// </summary>
    public class OutlookSettings
    {
        public bool ShowProgressWindow { get => OutlookSettingsModel.ShowProgressWindow; set => OutlookSettingsModel.ShowProgressWindow = value; }
        public bool SelectFilesManually { get => OutlookSettingsModel.SelectedFilesManually; set => OutlookSettingsModel.SelectedFilesManually = value; }
        public bool AutoCloseOnSuccess { get => OutlookSettingsModel.AutoCloseWindowOnSuccess; set => OutlookSettingsModel.AutoCloseWindowOnSuccess = value; }
        public bool NeedConfirmSendMail { get => OutlookSettingsModel.NeedConfirmSendMail; set => OutlookSettingsModel.NeedConfirmSendMail = value; }
        public bool WriteLogFile { get => OutlookSettingsModel.WriteLogFile; set => OutlookSettingsModel.WriteLogFile = value; }
    }
}
