using MetashieldConfiguration;
using Microsoft.VisualBasic;
using Profile.Properties;
using RequestResponseModels;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Navigation;

namespace Profile.Pages
{
    /// <summary>
    /// Interaction logic for ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        public string MachineID
        {
            // Each read resyncs from settings, so a value assigned through the setter only lasts
            // until the next get if it differs from settings.MachineID.
            get => _machineId == null || !_machineId.Equals(settings.MachineID) ? _machineId = settings.MachineID : _machineId;
            set
            {
                _machineId = value;
                RaisePropertyChanged("MachineID");
            }
        }

        public string License
        {
            get => _license;
            set
            {
                _license = value;
                RaisePropertyChanged("License");
            }
        }

        private async Task UpdateVisualRegisterData()
        {
            bool isRegistered = await this.isRegistered();
            UpdateVisualRegisterData(isRegistered);
        }

        private void UpdateVisualRegisterData(bool isRegistered)
        {
            // Invoke marshals to the UI thread, so this is safe to call from an await continuation
            // on a worker thread.
            this.Dispatcher.Invoke(() =>
            {
                txtID.IsEnabled = btnRegister.IsEnabled = !isRegistered;
            });
        }

        private async void btnAddLicense_Click(object sender, RoutedEventArgs e)
        {
            // Assigning through the property raises PropertyChanged so bound controls show the new
            // licence.
            License = await Engine.GetLicenseFromIDAsync(MachineID);
        }
        
        private void btnClipboard_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(this.txtMachineID.Text);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        private async Task<bool> isRegistered()
        {
            // The server response is written to settings and saved before the check, so even error
            // sentinels get persisted as the stored licence.
            License = settings.License = await Engine.GetRegistrationInfoAsync(MachineID);
            settings.Save();
            // Any response other than the three sentinel values counts as registered, so an
            // unexpected server string would be read as a valid licence.
            return License != Engine.Response.ERROR && License != Engine.Response.FALSE && License != Engine.Response.NO_SERVER_CONNECTION;
        }

        private async void btnEditTemplate_Click(object sender, RoutedEventArgs e)
        {
            await Engine.ModifyTemplateAsync("sdg gdfdf", "fgdg fgf", "ojgpiejgpwj");
            await RefreshTemplates();
            await RefreshProfile();
        }

        private async void btnRemoveTemplate_Click(object sender, RoutedEventArgs e)
        {
            await Engine.RemoveTemplateAsync("sdg gdfdf");
            await RefreshTemplates();
            await RefreshProfile();
        }

        private async void btnNewTemplate_Click(object sender, RoutedEventArgs e)
        {
            await Engine.CreateTemplateAsync("sdg gdfdf", "fgdg fgf", "ojgpiejgpwj");
            await RefreshTemplates();
            await RefreshProfile();
        }

        private async void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            await RefreshProfile();
        }

        private async Task RefreshTemplates()
        {
            await this.Dispatcher.Invoke(async () =>
            {
            });
        }

        private async Task RefreshProfile()
        {
            string profile = await Engine.GetConfigurationAsync();
            this.Dispatcher.Invoke(() =>
            {
            });
        }

        private void LoadEngineConfiguration()
        { }

        private void SaveEngineConfiguration(bool autoRegister)
        { }

        private async void btnTestConnection_Click(object sender, RoutedEventArgs e)
        {
            bool result = await Engine.TestConnectionAsync();
            if(result)
                UpdateVisualRegisterData();
            // Runs before the awaited registration check (which is not awaited here) finishes, so
            // UpdateVisualRegisterData may later overwrite these enabled states with the
            // registration result.
            txtID.IsEnabled = btnRegister.IsEnabled = !result;
            RefreshProfile();
        }

        private void btnUnregister_Click(object sender, RoutedEventArgs e)
        {
            // Disabled to block repeated clicks; nothing in this handler re-enables it.
            btnRemoveLicense.IsEnabled = false;
            this.Dispatcher.Invoke(async () =>
            {
                await Engine.RemoveLicense();
                // The licence is cleared only in memory; the following registration check
                // overwrites and saves settings.License anyway.
                settings.License = "";
                await UpdateVisualRegisterData();
            });
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            // Disabled first so a second click cannot start another registration;
            // UpdateVisualRegisterData re-enables it only if the machine is not registered.
            btnRegister.IsEnabled = false;
            // The ID text is captured on the UI thread before the dispatched lambda runs, so later
            // edits to the box do not affect this registration.
            string idRegisterLicense = this.txtID.Text;
            this.Dispatcher.Invoke(async () =>
            {
                await Engine.RegisterLicense((string)btnRegister.Tag, idRegisterLicense);
                await UpdateVisualRegisterData();
            });
        }

        private static string GetOSFriendlyName()
        {
            string result = string.Empty;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            // Only the first WMI row is used; with no rows the result stays an empty string.
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                break;
            }
            return result;
        }

        private void Engine_ConfigurationChanged(object sender, RoutedEventArgs e)
        {
            // Changes raised while the configuration is being loaded do not mark it dirty.
            if (!loadingEngineConfiguration)
                IsConfigurationDirty = engineConfigurationDirty = true;
        }

        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the composed text is checked, so a multi-character
            // composition passes if it ends in a digit.
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        private void LoadConnectionString()
        {
            connectionString = string.Format("Profile.Properties.Settings.MetaShieldConnectionString", Path.GetDirectoryName(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)));
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// RaisePropertyChanged event handling
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // No subscribers means nothing is bound yet, so there is nothing to notify.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
