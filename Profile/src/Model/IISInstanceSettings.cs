/*
 * Copies a fixed set of engine connection, proxy, license and cache values between the
 * application's user settings and a server configuration file specific to one instance. Both
 * methods find that file the same way: they parse the running App's InstanceId as a GUID and put
 * its uppercase, hyphenated form into the IISConfigFile resource template. SaveSettings pushes
 * user settings into the file, and LoadSettings pulls file values into user settings. Each reports
 * success as a bool and never lets an exception escape.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using EngineCommunication.Configuration;
using Profile.Properties;

namespace Profile.Model
{
    internal class IISInstanceSettings : ISettingsManager
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveSettings()
        {
            try
            {
                Guid id;
                // An InstanceId that is not a GUID returns false before any file is touched. If
                // Application.Current is not an App, the cast yields null and the member access
                // throws, which the catch turns into false.
                if (!Guid.TryParse((Application.Current as App).InstanceId, out id))
                {
                    return false;
                }

                // The "D" format gives 32 hex digits grouped 8-4-4-4-12 with hyphens, and it is
                // uppercased, so the same instance always maps to the same file name.
                string fileConfig = string.Format(Resources.IISConfigFile, id.ToString("D").ToUpperInvariant());
                // The existing file is loaded first so that configuration fields not assigned
                // below keep their current values when saved.
                ServerConfiguration config = ServerConfiguration.Load(fileConfig);

                config.Engine.Port = Settings.Default.EnginePort;
                config.Engine.ForceSSL = Settings.Default.useSSL;
                config.Engine.Host = Settings.Default.EngineHost;
                config.Engine.ProxyHost = Settings.Default.ProxyHost;
                config.Engine.ProxyPort = Settings.Default.ProxyPort;
                config.Engine.ProxyUserName = Settings.Default.ProxyUser;
                config.Engine.ProxyPassword = Settings.Default.ProxyPassword;
                config.Engine.UseProxy = Settings.Default.UseProxy;
                config.Engine.IdRegisterLicense = Settings.Default.IdRegisterLicense;
                config.Engine.ProxySSL = Settings.Default.ProxySSL;
                config.Engine.ValidateCertificate = Settings.Default.ValidateCertificate;
                config.CacheLiveTime = Settings.Default.CacheLiveTime;
                config.CacheType = Settings.Default.CacheType;
                config.CheckCacheInterval = Settings.Default.CheckCacheInterval;
                config.MaxSizeCache = Settings.Default.MaxSizeCache;
                config.MD5FileContent = Settings.Default.MD5FileContent;

                // The file is written only after every assignment succeeds, so an exception above
                // leaves it unchanged.
                config.Save(fileConfig);
                return true;
            }
            catch
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool LoadSettings()
        {
            try
            {
                Guid id;
                if (!Guid.TryParse((Application.Current as App).InstanceId, out id))
                {
                    return false;
                }

                string fileConfig = string.Format(Resources.IISConfigFile, id.ToString("D").ToUpperInvariant());
                ServerConfiguration config = ServerConfiguration.Load(fileConfig);

                // These assignments change Settings.Default in memory one at a time. An exception
                // partway through leaves the earlier ones applied even though the method returns
                // false.
                Settings.Default.EnginePort = config.Engine.Port;
                Settings.Default.useSSL = config.Engine.ForceSSL;
                Settings.Default.EngineHost = config.Engine.Host;
                Settings.Default.ProxyHost = config.Engine.ProxyHost;
                Settings.Default.ProxyPort = config.Engine.ProxyPort;
                Settings.Default.ProxyUser = config.Engine.ProxyUserName;
                Settings.Default.ProxyPassword = config.Engine.ProxyPassword;
                Settings.Default.UseProxy = config.Engine.UseProxy;
                Settings.Default.IdRegisterLicense = config.Engine.IdRegisterLicense;
                Settings.Default.ProxySSL = config.Engine.ProxySSL;
                Settings.Default.ValidateCertificate = config.Engine.ValidateCertificate;
                Settings.Default.CacheLiveTime = config.CacheLiveTime;
                Settings.Default.CacheType = config.CacheType;
                Settings.Default.CheckCacheInterval = config.CheckCacheInterval;
                Settings.Default.MaxSizeCache = config.MaxSizeCache;
                Settings.Default.MD5FileContent = config.MD5FileContent;

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
