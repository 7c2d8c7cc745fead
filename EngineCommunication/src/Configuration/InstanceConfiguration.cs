/*
 * Holds the engine connection settings for one instance. Most of them are read from and written to
 * registry values under a key built from the instance GUID, so each property get or set goes to
 * the registry and nothing is cached. Only the GUID, its two string forms and the auth token live
 * in memory. The constructor fixes the hive, view and key path before anything else, because every
 * registry-backed property depends on them. Unless told to skip, it then loads config.ini from the
 * install path onto a task model by reflection, stores it through SaveConfiguration and deletes
 * the file. ToConfigurationTaskModel goes the other way, copying registry values back into a
 * model.
 */
using MetashieldConfiguration;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using RequestResponseModels.ConsoleModels;
using System.IO;
using static EngineCommunication.Model.Constants;
using System.Runtime.CompilerServices;
using static EngineCommunication.ECUtilities;

namespace EngineCommunication.Configuration
{
    /// <summary>
    /// This class represents the configuration corresponding to one instance of the engine.
    /// </summary>
    public class InstanceConfiguration
    {
        /// <summary>
        /// Assigned in the constructor from the upper-case hyphenated instance ID. Every
        /// registry-backed property reads and writes under this key, so it must be set before any
        /// of them is touched; the constructor does this before it reads InstallPath.
        /// </summary>
        private string KeyPathToInstance = string.Empty;
        /// <summary>
        /// Hive for every registry property except InstallPath. The constructor replaces this
        /// default with its hive argument.
        /// </summary>
        private RegistryHive RegHive = RegistryHive.CurrentUser;
        /// <summary>
        /// Registry view passed on every registry call, including the InstallPath ones. It is set
        /// only by the constructor.
        /// </summary>
        private RegistryView RegView;
        private Guid InstanceIDGuid;
        private string InstanceIDFormattedStr;
        private string InstanceIDUnformattedStr;
        private string AuthTokenStr;

        #region ConfigurationProperties

