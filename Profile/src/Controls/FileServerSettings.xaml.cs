/*
 * Edits the file-server part of the shared MetaConfig singleton (the folder list shown in
 * lstDirectories and a backup path) and controls the "MetaShieldCentral" Windows service. Adding a
 * folder and choosing a backup path both use IsPathValid to reject a pair where one path is a
 * prefix of the other. Edits change the shared configuration object in place and only set
 * IsConfigurationDirty, and nothing is written until a caller invokes Save. The service buttons
 * are set from the live service state on Loaded, and each start, stop or restart handler disables
 * them while it blocks waiting for the new state.
 */
using MetashieldConfiguration;
using EngineCommunication.Configuration;
using Profile.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Principal;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Shapes;

namespace Profile.Controls
{
    /// <summary>
    /// Lógica de interacción para FileServerSettings.xaml
    /// </summary>
    public partial class FileServerSettings : System.Windows.Controls.UserControl,INotifyPropertyChanged
    {
        /// <summary>
        /// Both statics are created once, when the class is first used, so IsRunAsAdmin always
        /// checks the identity of the process at that moment.
        /// </summary>
        private static WindowsIdentity id = WindowsIdentity.GetCurrent();
        private static WindowsPrincipal principal = new WindowsPrincipal(id);
        /// <summary>
        /// True only when the process token is in the built-in Administrators role;
        /// RefreshServiceStateButtons uses it to lock all three service buttons for other users.
        /// </summary>
        private static bool IsRunAsAdmin
        {
            get
            {
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary>
        /// Derived in the constructor from whether BackUpPath is non-empty and set to true after a
        /// backup path is chosen; no code here sets it back to false.
        /// </summary>
        private bool _isBackupEnabled;
        private bool isConfigurationDirty;
        /// <summary>
        /// Plain flag that raises no PropertyChanged, so bindings to it do not refresh. Every edit
        /// handler sets it, and only Save clears it.
        /// </summary>
        public bool IsConfigurationDirty
        {
            get { return isConfigurationDirty; }
            set { isConfigurationDirty = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged because XAML bindings resolve against this control; the value is
        /// also passed to FileServerAddFolder.
        /// </summary>
        public bool IsBackupEnabled
        {
            get
            {
                return _isBackupEnabled;
            }
            set
            {
                _isBackupEnabled = value;
                RaisePropertyChanged("IsBackupEnabled");
            }
        }

        public FileServerSettings()
        {
            InitializeComponent();

            // Makes the control its own binding source so that the IsBackupEnabled notifications
            // reach the XAML.
            this.DataContext = this;

            var conf = MetaConfig.Instance.FileServer;
            // An empty or null BackUpPath means no backup is configured.
            IsBackupEnabled = !string.IsNullOrEmpty(conf.BackUpPath);

            // WPF can raise Loaded more than once, for example when the control is put back into
            // the visual tree, and the service state is read again each time.
            this.Loaded += (s, e) => RefreshServiceStateButtons();

            // The add and remove handlers change this same collection object, so the list source
            // and the configuration share one instance.
            lstDirectories.ItemsSource = conf.DirectoryList;
        }

        /// <summary>
        /// Writes the instance's configuration (folders and backup path included) and clears the dirty flag.
        /// </summary>
        public void Save()
        {
            MetaConfig.Instance.Save();
            IsConfigurationDirty = false;
        }

        /// <summary>
        /// Returns false when either path is empty or when one starts with the other, ignoring
        /// case. For example, "C:\Data" and "c:\data\Backup" give false, identical paths give
        /// false, and "C:\Data" and "C:\Data2" also give false because the test compares
        /// characters, not folder boundaries.
        /// </summary>
        private bool IsPathValid(string firstPath, string secondPath)
        {
            if (string.IsNullOrEmpty(firstPath)) { return false; }
            if (string.IsNullOrEmpty(secondPath)) { return false; }
            if (secondPath.StartsWith(firstPath, StringComparison.InvariantCultureIgnoreCase)) { return false; }
            if (firstPath.StartsWith(secondPath, StringComparison.InvariantCultureIgnoreCase)) { return false; }
            return true;
        }

        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new FileServerAddFolder(IsBackupEnabled);

            var fsc = MetaConfig.Instance.FileServer;

            var res = dlg.ShowDialog();

            // A dialog that is closed or cancelled (null or false) leaves the configuration
            // untouched.
            if (!res.HasValue) { return; }
            if (!res.Value) { return; }

            var data = dlg.Directory;

            // The collision check runs only when a backup path exists. A folder that is equal to,
            // inside or above the backup path is refused and the list stays unchanged.
            if (!string.IsNullOrEmpty(fsc.BackUpPath) && !IsPathValid(data.Path, fsc.BackUpPath))
            {
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.BackupPath_Collision, LenguageResources.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // No duplicate check is made, so the same folder can be added twice.
            fsc.DirectoryList.Add(dlg.Directory);
            IsConfigurationDirty = true;
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var fsc = MetaConfig.Instance.FileServer;
                // The clicked button's Tag is expected to hold its row's DirectoryData. If sender
                // is not a Button, the dereference throws and the catch below logs it. If the Tag
                // is not a DirectoryData, the flag is still set without removing anything.
                fsc.DirectoryList.Remove((sender as System.Windows.Controls.Button).Tag as DirectoryData);
                IsConfigurationDirty = true;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Format("FileServerSettings.btnRemove_Click Error: {0}", ex.Message));
            }

        }

        /// <summary>
        /// Tri-state result: true when Running, false for any other status including pending ones,
        /// and null when the query throws, for instance when the service is not installed.
        /// </summary>
        private bool? IsServiceRunning()
        {
            try
            {
                using ServiceController sc = new ServiceController("MetaShieldCentral");
                return sc.Status == ServiceControllerStatus.Running;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Format("IsServiceRunning('{0}') Error: {1}", "MetaShieldCentral", ex.Message));
                return null;
            }
        }

        private void RefreshServiceStateButtons()
        {
            bool? isRunning = IsServiceRunning();

            // When the state is unknown (null), both buttons keep their current enabled state and
            // visibility.
            if (isRunning.HasValue)
            {
                btnStopService.IsEnabled = isRunning.Value;
                btnStartService.IsEnabled = !isRunning.Value;
                btnStopService.Visibility = isRunning.Value ? Visibility.Visible : Visibility.Hidden;
                btnStartService.Visibility = isRunning.Value ? Visibility.Hidden : Visibility.Visible;
            }
            // Users who are not administrators get all three buttons disabled, and this overrides
            // the state set above.
            if (IsRunAsAdmin) { return; }
            btnStopService.IsEnabled = false;
            btnStartService.IsEnabled = false;
            btnRefresh.IsEnabled = false;
        }



        private void btnStartService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // These handlers run on the UI thread, so the window stays unresponsive while
                // WaitForStatus blocks. The buttons are disabled for that time.
                btnStartService.IsEnabled = false;
                btnStopService.IsEnabled = false;
                btnRefresh.IsEnabled = false;

                using ServiceController sController = new ServiceController("MetaShieldCentral");

                // The service is already running or starting: the buttons show its state again.
                if (sController.Status == ServiceControllerStatus.Running || sController.Status == ServiceControllerStatus.StartPending)
                {
                    btnRefresh.IsEnabled = true;
                    RefreshServiceStateButtons();
                    return;
                }

                sController.Start();
                // If the service is not Running within ten seconds, WaitForStatus throws a timeout
                // exception and the catch below takes over. On success both buttons are left
                // enabled, with only Stop visible.
                sController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));

