/*
 * Backs a WPF user control that edits a profile held on an engine, and the control binds to itself
 * as its own data context. Loading runs on a worker thread: it disables the Save, Cancel and Apply
 * buttons, fetches the profile through ConfigManager, caches its connection details and sets
 * IsConfigurationDirty from the result, then re-enables the buttons. Saving skips the engine when
 * nothing is dirty unless a close is forced; otherwise it writes instance-specific settings before
 * sending the profile. Templates are registered and removed through the engine, and a template
 * whose call fails is dropped from TemplatesRaw, which raises change notifications for Templates.
 */
using Microsoft.VisualBasic;
using Profile.Model;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Resources;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Cryptography.X509Certificates;
using System.ServiceProcess;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media.Animation;
using System.Xaml;
using MetashieldConfiguration;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

namespace Profile.Pages
{
    /// <summary>
    /// Interaction logic for ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// These connection details are copied from ConfigManager only after the profile has been
        /// retrieved, so they match the engine that supplied Profile.
        /// </summary>
        private string connectionString;
        private WebProxy proxy;
        private bool validateCertificate;
        /// <summary>
        /// SaveInstanceSpecificSettings checks these instance flags in this order and saves
        /// settings only for the first one that is true.
        /// </summary>
        private bool isFileserverInstance;
        private bool isOutlookInstance;
        private bool isSharepointOrIisGeneralInstance;

        private static readonly object _uiRefreshLock = new object();
        private Properties.Settings settings;
        /// <summary>
        /// Copied into settings.ProfileChanged each time instance-specific settings are saved.
        /// </summary>
        private bool hasProfileChanged;

        #region Word Macro Events and Methods
        private ObservableCollection<TemplateResponseModel> _templatesRaw;
        private string _machineId;
        private string _license;
        private bool refreshingProfile;
        private bool refreshingTemplates;
        private bool loadingEngineConfiguration;
        private bool testingEngineConnection;
        private bool engineConfigurationDirty;

