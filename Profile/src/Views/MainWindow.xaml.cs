/*
 * Code-behind for the main window. On load it loads configuration for the application's instance
 * id, shows the instance version, and sets the window icon and title from that id. On closing it
 * asks the user to confirm before unsaved changes are lost. The instance id is read from the App
 * each time it is needed and drives every branch: the closing check uses it to choose which
 * instance-specific settings control to ask about unsaved changes, while GetLogo and GetTitle each
 * map it to an index through their own identical table. A lazily created command opens a modal
 * diagnostics dialog.
 */
using System;
using System.ComponentModel;
using LenguageResources;
using Profile.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MetashieldConfiguration;
using System.Collections.Generic;

using Forms = System.Windows.Forms;
using EngineCommunication;
using OutlookSettings = Profile.Controls.OutlookSettings;

namespace Profile.Views
{
    public partial class MainWindow
    {
        /// <summary>
        /// Backing field for ShowDiagnostics; it stays null until the property is first read, then
        /// holds the single command reused on every later read.
        /// </summary>
        private ICommand showDiagnostics;

        /// <summary>
        /// Display names of extension groups by group key; a group not listed shows its own title.
        /// </summary>
        internal readonly Dictionary<Guid, string> extensions = new Dictionary<Guid, string>();

        public MainWindow()
        {
            // Builds the XAML-declared controls, so ctrlProfile, txbVersion and imgLogo must not
            // be touched before this call.
            InitializeComponent();

            Loaded += OnLoaded;
            Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Fast exit: when the general configuration is clean and no instance-specific tab is
            // visible, the window closes without a prompt.
            if (!ctrlProfile.IsConfigurationDirty && (ctrlProfile.tabInstanceSpecific == null || ctrlProfile.tabInstanceSpecific.Visibility != Visibility.Visible))
            {
                return;
            }

            bool isDirty = ctrlProfile.IsConfigurationDirty;
            // Ids are compared as exact, case-sensitive strings, so an id that differs only in
            // letter case matches none of the branches below, and only the general dirty flag
            // counts.
            string instanceId = ((App)Application.Current).InstanceId;

            if (instanceId == "7F29A30E-DA44-449c-8EDD-D71FCC67F31D" || instanceId == "527D5BFA-C563-4E67-BA38-A7C8A66A1EA2")
            {
                // The as-cast yields null when the tab holds a different control, which leaves
                // isDirty as the general flag. The tab's own flag is checked only when the general
                // flag is false, since either one being true is enough to prompt.
                OutlookSettings outlookSettings = ctrlProfile.tabInstanceSpecific.Content as OutlookSettings;
                if (outlookSettings != null && !isDirty)
                {
                    isDirty = outlookSettings.IsConfigurationDirty;
                }
            }
            else if (instanceId == "3D732130-35BB-49B2-9E26-0F789AE1CE67" || instanceId == "82346B21-B185-4F6A-BC94-FB8274AF99DD")
            {
                FileServerSettings fileServerSettings = ctrlProfile.tabInstanceSpecific.Content as FileServerSettings;
                if (fileServerSettings != null && !isDirty)
                {
                    isDirty = fileServerSettings.IsConfigurationDirty;
                }
            }
            else if (instanceId == "7E6B5461-DEDD-42B3-A6B5-8E37EE9C5B60" || instanceId == "231DF3D7-6B22-4fb2-9736-D06D474D0474"
                || instanceId == "DB434CC4-C7DC-41DF-A5FE-04DE43025BD9" || instanceId == "8DC07C6F-6871-4AD2-9FDC-5068DB5D4BFC")
            {
                SharepointSettings sharepointSettings = ctrlProfile.tabInstanceSpecific.Content as SharepointSettings;
                if (sharepointSettings != null && !isDirty)
                {
                    isDirty = sharepointSettings.IsConfigurationDirty;
                }
            }

            if (isDirty)
            {
                // Answering No cancels the close and keeps the window open; answering Yes lets it
                // close and the unsaved changes are dropped.
                if (Forms.MessageBox.Show(LenguageResources.Language.Unsaved_changed_lost, LenguageResources.Language.Continue, Forms.MessageBoxButtons.YesNo, Forms.MessageBoxIcon.Question) == Forms.DialogResult.No)
                {
                    e.Cancel = true;
                }
            }
        }

