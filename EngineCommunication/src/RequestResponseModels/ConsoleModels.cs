using System.Reflection;
using EngineCommunication.Configuration;

namespace RequestResponseModels.ConsoleModels
{
    /// <summary>
    /// The engine connection settings of one instance, as the configuration classes convert them
    /// to and from. Property names are also the keys of the instance's config.ini lines.
    /// </summary>
    public class InstanceConfigurationTaskModel
    {
        public string HostEngine { get; set; }
        public string IPHostEngine { get; set; }
        public string PortEngine { get; set; }
        public string IdRegisterLicense { get; set; }
        public bool ForceSSL { get; set; }
        public bool IgnoreSSLErrors { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; }
        public string ProxyPort { get; set; }
        public bool ProxySSL { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyWorkstation { get; set; }
        public string LicenseNumber { get; set; }
        public string LicenseAuthenticationKey { get; set; }
        public int EngineServerTimeout { get; set; }
        public int LicenseGracePeriodTimeout { get; set; }
        public bool AlwaysUseValues { get; set; }

        public InstanceConfigurationTaskModel()
        {
        }

        public InstanceConfigurationTaskModel(FileserverConfiguration configuration)
        {
            CopyFrom(configuration?.ToConfigurationTaskModel(configuration));
        }

        public InstanceConfigurationTaskModel(InstanceConfiguration configuration)
        {
            CopyFrom(configuration?.ToConfigurationTaskModel(configuration));
        }

        public InstanceConfigurationTaskModel(ServerConfiguration configuration)
        {
            CopyFrom(configuration?.ToConfigurationTaskModel(configuration));
        }

        /// <summary>
        /// The default (GUI) configuration kept in the current user's registry.
        /// </summary>
        public static InstanceConfigurationTaskModel LoadDefault()
        {
            return OutlookSettingsModel.ToConfigurationTaskModel();
        }

        private void CopyFrom(InstanceConfigurationTaskModel source)
        {
            // A failed conversion gives null and leaves this model empty.
            if (source == null)
                return;
            foreach (PropertyInfo property in typeof(InstanceConfigurationTaskModel).GetProperties())
                property.SetValue(this, property.GetValue(source));
        }
    }

    /// <summary>
    /// A task the engine hands to an instance.
    /// </summary>
    public class CommunicationTaskModel
    {
        public InstanceConfigurationTaskModel InstanceConfigurationModel { get; set; }
        public string NotificationId { get; set; }
        public string TargetId { get; set; }
        public byte[] ConfigurationMessageModel { get; set; }
        public string Message { get; set; }
    }

    public class SetNotificationModel
    {
        public string IdNotification { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
