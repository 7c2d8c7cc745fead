/*
 * Event handlers and bound properties for a WPF profile editor covering licence registration,
 * template buttons and the engine connection tab. The engine fields are copied from the shared
 * MetaConfig instance into the controls by LoadEngineConfiguration and written back by
 * SaveEngineConfiguration. While loading, a flag stops Engine_ConfigurationChanged from marking
 * the tab dirty. Work that may be slow runs on the thread pool, and the code goes back through the
 * Dispatcher before it touches controls.
 */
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
            // until the next get if it differs from settings.HardwareId.
            get => _machineId == null || !_machineId.Equals(settings.HardwareId) ? _machineId = settings.HardwareId : _machineId;
            set
            {
                _machineId = value;
                // Bindings that re-read the value go through the getter, so they see
                // settings.HardwareId whenever the assigned value differs from it.
                RaisePropertyChanged("MachineID");
            }
        }

        public string License
        {
            // The licence entered here is the instance's stored licence.
            get => MetaConfig.Instance.License;
            set
            {
                // This only changes the shared instance in memory; nothing in this setter calls
                // MetaConfig.Instance.Save.
                MetaConfig.Instance.License = value;
                RaisePropertyChanged("License");
            }
        }

        /// <summary>
        /// Marshals to the UI thread, so workers may call it; for example, isRegistered true
        /// disables both the ID box and the register button.
        /// </summary>
        private void UpdateVisualRegisterData(bool isRegistered)
        {
            this.Dispatcher.Invoke(() =>
            {
                txtID.IsEnabled = btnRegister.IsEnabled = !isRegistered;
            });
        }

        private async void btnAddLicense_Click(object sender, RoutedEventArgs e)
        {
            // Sends the licence typed in txtLicense (bound to License) to the engine.
            AddLicense();
        }
        
        private void btnClipboard_Click(object sender, RoutedEventArgs e)
        {
            // Copies whatever the machine ID box shows at the moment of the click.
            System.Windows.Clipboard.SetText(this.txtMachineID.Text);
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            // Marking the event handled stops the hyperlink from also navigating inside the host
            // after the link has been opened externally.
            e.Handled = true;
        }

        private async void btnEditTemplate_Click(object sender, RoutedEventArgs e)
        {
            // The template action runs first, then templates and the profile are reloaded in that
            // order, each awaited before the next.
            OnClickEditTemplate(sender, e);
            await RefreshTemplates();
            await RefreshProfile();
        }

        private async void btnRemoveTemplate_Click(object sender, RoutedEventArgs e)
        {
            OnClickRemoveTemplate(sender, e);
            await RefreshTemplates();
            await RefreshProfile();
        }

        private async void btnNewTemplate_Click(object sender, RoutedEventArgs e)
        {
            modifyTemplates_Click(sender, e);
            await RefreshTemplates();
            await RefreshProfile();
        }

        private async void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles, so selections in lists or combo boxes inside the tabs also
            // reach this handler and reload the profile.
            await RefreshProfile();
        }

        private async Task RefreshProfile()
        {
            // RefreshData runs on the thread pool; painting is marshalled back because only the UI
            // thread may touch the controls.
            await Task.Run(RefreshData);
            this.Dispatcher.Invoke(() =>
            {
                PaintUiFromData();
            });
        }

        /// <summary>
        /// Shows the engine connection kept in the instance's configuration on the engine tab.
        /// </summary>
        private void LoadEngineConfiguration()
        {
            var engine = MetaConfig.Instance.CommonProperties.EngineConnection;
            // The assignments below raise change events, and this flag makes
            // Engine_ConfigurationChanged ignore them; afterwards the tab matches the
            // configuration, so it is not dirty.
            loadingEngineConfiguration = true;
            txtHost.Text = engine.Host;
            txtPort.Text = engine.Port.ToString();
            chkForceSSL.IsChecked = engine.UseSSL;
            chkValidateCertificate.IsChecked = engine.ValidateCertificate;
            chkUseProxy.IsChecked = engine.UseProxy;
            txtProxyHost.Text = engine.ProxyHost;
            txtProxyPort.Text = engine.ProxyPort.ToString();
            chkProxySSL.IsChecked = engine.ProxySSL;
            txtProxyUsername.Text = engine.ProxyUsername;
            // A missing proxy password is shown as an empty box.
            txtProxyPassword.Password = engine.ProxyPassword ?? string.Empty;
            txtID.Text = engine.IdRegisterLicense;
            loadingEngineConfiguration = false;
            engineConfigurationDirty = false;
        }

        /// <summary>
        /// Keeps the engine tab's values in the instance's configuration; the controls are read on
        /// the UI thread, so it may be called from a worker.
        /// </summary>
        private void SaveEngineConfiguration(bool autoRegister)
        {
            var engine = MetaConfig.Instance.CommonProperties.EngineConnection;
            // Invoke blocks until the UI thread has copied every field, so Save below writes the
            // new values.
            Dispatcher.Invoke(() =>
            {
                engine.Host = txtHost.Text;
                // Text that does not parse as a ushort keeps the previous port; for example,
                // "70000" is above 65535 and leaves engine.Port unchanged, and so does an empty
                // box.
                engine.Port = ushort.TryParse(txtPort.Text, out ushort port) ? port : engine.Port;
                engine.UseSSL = chkForceSSL.IsChecked == true;
                engine.ValidateCertificate = chkValidateCertificate.IsChecked == true;
                engine.UseProxy = chkUseProxy.IsChecked == true;
                engine.ProxyHost = txtProxyHost.Text;
                engine.ProxyPort = ushort.TryParse(txtProxyPort.Text, out ushort proxyPort) ? proxyPort : engine.ProxyPort;
                engine.ProxySSL = chkProxySSL.IsChecked == true;
                engine.ProxyUsername = txtProxyUsername.Text;
                engine.ProxyPassword = txtProxyPassword.Password;
                engine.IdRegisterLicense = txtID.Text;
            });
            MetaConfig.Instance.Save();
            // The dirty flag is cleared only after Save has returned without throwing.
            engineConfigurationDirty = false;
            // Later engine calls go to the address just kept.
            LoadConnectionString();
        }

        private void btnUnregister_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled at once, before the worker starts, so a second click cannot
            // start another unregister.
            btnRemoveLicense.IsEnabled = false;
            this.Dispatcher.Invoke(async () =>
            {
                await Task.Run(DoUnregister);
                // The stored licence is cleared only after DoUnregister has finished.
                MetaConfig.Instance.License = "";
                await UpdateVisualRegisterData();
            });
        }

        private static string GetOSFriendlyName()
        {
            string result = string.Empty;
            // Queries WMI and returns the Caption of the first operating system instance, or an
            // empty string if the query yields none.
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem");
            foreach (ManagementObject os in searcher.Get())
            {
                result = os["Caption"].ToString();
                break;
            }
            return result;
        }

        private void Engine_ConfigurationChanged(object sender, RoutedEventArgs e)
        {
            if (!loadingEngineConfiguration)
                IsConfigurationDirty = engineConfigurationDirty = true;
        }

        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only the last character of the composed text is checked; marking the event handled
            // keeps a non-digit out of the box.
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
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
            // With no subscribers the event field is null, so raising it without this check would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
