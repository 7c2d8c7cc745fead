using System;
using EngineCommunication.Configuration;
using Microsoft.Win32;

namespace MetashieldConfiguration
{
    /// <summary>
    /// Reads an instance's engine connection from the instance configuration in the registry.
    /// </summary>
    public class EngineConfigurationManager
    {
        public static EngineConfigurationManager Current { get; } = new EngineConfigurationManager();

        public string InstanceId { get; set; }

        public static EngineConnectionConfig FromRegistry(string instanceId)
        {
            // instanceId must be a GUID string; otherwise Guid.Parse throws.
            var instance = new InstanceConfiguration(Guid.Parse(instanceId), RegistryView.Default);
            ushort port, proxyPort;
            // A port that is not a number from 0 to 65535 becomes 0: "8000" gives 8000, and
            // "70000" or "" gives 0.
            ushort.TryParse(instance.PortEngine, out port);
            ushort.TryParse(instance.ProxyPort, out proxyPort);
            return new EngineConnectionConfig
            {
                Host = instance.HostEngine,
                Port = port,
                IdRegisterLicense = instance.IdRegisterLicense,
                UseSSL = instance.ForceSSL,
                ValidateCertificate = instance.ValidateCertificate,
                UseProxy = instance.UseProxy,
                ProxyHost = instance.ProxyHost,
                ProxyPort = proxyPort,
                ProxySSL = instance.ProxySSL,
                ProxyUsername = instance.ProxyUsername,
                ProxyPassword = instance.ProxyPassword
            };
        }
    }
}
