namespace Profile.Properties
{
    using System;

    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
    public sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance;

		public static Settings Default
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return Settings.defaultInstance;
			}
		}

		[global::System.Configuration.DefaultSettingValue("True"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool SeletedFilesManually
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["SeletedFilesManually"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["SeletedFilesManually"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool AutoCloseWindowOnSuccessCheckBox
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["AutoCloseWindowOnSuccessCheckBox"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["AutoCloseWindowOnSuccessCheckBox"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("True"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool NeedConfirmSendMail
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["NeedConfirmSendMail"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["NeedConfirmSendMail"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool WriteLogFileCheckBox
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["WriteLogFileCheckBox"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["WriteLogFileCheckBox"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool DeleteComments
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["DeleteComments"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["DeleteComments"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool ApplyReviews
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["ApplyReviews"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ApplyReviews"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool ShowProgressWindow
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["ShowProgressWindow"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ShowProgressWindow"] = value;
			}
		}

        [global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public System.Collections.Generic.List<string> AuthToken
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (System.Collections.Generic.List<string>)this["AuthToken"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["AuthToken"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue(""), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string HardwareId
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["HardwareId"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["HardwareId"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("localhost"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string EngineHost
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["EngineHost"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["EngineHost"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("11011"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string EnginePort
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["EnginePort"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["EnginePort"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool UseProxy
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["UseProxy"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["UseProxy"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue(""), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string ProxyHost
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["ProxyHost"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ProxyHost"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue(""), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string ProxyPort
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["ProxyPort"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ProxyPort"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue(""), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string ProxyUser
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["ProxyUser"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ProxyUser"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue(""), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string ProxyPassword
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["ProxyPassword"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ProxyPassword"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("D5F45236"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string IdRegisterLicense
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["IdRegisterLicense"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["IdRegisterLicense"] = value;
			}
		}

		[global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public global::RequestResponseModels.RequestResponseModels.ProfileResponseModel Profile
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (global::RequestResponseModels.RequestResponseModels.ProfileResponseModel)this["Profile"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["Profile"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool ValidateCertificate
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["ValidateCertificate"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ValidateCertificate"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool useSSL
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["useSSL"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["useSSL"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool isRegistered
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["isRegistered"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["isRegistered"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool ProfileChanged
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["ProfileChanged"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ProfileChanged"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool ProxySSL
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["ProxySSL"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["ProxySSL"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("0"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public int CacheLiveTime
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (int)this["CacheLiveTime"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["CacheLiveTime"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("Memory"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public string CacheType
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (string)this["CacheType"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["CacheType"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("0"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public int CheckCacheInterval
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (int)this["CheckCacheInterval"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["CheckCacheInterval"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("0"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public long MaxSizeCache
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (long)this["MaxSizeCache"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["MaxSizeCache"] = value;
			}
		}

		[global::System.Configuration.DefaultSettingValue("False"), global::System.Diagnostics.DebuggerNonUserCode, global::System.Configuration.UserScopedSetting]
		public bool MD5FileContent
        {
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
            {
				return (bool)this["MD5FileContent"];
			}
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
            {
				this["MD5FileContent"] = value;
			}
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Settings() : base()
        {
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		static Settings()
        {
            Settings.defaultInstance = (Settings)global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings());
        }
    }
}
