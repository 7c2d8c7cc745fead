/*
 * Stores application settings as named values under one registry subkey and exposes each one as a
 * static property whose getter calls ReadConfig and whose setter calls WriteConfig. Reads use the
 * current-user hive by default, and the two GUI values come from the local-machine hive; every
 * write goes to the current-user key set in the static constructor. Booleans are kept as
 * "True"/"False" strings, missing strings fall back to fixed defaults, and the proxy password is
 * stored encrypted. LoadFromInstanceConfiguration and ToConfigurationTaskModel copy a shared
 * subset of these properties into and out of an InstanceConfigurationTaskModel.
 */
using System;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using RequestResponseModels.ConsoleModels;

/// <summary>
/// Web API Client
/// </summary>
namespace EngineCommunication.Configuration
{
    /// <summary>
    /// Configuration model based on windows registry
    /// </summary>
    public static class OutlookSettingsModel
    {
        #region Properties

        /// <summary>
        /// Subkey path relative to the hive root, shared by ReadConfig and WriteConfig, so reads
        /// and writes address the same subkey within a hive; assigned once in the static
        /// constructor.
        /// </summary>
        private static string mainRegistryKey_PATH;

        /// <summary>
        /// Registry access
        /// </summary>
        private static RegistryKey rootRegistryKey;

        /// <summary>
        /// Serializes calls to ReadConfig only; writes take GeneralMutex instead, so one read and
        /// one write can run at the same time.
        /// </summary>
        private static readonly object RootKeyMutex = new object();

        /// <summary>
        /// Serializes calls to WriteConfig only, independently of the read lock.
        /// </summary>
        private static readonly object GeneralMutex = new object();


        /// <summary>
        /// Scanner path
        /// </summary>
        public static string GuiPath =>
            ReadConfig(ConfigurationEOSConstants.GUI_PATH, RegistryHive.LocalMachine) as string ?? string.Empty;

        /// <summary>
        /// Source folder
        /// </summary>
        public static string GuiArguments => ReadConfig(ConfigurationEOSConstants.GUI_ARGUMENTS, RegistryHive.LocalMachine) as string ?? "";

