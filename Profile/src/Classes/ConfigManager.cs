using System;
using System.Net;
using EngineCommunication;
using MetashieldConfiguration;
using RequestResponseModels.RequestResponseModels;

namespace Profile
{
    /// <summary>
    /// The engine connection of this instance as MetaConfig keeps it, and the profile read from
    /// the engine through it.
    /// </summary>
    internal class ConfigManager
    {
        private static readonly ConfigManager instance = new ConfigManager();

        public static ConfigManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The engine's address, as the test connection builds it: scheme, host and port.
        /// </summary>
        public string EngineConnectionString
        {
            get
            {
                var engine = MetaConfig.Instance.CommonProperties.EngineConnection;
                return string.Format("{0}{1}:{2}", engine.UseSSL ? "https://" : "http://", engine.Host, engine.Port);
            }
        }

        /// <summary>
        /// The proxy to reach the engine through, or null when none is used.
        /// </summary>
        public WebProxy EngineProxy
        {
            get
            {
                var engine = MetaConfig.Instance.CommonProperties.EngineConnection;
                if (!engine.UseProxy)
                    return null;

                var proxy = new WebProxy(string.Format("{0}{1}:{2}", engine.ProxySSL ? "https://" : "http://", engine.ProxyHost, engine.ProxyPort), false);
                if (!string.IsNullOrEmpty(engine.ProxyUsername) && !string.IsNullOrEmpty(engine.ProxyPassword))
                    proxy.Credentials = new NetworkCredential(engine.ProxyUsername, engine.ProxyPassword);
                return proxy;
            }
        }

        public bool ValidateCertificate
        {
            get { return MetaConfig.Instance.CommonProperties.EngineConnection.ValidateCertificate; }
        }

        /// <summary>
        /// Reads the profile from the engine; false when the engine does not answer with one.
        /// </summary>
        public bool RetrieveProfileFromEngine(out ProfileResponseModel profile)
        {
            profile = null;
            try
            {
                var constants = new MetashieldConstants();
                using (var client = new MetashieldHttpClient(EngineConnectionString, constants.headers, EngineProxy, ValidateCertificate))
                {
                    profile = client.GetProfileResponseModel().Result;
                }
                return profile != null;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Format(LenguageResources.Language.Error__, ex.Message));
                return false;
            }
        }
    }
}
