/*
 * Keeps server and cache settings that XmlSerializer writes as attributes of one XML element, with
 * the nested Engine settings and the sites list as child elements. Save and Load find the file
 * through an HKLM registry value. The proxy password is AES-encrypted in the file and decrypted
 * again on load. LoadFromInstanceConfiguration and ToConfigurationTaskModel copy engine and proxy
 * settings between this object and InstanceConfigurationTaskModel. Cache and profile numbers fall
 * back to defaults when the stored value is below 1.
 */
using System;
using System.IO;

using RequestResponseModels.ConsoleModels;

namespace EngineCommunication.Configuration
{
	using System.Collections.Generic;
	using System.Xml.Serialization;

	using Microsoft.Win32;

	public class ServerConfiguration
	{
		#region Properties

		[XmlAttribute]
		public string InstallationPath { get; set; }
		[XmlAttribute]
		public string HardwareId { get; set; }
		[XmlAttribute]
		public string TS { get; set; }
		[XmlAttribute]
		public string AvailableExtensions { get; set; }
		[XmlAttribute]
		public string CacheType;
		[XmlAttribute]
		public long MaxSizeCache
		{
			get
			{
				// Any value below 1, including the unset 0, reads as 500. The serializer reads
				// through this getter, so saving after setting 0 writes 500 to the file.
				if (this.m_MaxSizeCache < 1L)
				{
					return 500L;
				}

				return this.m_MaxSizeCache;
			}
			set
			{
				this.m_MaxSizeCache = value;
			}
		}
		[XmlAttribute]
		public int CacheLiveTime
		{
			get
			{
				// Same fallback rule: 0 or a negative value reads as 60.
				if (this.m_CacheLiveTime < 1)
				{
					return 60;
				}

				return this.m_CacheLiveTime;
			}
			set
			{
				this.m_CacheLiveTime = value;
			}
		}

		[XmlAttribute]
		public int CheckCacheInterval
		{
			get
			{
				// 0 or a negative value reads as 10.
				if (this.m_CheckCacheInterval < 1)
				{
					return 10;
				}

				return this.m_CheckCacheInterval;
			}
			set
			{
				this.m_CheckCacheInterval = value;
			}
		}

		[XmlAttribute]
		public DateTime LastCheckCache;

		[XmlAttribute]
		public int ProfileLiveTime
		{
			get
			{
				// 0 or a negative value reads as 10.
				if (this.m_ProfileLiveTime < 1)
				{
					return 10;
				}

				return this.m_ProfileLiveTime;
			}
			set
			{
				this.m_ProfileLiveTime = value;
			}
		}

		[XmlAttribute]
		public DateTime LastCheckProfile;

		[XmlAttribute]
		public bool MD5FileContent;

		public EngineConfig Engine;

		#endregion

		#region StaticMethods