                btnStartService.IsEnabled = true;
                btnStopService.IsEnabled = true;
                btnRefresh.IsEnabled = true;
                btnStopService.Visibility = Visibility.Visible;
                btnStartService.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                // The catch re-enables all three buttons whatever the service state or admin role,
                // and leaves their visibility as it was.
                TraceLog.Instance.TraceError(string.Format("btnStartService_Click('{0}') Error: {1}", "MetaShieldCentral", ex.Message));
                btnStartService.IsEnabled = true;
                btnStopService.IsEnabled = true;
                btnRefresh.IsEnabled = true;
            }
        }

        private void btnStopService_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnStartService.IsEnabled = false;
                btnStopService.IsEnabled = false;
                btnRefresh.IsEnabled = false;

                using ServiceController sController = new ServiceController("MetaShieldCentral");

                // As with start, an already stopped or stopping service only shows its state again.
                if (sController.Status == ServiceControllerStatus.Stopped || sController.Status == ServiceControllerStatus.StopPending)
                {
                    btnRefresh.IsEnabled = true;
                    RefreshServiceStateButtons();
                    return;
                }

                sController.Stop();
                // A timeout here also goes to the catch, and Start stays hidden if it was hidden
                // before.
                sController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));

                btnStartService.IsEnabled = true;
                btnStopService.IsEnabled = true;
                btnRefresh.IsEnabled = true;
                btnStartService.Visibility = Visibility.Visible;
                btnStopService.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Format("btnStopService_Click('{0}') Error: {1}", "MetaShieldCentral", ex.Message));
                btnStartService.IsEnabled = true;
                btnStopService.IsEnabled = true;
                btnRefresh.IsEnabled = true;
            }
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                btnStartService.IsEnabled = false;
                btnStopService.IsEnabled = false;
                btnRefresh.IsEnabled = false;

                using ServiceController sController = new ServiceController("MetaShieldCentral");

                // Restart does nothing when the service is already stopped or stopping; it never
                // starts a stopped service. The buttons show its state again, so start can be used.
                if (sController.Status == ServiceControllerStatus.Stopped || sController.Status == ServiceControllerStatus.StopPending)
                {
                    btnRefresh.IsEnabled = true;
                    RefreshServiceStateButtons();
                    return;
                }

                // The stop and the start each wait up to ten seconds, so a restart can block for
                // about twenty seconds. If the start fails, the service may be left stopped while
                // the Stop button is still visible.
                sController.Stop();
                sController.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(10));
                sController.Start();
                sController.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(10));

                btnStartService.IsEnabled = true;
                btnStopService.IsEnabled = true;
                btnRefresh.IsEnabled = true;

                // After a successful restart the service is running, so only Stop is shown.
                btnStartService.Visibility = Visibility.Hidden;
                btnStopService.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Format("btnRefresh_Click('{0}') Error: {1}", "MetaShieldCentral", ex.Message));
                btnStartService.IsEnabled = true;
                btnStopService.IsEnabled = true;
                btnRefresh.IsEnabled = true;
            }
        }

        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new FolderBrowserDialog()
            {
                Description = LenguageResources.Language.Select_BackupPath
            };

            var fsc = MetaConfig.Instance.FileServer;

            // The picker opens at the current backup path when there is one.
            if (!string.IsNullOrEmpty(fsc.BackUpPath))
            {
                dlg.SelectedPath = fsc.BackUpPath;
            }

            var res = dlg.ShowDialog();

            // Any result other than OK leaves the backup path unchanged.
            if (res != System.Windows.Forms.DialogResult.OK) 
            { 
                return; 
            }

            bool collisionDetected = false;

            // The new backup path is compared with each configured folder, and the loop stops at
            // the first collision. An empty folder list never collides.
            foreach (var dir in fsc.DirectoryList)
            {
                if (IsPathValid(dir.Path, dlg.SelectedPath) == false)
                {
                    collisionDetected = true;
                    break;
                }
            }

            if (collisionDetected)
            {
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.BackupPath_Collision, LenguageResources.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            fsc.BackUpPath = dlg.SelectedPath;

            // The setter raises PropertyChanged, so bound elements see that backup is now enabled.
            IsBackupEnabled = true;
            IsConfigurationDirty = true;
        }

        private void chkBackup_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // This only shows the Select_Backup message and changes no state. A backup path can be
            // set only through btnBackup_Click.
            if (!IsBackupEnabled)
            {
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Select_Backup, LenguageResources.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // The event is raised only when at least one handler is attached, and it carries the
            // property name that bindings match on.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void checkBox_Changed(object sender, RoutedEventArgs e)
        {
            // Any checkbox whose change is routed here marks the configuration as needing Save.
            IsConfigurationDirty = true;
        }

    }
}
