/*
 * Binds the Outlook options in the shared MetaConfig instance to five checkboxes in a settings
 * control. When the control loads, each checkbox is filled from the config. From then on the
 * Checked and Unchecked handlers write each change straight into the in-memory config. Save copies
 * all five boxes back once more and writes the config to storage. A dirty flag lets the host know
 * about unsaved edits.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace Profile.Controls
{
    /// <summary>
    /// Логика взаимодействия для OutlookSettings.xaml
    /// </summary>
    public partial class OutlookSettings : UserControl
    {
        public OutlookSettings()
        {
            InitializeComponent();

            // The checkboxes are filled on Loaded, not in the constructor, so they show the config
            // values current each time the control is shown.
            this.Loaded += (s, e) => 
            {
                chkProgress.IsChecked = MetashieldConfiguration.MetaConfig.Instance.Outlook.ShowProgressWindow;
                chkManually.IsChecked = MetashieldConfiguration.MetaConfig.Instance.Outlook.SelectFilesManually;
                chkAutoclose.IsChecked = MetashieldConfiguration.MetaConfig.Instance.Outlook.AutoCloseOnSuccess;
                chkErrors.IsChecked = MetashieldConfiguration.MetaConfig.Instance.Outlook.NeedConfirmSendMail;
                chkLog.IsChecked = MetashieldConfiguration.MetaConfig.Instance.Outlook.WriteLogFile;
            };
        }

        /// <summary>
        /// Set by UserControl_ConfigurationChanged and cleared only by Save, so the host can ask
        /// whether there are edits that have not been persisted.
        /// </summary>
        public bool IsConfigurationDirty { get; set; }

        /// <summary>
        /// Rewrites every Outlook option from the checkbox states before persisting. The saved file
        /// then matches the screen even if a handler has changed the config since.
        /// </summary>
        public void Save()
        {
            // An indeterminate checkbox (IsChecked null) is stored as false. The same rule applies
            // to the four lines below.
            MetashieldConfiguration.MetaConfig.Instance.Outlook.ShowProgressWindow = chkProgress.IsChecked.HasValue ? chkProgress.IsChecked.Value : false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.SelectFilesManually = chkManually.IsChecked.HasValue ? chkManually.IsChecked.Value : false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.AutoCloseOnSuccess = chkAutoclose.IsChecked.HasValue ? chkAutoclose.IsChecked.Value : false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.NeedConfirmSendMail = chkErrors.IsChecked.HasValue ? chkErrors.IsChecked.Value : false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.WriteLogFile = chkLog.IsChecked.HasValue ? chkLog.IsChecked.Value : false;
            // Only this call persists the config. The Checked and Unchecked handlers change it in
            // memory only.
            MetashieldConfiguration.MetaConfig.Instance.Save();
            IsConfigurationDirty = false;
        }

        private void UserControl_ConfigurationChanged(object sender, RoutedEventArgs e)
        {
            IsConfigurationDirty = true;
        }

        private void btnLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens MetaProfile.log from the user's local application data folder with the
                // program the shell associates with the file.
                System.Diagnostics.Process.Start(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MetaProfile.log"));
            }
            catch (Exception ex)
            {
                // A failure to open the log, for example when the file does not exist yet, is
                // traced and not shown to the user.
                TraceLog.Instance.TraceError(string.Format("Не удалось открыть лог {0}!",ex.Message));
            }

        }

        /// <summary>
        /// The progress window and the send confirmation exclude each other. Checking this box
        /// clears the confirmation box and its config flag.
        /// </summary>
        private void chkProgress_Checked(object sender, RoutedEventArgs e)
        {
            chkErrors.IsChecked = false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.NeedConfirmSendMail = false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.ShowProgressWindow = true;
        }

        /// <summary>
        /// The mirror of chkProgress_Checked: turning on confirmation clears the progress box and
        /// its config flag.
        /// </summary>
        private void chkErrors_Checked(object sender, RoutedEventArgs e)
        {
            chkProgress.IsChecked = false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.ShowProgressWindow = false;
            MetashieldConfiguration.MetaConfig.Instance.Outlook.NeedConfirmSendMail = true;
        }

        /// <summary>
        /// Like the other Unchecked and Checked handlers below, this writes one config flag
        /// directly, without touching any other checkbox.
        /// </summary>
        private void chkProgress_Unchecked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.ShowProgressWindow=false;
        }

        private void chkErrors_Unchecked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.NeedConfirmSendMail = false;
        }

        private void chkLog_Unchecked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.WriteLogFile = false;
        }

        private void chkManually_Unchecked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.SelectFilesManually = false;
        }

        private void chkAutoclose_Unchecked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.AutoCloseOnSuccess = false;
        }

        private void chkManually_Checked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.SelectFilesManually = true;
        }

        private void chkAutoclose_Checked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.AutoCloseOnSuccess = true;
        }

        private void chkLog_Checked(object sender, RoutedEventArgs e)
        {
            MetashieldConfiguration.MetaConfig.Instance.Outlook.WriteLogFile = true;
        }

    }
}
