namespace EngineCommunication
{
    /// <summary>
    /// Registry location of each instance's configuration: prefix and upper-case instance id.
    /// </summary>
    public static class ECConstants
    {
        /// <summary>
        /// Joins prefix and instance id with one backslash: prefix P and id 1234 give "P\1234". The
        /// id is inserted exactly as given.
        /// </summary>
        public const string InstanceKeyPathFormat = "{0}\\{1}";
        public const string InstanceKeyPathPrefix = HttpClientConstants.TasksRegistryPath;
    }

    /// <summary>
    /// Settings of the file server (Protect) edition.
    /// </summary>
    public static class MetashieldConfigurationTask
    {
        /// <summary>
        /// The Protect subkey sits directly under the tasks registry path.
        /// </summary>
        public const string MsProtectRegistryPath = HttpClientConstants.TasksRegistryPath + "\\Protect";
        public const string MsProtectRegistryRootPath = "InstallPath";
        public const string MsProtectHost = Model.Constants.LocalHost;
        public const string MsProtectSecretKey1 = Constants.FileServerStandaloneID;
        public const string MsProtectSecretKey2 = Constants.vector;
    }

    /// <summary>
    /// Registry value names of the Outlook edition settings.
    /// </summary>
    public static class ConfigurationEOSConstants
    {
        public const string GUI_PATH = "GuiPath";
        public const string GUI_ARGUMENTS = "GuiArguments";
        public const string SHOW_PROGRESS_WINDOW = "ShowProgressWindow";
        public const string SELECTED_FILES_MANUALLY = "SelectedFilesManually";
        public const string AUTO_CLOSE_ON_SUCCESS = "AutoCloseOnSuccess";
        public const string NEED_CONFIRMATION = "NeedConfirmation";
        public const string WRITE_LOG_FILE = "WriteLogFile";
        public const string FORCE_SSL = "ForceSSL";
        public const string VALIDATE_CERTIFICATE = "ValidateCertificate";
        public const string AUTH_TOKEN = "AuthToken";
        public const string HARDWARE_ID = "HardwareID";
        public const string HOST_ENGINE = "HostEngine";
        public const string PORT_ENGINE = "PortEngine";
        public const string ID_REGISTER_LICENSE = "IdRegisterLicense";
        public const string USE_PROXY = "UseProxy";
        public const string PROXY_SSL = "ProxySSL";
        public const string PROXY_HOST = "ProxyHost";
        public const string PROXY_PORT = "ProxyPort";
        public const string PROXY_USER = "ProxyUser";
        public const string PROXY_PASSWORD = "ProxyPassword";
        /// <summary>
        /// Used as the AES key for the proxy password. Only its first 8 characters are used, and
        /// fewer than 8 make encryption and decryption return an empty string.
        /// </summary>
        public const string AesAuthCypher = Constants.OutlookStandaloneID;
        /// <summary>
        /// Must be exactly 8 characters: each character becomes 2 bytes, and AES needs a 16-byte
        /// IV.
        /// </summary>
        public const string AesAuthIV = Constants.vector;
    }
}

namespace EngineCommunication.ResponseMessages
{
    /// <summary>
    /// Headers of an engine reply that MetashieldEngineResponse reads.
    /// </summary>
    public static class EngineMessageProperties
    {
        public const string EngineAuthTokenHeaderString = "AuthToken";
        public const string EngineHaveTasksHeaderString = HttpClientConstants.TasksHeaderName;
    }
}