        /// <summary>
        /// The setter changes only the GUID. KeyPathToInstance and the two ID strings are not
        /// recomputed. ProxyPassword derives its encryption input from this GUID, so changing it
        /// alters what later reads decrypt with.
        /// </summary>
        public Guid InstanceID
        {
            get
            {
                return InstanceIDGuid;
            }
            set
            {
                InstanceIDGuid = value;
            }
        }
        /// <summary>
        /// Upper-case "D" form: 32 hex digits in groups of 8-4-4-4-12 separated by hyphens.
        /// </summary>
        public string InstanceIDString
        {
            get
            {
                return InstanceIDFormattedStr;
            }
            set
            {
                InstanceIDFormattedStr = value;
            }
        }
        /// <summary>
        /// Upper-case "N" form: the same 32 hex digits with no hyphens.
        /// </summary>
        public string UnformattedInstanceIDString
        {
            get
            {
                return InstanceIDUnformattedStr;
            }
            set
            {
                InstanceIDUnformattedStr = value;
            }
        }
        /// <summary>
        /// Only a missing value falls back to LocalHost. Because the setter stores null as an empty
        /// string, setting null and reading back gives "" rather than LocalHost.
        /// </summary>
        public string HostEngine
        {
            get
            {
                string hostEngine = RegistryHelper.GetRegistryValue(KeyPathToInstance, "HostEngine", RegHive, RegView) as string;
                if (null == hostEngine)
                {
                    return LocalHost;
                }
                else return hostEngine;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "HostEngine", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// A missing value reads as an empty string; there is no default host address.
        /// </summary>
        public string IPHostEngine
        {
            get
            {
                string ipEngine = RegistryHelper.GetRegistryValue(KeyPathToInstance, "IPHostEngine", RegHive, RegView) as string;
                if (null == ipEngine)
                {
                    return "";
                }
                else return ipEngine;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "IPHostEngine", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// The port is kept as a string. A missing value gives DefaultTcpPort, but a port set to
        /// null is written as "" and then reads back as "", not as the default.
        /// </summary>
        public string PortEngine
        {
            get
            {
                string portEngine = RegistryHelper.GetRegistryValue(KeyPathToInstance, "PortEngine", RegHive, RegView) as string;
                if (null == portEngine)
                {
                    return DefaultTcpPort;
                }
                else return portEngine;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "PortEngine", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        //This should always be read from LocalMachine Hive
        public string InstallPath
        {
            get
            {
                // The read always comes from LocalMachine, whatever RegHive is, and so does the
                // setter write.
                string instanceInstallPath = RegistryHelper.GetRegistryValue(KeyPathToInstance, @"InstallPath", RegistryHive.LocalMachine, RegView) as string;
                // An empty result makes the constructor's Path.Combine("", "config.ini") yield
                // plain "config.ini", which resolves against the current working directory.
                if (null == instanceInstallPath)
                {
                    return "";
                }
                else return instanceInstallPath;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, @"InstallPath", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegistryHive.LocalMachine, RegView);
            }
        }
        /// <summary>
        /// Held only in memory and starts as null; nothing in this class persists it.
        /// </summary>
        public string AuthToken
        {
            get
            {
                return AuthTokenStr;
            }
            set
            {
                AuthTokenStr = value;
            }
        }
        /// <summary>
        /// The timestamp is stored as the string of DateTime.ToBinary. When it is missing or empty,
        /// the getter returns the current time in that form without storing it, so two reads can
        /// return different values.
        /// </summary>
        public string TimeStamp
        {
            get
            {
                string pStrTimeStamp = RegistryHelper.GetRegistryValue(KeyPathToInstance, "Timestamp", RegHive, RegView) as string;
                if (string.IsNullOrEmpty(pStrTimeStamp))
                {
                    DateTime pTimeStamp = DateTime.Now;
                    long pTimeStampBinaryOutput = pTimeStamp.ToBinary();
                    return pTimeStampBinaryOutput.ToString();
                }
                else return pStrTimeStamp;
            }
            set
            {
                // A null value stores the current time in ToBinary form.
                RegistryHelper.SetRegistryValue(KeyPathToInstance, @"Timestamp", ((value == null) ? DateTime.Now.ToBinary().ToString() : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// Stored as the strings "True" or "False". TryParseBoolean turns a missing, non-string or
        /// unparsable value into false.
        /// </summary>
        public bool ForceSSL
        {
            get
            {
                object forceSSL = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ForceSSL", RegHive, RegView);
                return this.TryParseBoolean(forceSSL);
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "ForceSSL", (value ? bool.TrueString : bool.FalseString), RegistryValueKind.String, RegHive, RegView);
            }
        }
        public string IdRegisterLicense
        {
            get
            {
                string idRegisterLicense = RegistryHelper.GetRegistryValue(KeyPathToInstance, "IdRegisterLicense", RegHive, RegView) as string;
                if (null == idRegisterLicense)
                {
                    return string.Empty;
                }
                else return idRegisterLicense;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "IdRegisterLicense", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// This is the inverse of the model's IgnoreSSLErrors; SaveConfiguration and
        /// ToConfigurationTaskModel both negate it. A missing value reads false, which appears in
        /// the model as IgnoreSSLErrors = true.
        /// </summary>
        public bool ValidateCertificate
        {
            get
            {
                object validateCert = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ValidateCertificate", RegHive, RegView);
                return this.TryParseBoolean(validateCert);
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "ValidateCertificate", (value ? bool.TrueString : bool.FalseString), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// Stored as "True" or "False" text and read through TryParseBoolean, so a missing value
        /// means false.
        /// </summary>
        public bool UseProxy
        {
            get
            {
                object useProxy = RegistryHelper.GetRegistryValue(KeyPathToInstance, "UseProxy", RegHive, RegView);
                return this.TryParseBoolean(useProxy);
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "UseProxy", (value ? bool.TrueString : bool.FalseString), RegistryValueKind.String, RegHive, RegView);
            }
        }
        public string ProxyHost
        {
            get
            {
                string proxyHostStr = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ProxyHost", RegHive, RegView) as string;
                if (null == proxyHostStr)
                {
                    return string.Empty;
                }
                else return proxyHostStr;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "ProxyHost", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// The port is kept as text with no default; a missing value reads as an empty string.
        /// </summary>
        public string ProxyPort
        {
            get
            {
                string proxyPortStr = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ProxyPort", RegHive, RegView) as string;
                if (null == proxyPortStr)
                {
                    return string.Empty;
                }
                else return proxyPortStr;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "ProxyPort", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        public bool ProxySSL
        {
            get
            {
                object proxySSL = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ProxySSL", RegHive, RegView);
                return this.TryParseBoolean(proxySSL);
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "ProxySSL", (value ? bool.TrueString : bool.FalseString), RegistryValueKind.String, RegHive, RegView);
            }
        }
        public string ProxyUsername
        {
            get
            {
                string proxyUsername = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ProxyUsername", RegHive, RegView) as string;
                if (null == proxyUsername)
                {
                    return string.Empty;
                }
                else return proxyUsername;
            }
            set
            {
                RegistryHelper.SetRegistryValue(KeyPathToInstance, "ProxyUsername", ((value == null) ? string.Empty : value), RegistryValueKind.String, RegHive, RegView);
            }
        }
        /// <summary>
        /// Stored as encrypted text. Both directions derive their input from the upper-cased
        /// InstanceID.ToString() plus ECUtilities.cAESKey, so a stored value reads back correctly
        /// only for the same instance ID.
        /// </summary>
        public string ProxyPassword
        {
            get
            {
                string encryptedProxyPassword = RegistryHelper.GetRegistryValue(KeyPathToInstance, "ProxyPassword", RegHive, RegView) as string;
                return DecryptStringFromBytes_Aes(encryptedProxyPassword, (InstanceID.ToString()).ToUpper(), ECUtilities.cAESKey);
            }
            set
            {
                // Assigning the value equal to ECUtilities.cDummyPassword writes nothing, and the
                // previously stored text stays as it is.
                if (value != ECUtilities.cDummyPassword)
                {
                    RegistryHelper.SetRegistryValue(KeyPathToInstance, "ProxyPassword", EncryptStringToBytes_Aes(value, (InstanceID.ToString()).ToUpper(), ECUtilities.cAESKey), RegistryValueKind.String, RegHive, RegView);
                }
            }
        }
        #endregion

        #region Public Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstanceConfiguration(Guid instanceID, RegistryView view, RegistryHive hive = RegistryHive.CurrentUser, bool skipConfigIniFile = false)
        {
            // Hive and view must be set before InstallPath is read further down, because that read
            // uses RegView.
            this.RegHive = hive;
            this.RegView = view;

            this.InstanceID = instanceID;
            this.InstanceIDString = instanceID.ToString("D").ToUpperInvariant();
            this.UnformattedInstanceIDString = instanceID.ToString("N").ToUpperInvariant();
            // The format string receives the prefix and the upper-case hyphenated ID, in that
            // order.
            KeyPathToInstance = string.Format(ECConstants.InstanceKeyPathFormat, ECConstants.InstanceKeyPathPrefix, this.InstanceIDString);

            // Passing skipConfigIniFile avoids reading config.ini and so avoids the side effect of
            // storing and deleting it.
            if (!skipConfigIniFile)
            {
                // InstallPath is always read from LocalMachine, whatever hive this instance was
                // built with.
                string configFilePath = Path.Combine(this.InstallPath, "config.ini");
                if (File.Exists(configFilePath))
                {
                    read_from_config_ini_file(configFilePath);
                }
            }
        }

        /// <summary>
        /// Each assignment writes its registry value at once, one by one, so an exception partway
        /// leaves the earlier values written. Null strings end up stored as empty strings.
        /// </summary>
        public void SaveConfiguration(InstanceConfigurationTaskModel configuration, bool isFromTask = false)
        {
            this.HostEngine = configuration.HostEngine;
            this.IPHostEngine = configuration.IPHostEngine;
            this.PortEngine = configuration.PortEngine;
            this.ForceSSL = configuration.ForceSSL;
            this.IdRegisterLicense = configuration.IdRegisterLicense;
            // The model holds the opposite flag to the one stored here, so it is negated.
            this.ValidateCertificate = false == configuration.IgnoreSSLErrors;
            if (isFromTask)
            {
                // Task-originated saves stop after the engine settings and leave every proxy value
                // in the registry unchanged.
                return;
            }
            this.UseProxy = configuration.UseProxy;
            this.ProxyHost = configuration.ProxyHost;
            this.ProxyPort = configuration.ProxyPort;
            this.ProxySSL = configuration.ProxySSL;
            this.ProxyUsername = configuration.ProxyUsername;
            // Written last. A password equal to cDummyPassword leaves the stored password as it
            // is.
            this.ProxyPassword = configuration.ProxyPassword;
        }

        /// <summary>
        /// Reads from the argument, not from this object. Any exception from a getter, such as
        /// decrypting ProxyPassword, makes the whole result null rather than partial, so callers
        /// must check for null.
        /// </summary>
        public InstanceConfigurationTaskModel ToConfigurationTaskModel(InstanceConfiguration configuration)
        {
            try
            {
                InstanceConfigurationTaskModel configurationTaskModel = new InstanceConfigurationTaskModel();
                configurationTaskModel.ForceSSL = configuration.ForceSSL;
                configurationTaskModel.HostEngine = configuration.HostEngine;
                configurationTaskModel.IPHostEngine = configuration.IPHostEngine;
                // Negated back, mirroring SaveConfiguration.
                configurationTaskModel.IgnoreSSLErrors = !configuration.ValidateCertificate;
                configurationTaskModel.IdRegisterLicense = configuration.IdRegisterLicense;
                configurationTaskModel.PortEngine = configuration.PortEngine;
                configurationTaskModel.ProxyHost = configuration.ProxyHost;
                // The model receives the decrypted text, not the stored form.
                configurationTaskModel.ProxyPassword = configuration.ProxyPassword;
                configurationTaskModel.ProxyPort = configuration.ProxyPort;
                configurationTaskModel.ProxySSL = configuration.ProxySSL;
                configurationTaskModel.ProxyUsername = configuration.ProxyUsername;
                configurationTaskModel.UseProxy = configuration.UseProxy;
                return configurationTaskModel;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region Private Methods

        #region Read configuration from ini file
        /// <summary>
        /// Given a path to an ini file, it reads the configurations from that file, saves them as the instance specific configuration and deletes the file.
        /// </summary>
        /// <param name="pipPathToiniFile">Full path to the ini file</param>
        private void read_from_config_ini_file(string pipPathToiniFile)
        {
            try
            {
                // Starts from the model's default values. Properties absent from the file keep
                // those defaults, and SaveConfiguration then writes them over existing registry
                // values. For example, a file with no UseProxy line stores "False".
                InstanceConfigurationTaskModel configurationFromIni = new InstanceConfigurationTaskModel();
                string[] allLines = File.ReadAllLines(pipPathToiniFile);
                foreach (string astr in allLines)
                {
                    // Only the first ':' separates name and value, so a value that itself contains
                    // ':' (an IPv6 address, a URL) is kept whole.
                    string[] setting = astr.Split(new char[] { ':' }, 2);
                    // Lines without ':', such as section headers or blank lines, split into one
                    // element and are skipped.
                    if (setting.Length > 1)
                    {
                        // Neither part is trimmed. A line "PortEngine :443" has the name
                        // "PortEngine " and matches no property, and "PortEngine: 443" stores "
                        // 443".
                        if (string.IsNullOrEmpty(setting[0]))
                            continue;

                        if (string.IsNullOrEmpty(setting[1]))
                            continue;

                        TypeInfo t = typeof(InstanceConfigurationTaskModel).GetTypeInfo();
                        // Names are matched exactly and case-sensitively. Only properties declared
                        // on the model type itself are considered, not inherited ones.
                        PropertyInfo prop = t.DeclaredProperties.Where(x => x.Name.Equals(setting[0])).SingleOrDefault();
                        if (prop != null)
                        {
                            Type convertType = prop.PropertyType;
                            // Text that cannot convert throws; for example "ForceSSL:yes" throws
                            // FormatException. It is caught below, which abandons the whole file:
                            // nothing is saved and the file is not deleted.
                            var convertedValue = Convert.ChangeType(setting[1], convertType);
                            if (convertedValue != null)
                            {
                                prop.SetValue(configurationFromIni, convertedValue);
                            }
                        }
                    }
                }

                // Runs with isFromTask false, so the proxy settings from the file are stored as
                // well.
                SaveConfiguration(configurationFromIni);
                // The delete is reached only after the save succeeds. If the save throws, the file
                // stays and is processed again the next time an instance is constructed.
                File.Delete(pipPathToiniFile);
            }
            catch (Exception ex)
            {
                // Failures are only traced; the constructor completes either way.
                Trace.WriteLine(string.Format("Error in reading configuration ini [{0}]", ex.Message));
            }
        }//end read_from_config_ini_file (private)

        #endregion

        /// <summary>
        /// A non-string registry value becomes null through "as string", and bool.TryParse fails on
        /// null, so defaultValue is returned. Text such as "true" or "FALSE" parses regardless of
        /// case.
        /// </summary>
        private bool TryParseBoolean(object value, bool defaultValue = false)
        {
            bool parsedVal;
            parsedVal = bool.TryParse(value as string, out parsedVal) ? parsedVal : defaultValue;
            return parsedVal;
        }
        #endregion

    }//end class InstanceConfiguration
}//end namespace EngineCommunication.Configuration