        /// <summary>
        /// Indicates show or no progress window
        /// </summary>
        public static bool ShowProgressWindow
        {
            // Read from the local-machine hive and never written here, so a value missing there
            // yields an empty string.
            get
            {
                // ReadConfig returns null when the subkey or value is missing, or on any registry
                // error.
                var configValue = ReadConfig(ConfigurationEOSConstants.SHOW_PROGRESS_WINDOW);
                // A missing value means false; a stored "True" converts to true, and a string
                // Convert.ToBoolean cannot parse throws a FormatException out of this getter.
                return configValue != null && Convert.ToBoolean(configValue);
            }
            // Stored as the string "True" or "False", which the getter turns back into a bool with
            // Convert.ToBoolean.
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.SHOW_PROGRESS_WINDOW, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates SelectedFilesManually
        /// </summary>
        public static bool SelectedFilesManually
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.SELECTED_FILES_MANUALLY);
                // Unlike most flags here, a missing value counts as true, so a fresh profile
                // behaves as if manual selection were on.
                return configValue == null || Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.SELECTED_FILES_MANUALLY, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates auto close window on success operation
        /// </summary>
        public static bool AutoCloseWindowOnSuccess
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.AUTO_CLOSE_ON_SUCCESS);
                return configValue != null && Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.AUTO_CLOSE_ON_SUCCESS, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates shows confirmation or  no
        /// </summary>
        public static bool NeedConfirmSendMail
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.NEED_CONFIRMATION);
                // A missing value counts as true, so confirmation stays on until false is
                // explicitly written.
                return configValue == null || Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.NEED_CONFIRMATION, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates if GUI should write a log file or no
        /// </summary>
        public static bool WriteLogFile
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.WRITE_LOG_FILE);
                return configValue != null && Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.WRITE_LOG_FILE, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// GUI Configuration forceSSL value.
        /// </summary>
        public static bool ForceSSL
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.FORCE_SSL);
                return configValue != null && Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.FORCE_SSL, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates ValidateCertificate
        /// </summary>
        public static bool ValidateCertificate
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.VALIDATE_CERTIFICATE);
                return configValue != null && Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.VALIDATE_CERTIFICATE, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// User auth token
        /// </summary>
        public static string AuthToken
        {
            // "as string" also yields the empty default when the value was stored as a non-string
            // registry kind.
            get => ReadConfig(ConfigurationEOSConstants.AUTH_TOKEN) as string ?? string.Empty;
            // Null is written as an empty string, so the value exists afterwards and later reads
            // return "" rather than null.
            set => WriteConfig(ConfigurationEOSConstants.AUTH_TOKEN, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Hardware UID
        /// </summary>
        public static string HardwareID
        {
            get => ReadConfig(ConfigurationEOSConstants.HARDWARE_ID) as string ?? string.Empty;
            set => WriteConfig(
                ConfigurationEOSConstants.HARDWARE_ID, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Host for engine API
        /// </summary>
        public static string HostEngine
        {
            // The "localhost" default applies only while the value is absent; once an empty string
            // has been written (for example by setting null), reads return "" instead.
            get => ReadConfig(ConfigurationEOSConstants.HOST_ENGINE) as string ?? "localhost";
            set => WriteConfig(
                ConfigurationEOSConstants.HOST_ENGINE, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Port for engine API
        /// </summary>
        public static string PortEngine
        {
            // The port is kept as a string and not validated here; absent means "8000".
            get => ReadConfig(ConfigurationEOSConstants.PORT_ENGINE) as string ?? "8000";
            set => WriteConfig(
                ConfigurationEOSConstants.PORT_ENGINE, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// ID to create new instances
        /// </summary>
        public static string IDRegisterLicense
        {
            // Absent means "GENERIC"; a written empty string is returned as-is.
            get => ReadConfig(ConfigurationEOSConstants.ID_REGISTER_LICENSE) as string ?? "GENERIC";
            set => WriteConfig(
                ConfigurationEOSConstants.ID_REGISTER_LICENSE, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates UseProxy
        /// </summary>
        public static bool UseProxy
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.USE_PROXY);
                return configValue != null && Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.USE_PROXY, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Indicates ProxySSL
        /// </summary>
        public static bool ProxySSL
        {
            get
            {
                var configValue = ReadConfig(ConfigurationEOSConstants.PROXY_SSL);
                return configValue != null && Convert.ToBoolean(configValue);
            }
            set =>
                WriteConfig(
                    ConfigurationEOSConstants.PROXY_SSL, value ? bool.TrueString : bool.FalseString,
                    RegistryValueKind.String);
        }

        /// <summary>
        /// Host for proxy
        /// </summary>
        public static string ProxyHost
        {
            get => ReadConfig(ConfigurationEOSConstants.PROXY_HOST) as string ?? string.Empty;
            set => WriteConfig(
                ConfigurationEOSConstants.PROXY_HOST, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Port for proxy
        /// </summary>
        public static string ProxyPort
        {
            get => ReadConfig(ConfigurationEOSConstants.PROXY_PORT) as string ?? string.Empty;
            set => WriteConfig(
                ConfigurationEOSConstants.PROXY_PORT, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Username for proxy
        /// </summary>
        public static string ProxyUser
        {
            get => ReadConfig(ConfigurationEOSConstants.PROXY_USER) as string ?? string.Empty;
            set => WriteConfig(
                ConfigurationEOSConstants.PROXY_USER, value ?? string.Empty, RegistryValueKind.String);
        }

        /// <summary>
        /// Password for proxy
        /// </summary>
        public static string ProxyPassword
        {
            get
            {
                // Holds the encrypted form written by the setter, or null when no password has
                // been stored or the read failed.
                string proxyPassword = ReadConfig(ConfigurationEOSConstants.PROXY_PASSWORD) as string;

                // Decrypts with the fixed key and IV constants, the same pair the setter uses to
                // encrypt.
                return ECUtilities.DecryptStringFromBytes_Aes(proxyPassword, ConfigurationEOSConstants.AesAuthCypher,
                    ConfigurationEOSConstants.AesAuthIV);
            }
            set
            {
                // An empty string leaves the stored password untouched, so clearing the field does
                // not erase a saved password.
                if (value != string.Empty)
                {
                    WriteConfig(
                        ConfigurationEOSConstants.PROXY_PASSWORD, ECUtilities.EncryptStringToBytes_Aes(
                            value, ConfigurationEOSConstants.AesAuthCypher, ConfigurationEOSConstants.AesAuthIV),
                        RegistryValueKind.String);
                }
            }
        }
        #endregion

        #region Actions

        /// <summary>
        /// Fill model ByIServiceResponse response
        /// </summary>
        /// <param name="configuration">Configuration data</param>
        /// <param name="isFromTask">Is configuration from auto task</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LoadFromInstanceConfiguration(InstanceConfigurationTaskModel configuration, bool isFromTask = false)
        {
            // Each setter writes straight to the registry, so an exception part-way through leaves
            // the earlier values already saved.
            try
            {
                // Update GUIConfiguration
                ForceSSL = configuration.ForceSSL;
                // The engine connection settings are applied for both regular and task-originated
                // configurations.
                HostEngine = configuration.HostEngine;
                IDRegisterLicense = configuration.IdRegisterLicense;
                // The model stores the inverse flag, so IgnoreSSLErrors = true is saved as
                // ValidateCertificate = false.
                ValidateCertificate = !configuration.IgnoreSSLErrors;
                PortEngine = configuration.PortEngine;

                // Task-originated configurations stop here and leave the stored proxy settings
                // unchanged.
                if (isFromTask)
                {
                    return;
                }
                
                // Save in local registry
                ProxyHost = configuration.ProxyHost;
                // An empty incoming password is skipped by the ProxyPassword setter and keeps the
                // previous one.
                ProxyPassword = configuration.ProxyPassword;
                ProxyPort = configuration.ProxyPort;
                ProxySSL = configuration.ProxySSL;
                ProxyUser = configuration.ProxyUsername;
                UseProxy = configuration.UseProxy;
            }
            catch (Exception)
            {
                // If some error writing into register do not save it
                return;
            }
        }

        /// <summary>
        /// Gets a <see cref="InstanceConfigurationTaskModel"/>  with all configuration from Windows Registry
        /// </summary>
        /// <returns>The <see cref="InstanceConfigurationTaskModel"/> with all configuration parameters</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InstanceConfigurationTaskModel ToConfigurationTaskModel()
        {
            // Each property read runs ReadConfig; an unparseable boolean string makes
            // Convert.ToBoolean throw, which lands in the catch below.
            try
            {
                InstanceConfigurationTaskModel configurationModelInformation = new InstanceConfigurationTaskModel();

                configurationModelInformation.ForceSSL = ForceSSL;
                // Inverted back from ValidateCertificate, the reverse of the mapping in
                // LoadFromInstanceConfiguration.
                configurationModelInformation.IgnoreSSLErrors = !ValidateCertificate;
                configurationModelInformation.HostEngine = HostEngine;
                configurationModelInformation.IdRegisterLicense = IDRegisterLicense;
                configurationModelInformation.PortEngine = PortEngine;
                configurationModelInformation.ProxyHost = ProxyHost;
                // Returned in decrypted form from the ProxyPassword getter.
                configurationModelInformation.ProxyPassword = ProxyPassword;
                configurationModelInformation.ProxyPort = ProxyPort;
                configurationModelInformation.ProxySSL = ProxySSL;
                configurationModelInformation.ProxyUsername = ProxyUser;
                configurationModelInformation.UseProxy = UseProxy;

                return configurationModelInformation;
            }
            catch (Exception)
            {
                // Callers receive null, not a partly filled model, when any property read throws.
                return null;
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Read config
        /// </summary>
        /// <param name="keyName">Key name</param>
        /// <param name="hive">Registry hive(root) by default is current user</param>
        /// <returns>Key value or null if key don't exist</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static object ReadConfig(string keyName, RegistryHive hive = RegistryHive.CurrentUser)
        {
            // Each read opens and disposes its own base key and subkey, so no registry handle
            // stays open between calls.
            lock (RootKeyMutex)
            {
                try
                {
                    // Only the named hive is opened, so reads can target local machine while
                    // writes always use rootRegistryKey.
                    using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                    using (RegistryKey key = baseKey.OpenSubKey(mainRegistryKey_PATH))
                    {
                        // When the subkey is missing, key is null and this line throws; the catch
                        // turns that into a null result just like a missing value.
                        return key.GetValue(keyName);
                    }
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Write config value to registry
        /// </summary>
        /// <param name="keyName">Key name</param>
        /// <param name="value">Value to Asign</param>
        /// <param name="kind">Value kind</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteConfig(string keyName, object value, RegistryValueKind kind)
        {
            // WriteConfig holds its own lock, so writes are serialized against each other but not
            // against ReadConfig.
            lock (GeneralMutex)
            {
                try
                {
                    // Opened writable under rootRegistryKey; if the subkey does not exist it is
                    // not created, and the write is skipped through the catch.
                    using (RegistryKey key = rootRegistryKey.OpenSubKey(mainRegistryKey_PATH, true))
                    {
                        // Values of the requested kind overwrite whatever was stored under this
                        // name before.
                        key.SetValue(keyName, value, kind);
                    }
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs before the first use of any member, so both fields are set before ReadConfig or
        /// WriteConfig can use them.
        /// </summary>
        static OutlookSettingsModel()
        {
            // Fixes writes to the current-user hive regardless of the hive a property reads from.
            rootRegistryKey = Registry.CurrentUser;
            // Relative to the hive root; the same path is used under current user and under local
            // machine.
            mainRegistryKey_PATH =
                "Software\\GalbeZa\\iStartCAS";
        }
    }
}
