using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using EngineCommunication;
using Microsoft.Win32;

namespace MetaShield.ConfigurationManagement
{
    /// <summary>
    /// The licence and proxy settings of the current instance, kept in the registry under that
    /// instance's key (one value per setting).
    /// </summary>
    public class ConfigurationManager
    {
        private static ConfigurationManager current;
        private string loadedInstanceId;
        private InstanceConfigurationData configuration;

        /// <summary>
        /// Created on first use, without a lock.
        /// </summary>
        public static ConfigurationManager Current => current ?? (current = new ConfigurationManager());

        public string InstanceId { get; set; }

        /// <summary>
        /// The settings of InstanceId, read from the registry when the id changes.
        /// </summary>
        public InstanceConfigurationData Configuration
        {
            get
            {
                // Loaded again whenever InstanceId changes, and after Reload.
                if (configuration == null || loadedInstanceId != InstanceId)
                {
                    configuration = new InstanceConfigurationData();
                    // Set before the values are read. If a conversion throws, later reads return
                    // the partly filled settings without retrying.
                    loadedInstanceId = InstanceId;
                    foreach (PropertyInfo property in typeof(InstanceSettings).GetProperties())
                    {
                        object value = RegistryHelper.GetRegistryValue(KeyPath, property.Name);
                        // A missing value keeps the property default (null, 0 or false).
                        // Convert.ChangeType parses stored text, so "30" fills an int, and text
                        // that does not parse throws FormatException.
                        if (value != null)
                            property.SetValue(configuration.InstanceSettings, Convert.ChangeType(value, property.PropertyType));
                    }
                }
                return configuration;
            }
        }

        private string KeyPath => string.Format(ECConstants.InstanceKeyPathFormat, ECConstants.InstanceKeyPathPrefix, InstanceId);

        public void Save()
        {
            foreach (PropertyInfo property in typeof(InstanceSettings).GetProperties())
            {
                object value = property.GetValue(Configuration.InstanceSettings);
                // Every property is written as text. Null becomes an empty string, which reads
                // back as "" rather than null, and bools become "True" or "False".
                RegistryHelper.SetRegistryValue(KeyPath, property.Name, Convert.ToString(value ?? string.Empty), RegistryValueKind.String);
            }
        }

        /// <summary>
        /// Drops the settings in memory, so the next read comes from the registry.
        /// </summary>
        public static void Reload()
        {
            // Only the cache is cleared; the next read of Configuration loads from the registry.
            if (current != null)
                current.configuration = null;
        }
    }

    public class InstanceConfigurationData
    {
        public InstanceSettings InstanceSettings { get; } = new InstanceSettings();
    }

    public class InstanceSettings
    {
        public string LicenseFileNumber { get; set; }
        public string LicenseAuthenticationKey { get; set; }
        public int EngineServerTimeout { get; set; }
        public int LicenseGracePeriodTimeout { get; set; }
        public bool AskForValues { get; set; }
        public string ProxyAddress { get; set; }
        public string ProxyPort { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyDomain { get; set; }
        public string ProxyWorkstation { get; set; }
    }

    /// <summary>
    /// Secrets are stored only as their SHA-256 hash.
    /// </summary>
    public static class MetashieldHashingHelper
    {
        public static string Protect(string value)
        {
            // SHA-256 gives 32 bytes, which is always 44 Base64 characters. A null value throws
            // ArgumentNullException.
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(value)));
        }
    }
}