        public ProfileEditControl()
        {
            settings = Properties.Settings.Default;
            _templatesRaw = new ObservableCollection<TemplateResponseModel>();

            InitializeComponent();

            this.Loaded += SetSettings;

            // The setter subscribes the new collection so that its changes raise Templates. The
            // handler below adds a second subscription that also raises TemplatesRaw.
            TemplatesRaw = new ObservableCollection<TemplateResponseModel>();
            TemplatesRaw.CollectionChanged += (s, e) =>
            {
                RaisePropertyChanged("Templates");
                RaisePropertyChanged("TemplatesRaw");
            };

            // Binding the control to itself lets the XAML bind directly to Templates, TemplatesRaw
            // and the other properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Raised when profile has been saved on engine successfully and the state
        /// of the configuration is no longer dirty.
        /// </summary>
        public event EventHandler SettingsSavedOnEngine;
        private void OnSettingsSavedOnEngine()
        {
            // Copying the delegate first means an unsubscribe on another thread, between the null
            // check and the call, cannot leave it null. LoadSettings raises this event from a
            // worker thread, so handlers run off the UI thread in that case.
            var handler = SettingsSavedOnEngine;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        private void LoadSettings()
        {
            Dispatcher.Invoke(() =>
            {
                // The buttons stay disabled until loading finishes, so no save or apply runs
                // against a profile that is still being fetched.
                btnSave.IsEnabled = btnCancel.IsEnabled = btnApply.IsEnabled = false;
            });

            // ContinueWith re-enables the buttons whether the task finished normally or threw.
            Task.Run(async () =>
            {
                ProfileResponseModel profile;
                var profileRetrieved = ConfigManager.Instance.RetrieveProfileFromEngine(out profile);
                // Profile is set even when retrieval fails, to whatever the out parameter holds.
                Profile = profile;

                if (profileRetrieved)
                {
                    connectionString = ConfigManager.Instance.EngineConnectionString;
                    proxy = ConfigManager.Instance.EngineProxy;
                    validateCertificate = ConfigManager.Instance.ValidateCertificate;

                    IsConfigurationDirty = false;

                    OnSettingsSavedOnEngine();
                }
                else
                {
                    // A failed retrieval marks the configuration dirty, so a later SaveSettings
                    // goes on to the engine instead of returning early.
                    IsConfigurationDirty = true;
                }
            }).ContinueWith(_ => { Dispatcher.Invoke(() => { btnSave.IsEnabled = btnCancel.IsEnabled = btnApply.IsEnabled = true; }); }
            );
        }

        private async Task SaveSettings(bool showSavedMessage, bool forceClose)
        {
            // Example: when nothing is dirty and forceClose is false, the method returns here. It
            // shows the warning only if showSavedMessage is true and still raises
            // SettingsSavedOnEngine. With forceClose true it always goes on to save.
            if(!IsConfigurationDirty && !forceClose)
            {
                if(showSavedMessage)
                {
                    MessageBox.Show(Properties.Resources.WarnNoProfileChange, String.Empty, MessageBoxButtons.OK);
                }

                OnSettingsSavedOnEngine();

                return;
            }

            // Local instance settings are written before the profile is sent to the engine.
            SaveInstanceSpecificSettings();

            SaveChangesOnEngine(Profile, showSavedMessage);
        }

        private void SaveInstanceSpecificSettings()
        {
            settings.ProfileChanged = hasProfileChanged;

            // The tab is read on the UI thread, as UpdateProfileData calls this from a worker.
            if (this.tabInstanceSpecific != null &&
                Dispatcher.Invoke(() => this.tabInstanceSpecific.IsEnabled))
            {
                if (isFileserverInstance)
                {
                    // Each save runs through the Dispatcher, so it touches the controls on the UI
                    // thread.
                    Dispatcher.Invoke(SaveFileServerSettings);
                }
                else if (isOutlookInstance)
                {
                    Dispatcher.Invoke(SaveOutlookSettings);
                }
                else if (isSharepointOrIisGeneralInstance)
                {
                    Dispatcher.Invoke(SaveSharepointSettings);
                }
            }
        }

        private void GetHardwareId()
        {
            try
            {
                string idString = HardwareId.Value();

                // A blank or whitespace id leaves settings, MachineID and the configuration
                // unchanged.
                if (!String.IsNullOrWhiteSpace(idString))
                {
                    if (settings != null)
                    {
                        settings.HardwareId = idString;
                    }

                    MachineID = idString;
                    // The id shown is the one the engine calls send as ComputerId.
                    MetaConfig.Instance.CommonProperties.Machine.HardwareId = idString;
                }
            }
            catch (Exception ex)
            {
                // The failure is shown to the user and logged, and the earlier id values are kept.
                MessageBox.Show("Die lokale Gerätekennung kann nicht abgefragt werden!", string.Empty, MessageBoxButtons.OK);
                TraceLog.Instance.TraceError(string.Format(Properties.Resources.LoggingUIThreadException, ex.Message));
            }
        }

        /// <summary>
        /// Returns true when SaveServerData succeeds. Exceptions from SaveServerData are not caught
        /// here and reach the caller.
        /// </summary>
        private async Task<bool> SetTemplateOnEngine(TemplateResponseModel template)
        {
            // Registration goes through SaveServerData and removal through RemoveServerData.
            if (await SaveServerData(template))
            {
                return true;
            }
            else
            {
                // If a registration fails, we need to remove the template from the list
                if (this.TemplatesRaw.Contains(template))
                {
                    // Removing the template raises CollectionChanged, which refreshes the
                    // Templates binding.
                    TemplatesRaw.Remove(template);
                }
                return false;
            }
        }

        private async Task<bool> RemoveTemplateOnEngine(TemplateResponseModel template)
        {
            // Unlike SetTemplateOnEngine, this method treats any exception as a failed call: it
            // drops the template from TemplatesRaw and returns false.
            try
            {
                if (await RemoveServerData(template))
                {
                    return true;
                }
                else
                {
                    // If a registration fails, we need to remove the template from the list
                    if (this.TemplatesRaw.Contains(template))
                    {
                        TemplatesRaw.Remove(template);
                    }
                    return false;
                }
            }
            catch
            {
                // If a registration fails, we need to remove the template from the list
                if (this.TemplatesRaw.Contains(template))
                {
                    TemplatesRaw.Remove(template);
                }
                return false;
            }
        }
        #endregion Word Macro Events and Methods

        /// <summary>
        /// Filled by LoadSettings and sent to the engine by SaveSettings. After a failed retrieval
        /// it holds whatever the retrieval returned.
        /// </summary>
        public ProfileResponseModel Profile { get; set; }

        public List<ObservableGroup> ExtensionGroups { get; set; }

        /// <summary>
        /// Replacing the collection raises change notifications, and changes to the new collection
        /// refresh Templates (an iterator, which the templates tab shows) as the first one does.
        /// </summary>
        public ObservableCollection<TemplateResponseModel> TemplatesRaw
        {
            get
            {
                return _templatesRaw;
            }
            set
            {
                // The value must not be null, because the next line subscribes to it. Handlers on
                // the replaced collection stay attached.
                _templatesRaw = value;
                _templatesRaw.CollectionChanged += (s, e) => RaisePropertyChanged("Templates");
                RaisePropertyChanged("Templates");
                RaisePropertyChanged("TemplatesRaw");
            }
        }

        /// <summary>
        /// A plain auto property with no change notification. LoadSettings sets it from the
        /// retrieval result, and SaveSettings reads it to decide whether to call the engine.
        /// </summary>
        public bool IsConfigurationDirty { get; set; }

        public ProfileResponseModel GetProfile()
        {
            // Returns null when UpdateProfileFromData returns false, so callers get Profile only
            // after that call succeeds.
            if(!UpdateProfileFromData())
            {
                return null;
            }
            return this.Profile;
        }
    }
}
