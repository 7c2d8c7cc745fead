/*
 * Checks whether an engine can be reached with the connection settings currently entered in the
 * form, and starts a template refresh in the background. The click handler copies the control
 * values on the UI thread, then builds the proxy and HTTP client on a pool thread. It reports the
 * result through the dispatcher and always re-enables the button at the end. The
 * refreshingTemplates and testingEngineConnection flags stop a second run from starting while one
 * is in progress.
 */
using System;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using MetashieldConfiguration;
using System.ServiceProcess;
using System.Windows.Forms;
using System.Threading.Tasks;
using RequestResponseModels.RequestResponseModels;
using System.Security;
using System.ComponentModel;
using EngineCommunication;

namespace Profile.Pages
{
    public partial class ProfileEditControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        public async Task RefreshTemplates()
        {
            // This method sets the flag but never clears it, so while it stays true every later
            // call returns at once.
            if (refreshingTemplates)
                return;

            refreshingTemplates = true;

            // DoRefreshTemplates runs on a thread-pool thread, so the caller's UI thread is not
            // blocked.
            await Task.Run(new Action(DoRefreshTemplates));
        }

        private async void btnTestConnection_Click(object sender, RoutedEventArgs e)
        {
            if (testingEngineConnection)
                return;

            string hostEngine = null;
            string portEngine = null;

            bool forceSSL = false;

            string idRegisterLicense = null;

            bool useProxy = false;

            bool proxySSL = false;
            string proxyHost = null;
            string proxyPort = null;

            string proxyUsername = null;
            string proxyPassword = null;

            bool validateCertificateTemp = false;

            // The flag is set and the button disabled before the first await, so a second click
            // during the test returns at the guard.
            testingEngineConnection = true;

            btnTestConnection.IsEnabled = false;

            // All control values are read here on the UI thread, because the worker lambda below
            // cannot touch WPF controls directly.
            hostEngine = txtHost.Text;
            portEngine = txtPort.Text;

            forceSSL = (bool)chkForceSSL.IsChecked;

            idRegisterLicense = txtID.Text;

            useProxy = (bool)chkUseProxy.IsChecked;

            proxySSL = (bool)chkProxySSL.IsChecked;
            proxyHost = txtProxyHost.Text;
            proxyPort = txtProxyPort.Text;

            proxyUsername = txtProxyUsername.Text;
            proxyPassword = txtProxyPassword.Password;

            validateCertificateTemp = (bool)chkValidateCertificate.IsChecked;

            await Task.Run(() =>
            {
                try
                {
                    try
                    {
                        MetashieldConstants defaultConstants = new MetashieldConstants();
                        defaultConstants.headers.IdRegisterLicense = idRegisterLicense;

                        WebProxy proxy = null;

                        if (useProxy)
                        {
                            proxy = new WebProxy(string.Format("{0}{1}:{2}", proxySSL ? "https://" : "http://", proxyHost, proxyPort), false);
                            // Credentials are attached only when both the user name and the
                            // password are non-empty.
                            if (!string.IsNullOrEmpty(proxyUsername) && !string.IsNullOrEmpty(proxyPassword))
                                proxy.Credentials = new NetworkCredential(proxyUsername, proxyPassword);
                        }

                        using (MetashieldHttpClient client = new MetashieldHttpClient(string.Format("{0}{1}:{2}", forceSSL ? "https://" : "http://", hostEngine, portEngine), defaultConstants.headers, proxy, validateCertificateTemp))
                        {
                            // The availability check and the message box both run through the
                            // dispatcher, so the worker waits here until the box is dismissed.
                            this.Dispatcher.Invoke(() =>
                            {
                                return System.Windows.MessageBox.Show(client.IsEngineConnectionAvailable() ? LenguageResources.Language.ConnectionAvailable : LenguageResources.Language.ConnectionUnavailable, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                            });
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure, such as a malformed host or port, is reported as an
                        // unavailable connection.
                        System.Windows.MessageBox.Show(LenguageResources.Language.ConnectionUnavailable, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                finally
                {
                    // The finally block runs after success or failure, so the guard is always
                    // cleared and the button is re-enabled on the UI thread.
                    this.testingEngineConnection = false;
                    this.Dispatcher.Invoke(() => btnTestConnection.IsEnabled = true);
                }
            });
        }
    }
}
