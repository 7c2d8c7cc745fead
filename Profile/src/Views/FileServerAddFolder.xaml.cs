/*
 * Collects a folder path plus backup and include-subdirectories flags into a DirectoryData for the
 * caller. The constructor decides whether the backup option can be toggled. Add reads the
 * controls, requires a non-empty path and closes the hosting window with a true result. Cancel
 * closes it with false.
 */
using EngineCommunication.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;
using LenguageResources;

namespace Profile.Views
{
    /// <summary>
    /// Interaction logic for FileServerAddFolder.xaml
    /// </summary>
    public partial class FileServerAddFolder : Controls.BorderlessWindow
    {
        /// <summary>
        /// Set anew on each Add click; the caller reads it after a true dialog result.
        /// </summary>
        public DirectoryData Directory { get; set; }

        public FileServerAddFolder(bool isBackupEnabled)
        {
            InitializeComponent();
            chkBackups.IsEnabled = isBackupEnabled;
        }

        private void btnAddFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An exception here, including the empty-path check, skips the close and shows the
                // invalid-parameter message, so the dialog stays open.
                GetDirectoryDataFromUI();
                CloseDialog(true);
            }
            catch(Exception)
            {
                System.Windows.MessageBox.Show(LenguageResources.Language.Invalid_parameter, LenguageResources.Language.Error, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        private void GetDirectoryDataFromUI()
        {
            // IsChecked.Value throws if a checkbox is indeterminate (null), and that is reported
            // like an empty path.
            Directory = new DirectoryData
            {
                Backup = chkBackups.IsChecked.Value,
                IncludeSubdirectories = chkSubDirs.IsChecked.Value,
            };

            if (string.IsNullOrEmpty(txtFolder.Text))
            {
                throw new ArgumentException("Invalid Folder");
            }

            Directory.Path = txtFolder.Text;
        }
       
        private void btnSelectFolder_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            // The text changes only when the user confirms, so cancelling the browser keeps any
            // typed path.
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtFolder.Text = folderBrowserDialog.SelectedPath;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            CloseDialog(false);
        }

        private void CloseDialog(bool dialogResult)
        {
            // The result goes to whichever window hosts this view; if none is found, nothing
            // closes.
            Window parentWindow = Window.GetWindow(this);
            if(parentWindow != null)
            {
                parentWindow.DialogResult = dialogResult;
                parentWindow.Close();
            }
        }

        private void chkBackups_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Tells the user why the backup option cannot be changed when the constructor flag
            // disabled it.
            if(!chkBackups.IsEnabled)
            {
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Select_Backup, LenguageResources.Language.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
        }
    }
}
