namespace MetashieldConfiguration
{
    /// <summary>
    /// How a client reaches its engine.
    /// </summary>
    public partial class EngineConnectionConfig
    {
        public string Host { get; set; } = EngineCommunication.Model.Constants.LocalHost;
        /// <summary>
        /// The default port is parsed from its text constant each time a config is built, so a
        /// constant outside 0 to 65535 makes construction throw.
        /// </summary>
        public ushort Port { get; set; } = ushort.Parse(EngineCommunication.Model.Constants.DefaultTcpPort);
        public string IdRegisterLicense { get; set; }
        public bool UseSSL { get; set; }
        public bool ValidateCertificate { get; set; }
        public bool UseProxy { get; set; }
        public string ProxyHost { get; set; }
        public ushort ProxyPort { get; set; }
        public bool ProxySSL { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
    }
}