        private BitmapImage GetLogo()
        {
            Dictionary<string, int> apps = new Dictionary<string, int> {  
                {"0EDC287B-B57F-4BC3-841B-A41C76094499", 0},
                {"D562BE5A-8800-48DB-9198-F31DB6B31213", 1},
                {"7F29A30E-DA44-449c-8EDD-D71FCC67F31D", 2},
                {"527D5BFA-C563-4E67-BA38-A7C8A66A1EA2", 3},
                {"231DF3D7-6B22-4fb2-9736-D06D474D0474", 4},
                {"8DC07C6F-6871-4AD2-9FDC-5068DB5D4BFC", 5},
                {"3D732130-35BB-49B2-9E26-0F789AE1CE67", 6},
                {"82346B21-B185-4F6A-BC94-FB8274AF99DD", 7},
                {"7E6B5461-DEDD-42B3-A6B5-8E37EE9C5B60", 8},
                {"DB434CC4-C7DC-41DF-A5FE-04DE43025BD9", 9},
            };
            string instanceId = ((App)Application.Current).InstanceId;
            int comboIndex;
            // A null id or an id missing from the table gives a null image source, so no logo is
            // shown.
            if (instanceId is null || !apps.TryGetValue(instanceId, out comboIndex)) return null;
            // Indexes come in pairs that share one result through case fall-through. For example,
            // an id mapped to 7 falls into case 7 and gets the Sharepoint logo, the same as index
            // 6.
            switch (comboIndex)
            {
                case 0:
                case 1: return new BitmapImage(new Uri(@"/resources/MetashieldMailLogo.ico", UriKind.Relative));
                case 2:
                case 3: return new BitmapImage(new Uri(@"/resources/MetashieldServerLogo.ico", UriKind.Relative));
                case 4:
                case 5: return new BitmapImage(new Uri(@"/resources/MetashieldExchangeLogo.ico", UriKind.Relative));
                case 6:
                case 7: return new BitmapImage(new Uri(@"/resources/MetashieldSharepointLogo.ico", UriKind.Relative));
                case 8:
                case 9: return new BitmapImage(new Uri(@"/resources/MetashieldPowerBILogo.ico", UriKind.Relative));
                default: return null;
            }            
        }

        private void OnLoaded(object s, RoutedEventArgs e)
        {
            var constants = new MetashieldConstants();
            // Loads configuration for the App's instance id before the version text and branding
            // are set.
            MetaConfig.Instance.Load(((App)Application.Current).InstanceId);
            txbVersion.Text = constants.headers.InstanceVersion;

            // GetLogo and GetTitle each read the instance id again and apply their own copy of the
            // id table.
            imgLogo.Source = GetLogo();
            this.Title = GetTitle();
        }

        private static string GetTitle()
        {
            Dictionary<string, int> apps = new Dictionary<string, int> {
                {"0EDC287B-B57F-4BC3-841B-A41C76094499", 0},
                {"D562BE5A-8800-48DB-9198-F31DB6B31213", 1},
                {"7F29A30E-DA44-449c-8EDD-D71FCC67F31D", 2},
                {"527D5BFA-C563-4E67-BA38-A7C8A66A1EA2", 3},
                {"231DF3D7-6B22-4fb2-9736-D06D474D0474", 4},
                {"8DC07C6F-6871-4AD2-9FDC-5068DB5D4BFC", 5},
                {"3D732130-35BB-49B2-9E26-0F789AE1CE67", 6},
                {"82346B21-B185-4F6A-BC94-FB8274AF99DD", 7},
                {"7E6B5461-DEDD-42B3-A6B5-8E37EE9C5B60", 8},
                {"DB434CC4-C7DC-41DF-A5FE-04DE43025BD9", 9},
            };
            string instanceId = ((App)Application.Current).InstanceId;
            int comboIndex;
            // A null or unlisted id falls back to the plain base title instead of null, so the
            // window always gets a title.
            if (instanceId is null || !apps.TryGetValue(instanceId, out comboIndex)) return "Metashield";
            // Indexes pair up through fall-through in the same way as GetLogo. For example, index
            // 9 reaches case 9 and returns the PowerBI tool title. The default case only guards
            // against an index outside the table.
            switch (comboIndex)
            {
                case 0:
                case 1: return "Metashield Mail";
                case 2:
                case 3: return "Metashield Exchange";
                case 4:
                case 5: return "Metashield Server";
                case 6:
                case 7: return "Metashield Sharepoint";
                case 8:
                case 9: return "Metashield CSOM Tool for PowerBI"; 
                default: return "Metashield";
            }
        }

        /// <summary>
        /// The command is created on first access and cached in showDiagnostics, so every binding
        /// gets the same instance. Running it opens a modal Diagnostics window and blocks until
        /// that window is closed.
        /// </summary>
        public ICommand ShowDiagnostics => showDiagnostics ?? (showDiagnostics = new ActionCommand(() =>
        {
            var diagnostics = new Diagnostics();
            diagnostics.ShowDialog();
        }));
    }
}