		public void Save(string registryPath)
		{
			try
			{
				// The InstallationFolder registry value is used directly as the file path. If the
				// lookup fails, the path is an empty string, and the FileStream constructor throws
				// on it.
				var pathConfigurationFile = GetConfigurationFilePath(registryPath);
				// Serializes concurrent Save calls on this instance, so one call cannot read the
				// password while another has it encrypted.
				lock (this.m_locker)
				{
					// The password is encrypted in place for the write and put back afterwards, so
					// this instance keeps the plain text and a second Save does not encrypt twice.
					string plainPassword = this.Engine.ProxyPassword;
					if (this.Engine.ProxyPassword != "")
						this.Engine.ProxyPassword = ECUtilities.EncryptStringToBytes_Aes(this.Engine.ProxyPassword, "AES_KEY_PLACEHOLDER", "AES_IV_PLACEHOLDER");
					try
					{
						// FileMode.Create truncates an existing file, so the whole configuration
						// is rewritten on each save.
						using (var fs = new FileStream(pathConfigurationFile, FileMode.Create))
						{
							new XmlSerializer(typeof(ServerConfiguration)).Serialize(fs, this);
						}
					}
					finally
					{
						this.Engine.ProxyPassword = plainPassword;
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public static ServerConfiguration Load(string registryPath)
		{
			try
			{
				var configurationFilePath = GetConfigurationFilePath(registryPath);
				// A missing registry value or an absent file ends here with an ArgumentException
				// rather than a file-not-found error.
				if (string.IsNullOrEmpty(configurationFilePath) || !File.Exists(configurationFilePath))
				{
					throw new System.ArgumentException("Parameter cannot be null");
				}

				using (FileStream fs = new FileStream(configurationFilePath, FileMode.Open, FileAccess.Read))
				{
					var config = new XmlSerializer(typeof(ServerConfiguration)).Deserialize(fs) as ServerConfiguration;
					// After this step the returned object holds the plain password, which is the
					// form Save expects to encrypt.
					config.Engine.ProxyPassword = ECUtilities.DecryptStringFromBytes_Aes(config.Engine.ProxyPassword, "AES_KEY_PLACEHOLDER", "AES_IV_PLACEHOLDER");
					return config;
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public static string GetConfigurationFilePath(string registryPath)
		{
			string result;
			try
			{
				// OpenSubKey returns null for a missing key, and GetValue on it then throws. The
				// catch turns that, or a missing value, into "".
				RegistryKey rk = Registry.LocalMachine;
				rk = rk.OpenSubKey(registryPath);
				var valueRegistry = rk.GetValue("InstallationFolder");
				result = valueRegistry.ToString();
			}
			catch
			{
				result = "";
			}
			return result;
		}

		public void LoadFromInstanceConfiguration(InstanceConfigurationTaskModel configuration, bool isFromTask = false)
		{
			try
			{
				Engine.IdRegisterLicense = configuration.IdRegisterLicense;
				Engine.Host = configuration.HostEngine;
				Engine.IPHost = configuration.IPHostEngine;
				Engine.Port = configuration.PortEngine;
				Engine.ForceSSL = configuration.ForceSSL;
				// IgnoreSSLErrors true gives ValidateCertificate false.
				Engine.ValidateCertificate = !configuration.IgnoreSSLErrors;

				// From a task, only the license, host, port and SSL settings change, and proxy
				// settings keep their current values. The proxy password is never taken from the
				// model here.
				if (isFromTask)
					return;

				Engine.ProxyHost = configuration.ProxyHost;
				Engine.ProxyPort = configuration.ProxyPort;
				Engine.ProxyUserName = configuration.ProxyUsername;
				Engine.ProxySSL = configuration.ProxySSL;
				Engine.UseProxy = configuration.UseProxy;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// This returns null on failure.
		/// </summary>
		public InstanceConfigurationTaskModel ToConfigurationTaskModel(ServerConfiguration configuration)
		{
			try
			{
				// Reads from the configuration argument, not from this instance. The password
				// copied is whatever that object holds in memory, which is plain text after Load.
				var conf = new InstanceConfigurationTaskModel();
				conf.IdRegisterLicense = configuration.Engine.IdRegisterLicense;
				conf.HostEngine = configuration.Engine.Host;
				conf.IPHostEngine = configuration.Engine.IPHost;
				conf.PortEngine = configuration.Engine.Port;
				conf.ForceSSL = configuration.Engine.ForceSSL;
				conf.IgnoreSSLErrors = !configuration.Engine.ValidateCertificate;

				conf.ProxyHost = configuration.Engine.ProxyHost;
				conf.ProxyPort = configuration.Engine.ProxyPort;
				conf.ProxyUsername = configuration.Engine.ProxyUserName;
				conf.ProxyPassword = configuration.Engine.ProxyPassword;
				conf.ProxySSL = configuration.Engine.ProxySSL;
				conf.UseProxy = configuration.Engine.UseProxy;
				return conf;
			}
			catch (Exception)
			{
				// A null argument or a null Engine throws on the first copy and ends here.
				return null;
			}
		}

		#endregion

		#region Methods

		#region Constructors

		public ServerConfiguration()
		{
			// XmlSerializer calls this constructor before it fills attributes. A file without
			// LastCheckCache or LastCheckProfile therefore keeps DateTime.MinValue, and Engine
			// exists even without an Engine element.
			this.LastCheckCache = DateTime.MinValue;
			this.LastCheckProfile = DateTime.MinValue;
			this.Engine = new EngineConfig();
		}

		#endregion

		#endregion

		#region Fields

		/// <summary>
		/// Used only by Save; as a private field it is not serialized.
		/// </summary>
		private readonly object m_locker = new object();
		/// <summary>
		/// As a public field it is serialized as a list of child elements.
		/// </summary>
		public List<SiteConfig> sites = new List<SiteConfig>();

		private long m_MaxSizeCache;

		private int m_CacheLiveTime;

		private int m_CheckCacheInterval;

		private int m_ProfileLiveTime;

		#endregion
	}
}
