/*
 * A WPF control for editing the cache settings kept in MetaConfig.Instance.IIS. When
 * initialization finishes, its handler loads those settings into string and bool properties with
 * loadingConfiguration set, so loading neither marks the control dirty nor writes anything back.
 * Later edits mark the control dirty and raise PropertyChanged, which copies all values into the
 * shared configuration whenever every field passes validation. Validation (IDataErrorInfo)
 * requires the three numeric text fields to parse as UInt16 values of at least 1. Save validates,
 * copies, persists the configuration and clears the dirty flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using MetashieldConfiguration;
using LenguageResources;
using System.Windows.Input;

namespace Profile.Controls
{
    public partial class SharepointSettings : UserControl, INotifyPropertyChanged, IDataErrorInfo
    {
        #region Attributes

        /// <summary>
        /// True only inside the Initialized handler; while it is set, setters skip the dirty flag
        /// and CopyValuesToConfig writes nothing.
        /// </summary>
        private bool loadingConfiguration;
        #endregion

        #region Accesors

        private bool _IsConfigurationDirty;
        /// <summary>
        /// Raises no change notification. The setters set it to true only outside loading, and only
        /// Save sets it back to false.
        /// </summary>
        public bool IsConfigurationDirty
        {
            get
            {
                return _IsConfigurationDirty;
            }
            set
            {
                _IsConfigurationDirty = value;
            }
        }


        private string _cacheType;
        public string CacheType
        {
            get
            {
                return _cacheType;
            }
            set
            {
                // Assigning an equal value does nothing, so it neither marks the control dirty nor
                // triggers a copy into the configuration.
                if (_cacheType != value)
                {
                    _cacheType = value;
                    if (!loadingConfiguration)
                        IsConfigurationDirty = true;
                    RaisePropertyChanged("CacheType");
                }
            }
        }



        private string _memoryLimit;
        public string MemoryLimit
        {
            get
            {
                return _memoryLimit;
            }
            set
            {
                if (_memoryLimit != value)
                {
                    _memoryLimit = value;
                    if (!loadingConfiguration)
                        IsConfigurationDirty = true;
                    RaisePropertyChanged("MemoryLimit");
                }
            }
        }


        private string _expirationTime;
        public string ExpirationTime
        {
            get
            {
                return _expirationTime;
            }
            set
            {
                if (_expirationTime != value)
                {
                    _expirationTime = value;
                    if (!loadingConfiguration)
                        IsConfigurationDirty = true;
                    RaisePropertyChanged("ExpirationTime");
                }
            }
        }



        private string _pollingInterval;
        public string PollingInterval
        {
            get
            {
                return _pollingInterval;
            }
            set
            {
                if (_pollingInterval != value)
                {
                    _pollingInterval = value;
                    if (!loadingConfiguration)
                        IsConfigurationDirty = true;
                    RaisePropertyChanged("PollingInterval");
                }
            }
        }


        private bool _hashContent;
        public bool HashContent
        {
            get
            {
                return _hashContent;
            }
            set
            {
                // Same pattern as the text properties: store, mark dirty unless loading, then
                // notify.
                if (value != _hashContent)
                {
                    _hashContent = value;
                    if (!loadingConfiguration)
                        IsConfigurationDirty = true;
                    RaisePropertyChanged("HashContent");
                }
            }
        }

        private bool _writeLogCache;
        public bool WriteLogCache
        {
            get { return _writeLogCache; }
            set
            {
                if (value != _writeLogCache)
                {
                    _writeLogCache = value;
                    if (!loadingConfiguration)
                        IsConfigurationDirty = true;
                    RaisePropertyChanged("WriteLogCache");
                }
            }
        }
        #endregion

        #region Methods
        public void Save()
        {
            // Any invalid field aborts before the configuration is touched, so nothing is copied
            // or persisted.
            if (!string.IsNullOrEmpty(Error))
                throw new Exception("CONFIGURATION_ERROR");

            CopyValuesToConfig();
            // Persists the shared configuration, which RaisePropertyChanged may already have
            // updated piece by piece.
            MetaConfig.Instance.Save();
            IsConfigurationDirty = false;
        }

        void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the incoming text is tested. A non-digit such as "a" is
            // marked handled, which keeps it out of the text box.
            bool isDigit = Char.IsDigit(e.Text, e.Text.Length - 1);
            if (!isDigit)
                e.Handled = true;
        }
        #region IDataErrorInfo Members

        public string Error
        {
            // Passing null makes the indexer check all three fields at once, so an empty result
            // means the whole form is valid.
            get { return this[null]; }
        }

        public string this[string name]
        {
            get
            {
                string result = string.Empty;

                // A null name selects every check below. Each failing field appends another copy
                // of the message, so two bad fields yield it twice.
                if (name == null || name == "MemoryLimit")
                {
                    UInt16 valor;
                    // Empty text, "-5" or "70000" (above 65535) fail TryParse. "0" parses but
                    // fails the "at least 1" test.
                    if (MemoryLimit == null || !UInt16.TryParse(MemoryLimit, out valor) || valor < 1)
                        result += LenguageResources.Language.OPTION_NOT_VALID;
                }

                if (name == null || name == "ExpirationTime")
                {
                    ushort valor;
                    if (ExpirationTime == null || !UInt16.TryParse(ExpirationTime, out valor) || valor < 1)
                        result += LenguageResources.Language.OPTION_NOT_VALID;
                }

                if (name == null || name == "PollingInterval")
                {
                    ushort valor;
                    if (PollingInterval == null || !UInt16.TryParse(PollingInterval, out valor) || valor < 1)
                        result += LenguageResources.Language.OPTION_NOT_VALID;
                }

                return result;
            }
        }
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            // With no listener attached, neither the event nor the copy into the configuration
            // happens.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                // Every change is written straight into the shared configuration, before Save is
                // called, but only when something listens to PropertyChanged and all fields pass
                // validation. Without a bound view the values reach the configuration only through Save.
                if (string.IsNullOrEmpty(Error))
                    CopyValuesToConfig();
            }
        }

        /// <summary>
        /// Maps the control's properties onto MetaConfig.Instance.IIS fields, parsing the numeric
        /// texts into long and int.
        /// </summary>
        private void CopyValuesToConfig()
        {
            var config = MetaConfig.Instance.IIS;

            // The Initialized handler's setter calls reach this method through
            // RaisePropertyChanged. The guard keeps those loads from being written back.
            if (!loadingConfiguration)
            {
                config.CacheType = CacheType;

                // Empty text leaves the stored value untouched. Both callers copy only text that
                // passed validation, which fits in a UInt16, so long.Parse and int.Parse below
                // cannot overflow.
                if (!string.IsNullOrEmpty(MemoryLimit))
                    config.MaxSizeCache = long.Parse(MemoryLimit);

                if (!string.IsNullOrEmpty(ExpirationTime))
                    config.CacheLiveTime = int.Parse(ExpirationTime);


                config.MD5FileContent = HashContent;

                if (!string.IsNullOrEmpty(PollingInterval))
                    config.CheckCacheInterval = int.Parse(PollingInterval);

                config.CacheLog = WriteLogCache;
            }
        }
        #endregion
        #endregion

        #region Initialization

        public SharepointSettings()
        {
            // Starting from empty strings rather than null means the numeric copies below are
            // skipped until real values are loaded.
            _memoryLimit = string.Empty;
            _expirationTime = String.Empty;
            _pollingInterval = String.Empty;
            _cacheType = string.Empty;

            // Subscribed before InitializeComponent so the handler is in place when initialization
            // completes. It relies on cmbCacheType, which the markup creates.
            Initialized += delegate
            {
                loadingConfiguration = true;
                // Pairs each stored cache-type code with a localized label for the combo box.
                cmbCacheType.ItemsSource = new Dictionary<string, string>
				{
					{"M", LenguageResources.Language.Memory}, 
					{"D", LenguageResources.Language.Disk}
				};

                CacheType = MetaConfig.Instance.IIS.CacheType;
                MemoryLimit = MetaConfig.Instance.IIS.MaxSizeCache.ToString();

                PollingInterval = MetaConfig.Instance.IIS.CheckCacheInterval.ToString();
                ExpirationTime = MetaConfig.Instance.IIS.CacheLiveTime.ToString();
                HashContent = MetaConfig.Instance.IIS.MD5FileContent;
                WriteLogCache = MetaConfig.Instance.IIS.CacheLog;
                // From here on, every property change counts as a user edit.
                loadingConfiguration = false;
            };

            // Set before the markup loads, so its bindings resolve against this control's own
            // properties.
            DataContext = this;
            InitializeComponent();
        }
        #endregion

    }
}
