/*
 * Shows the engine's diagnostics in a text box when the view loads. On each Loaded event the
 * handler copies the connection string, proxy and certificate flag from ConfigManager into fields,
 * opens a MetashieldHttpClient with them and waits for the engine's diagnostics. It then writes
 * the hardware ID, connection string, registered instance ID, licenses and settings as text. Any
 * exception shows a localized connection-error message box instead.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using EngineCommunication;
using RequestResponseModels;

namespace Profile.Views
{
    /// <summary>
    /// Interaction logic for Diagnostics.xaml
    /// </summary>
    public partial class Diagnostics
    {
        /// <summary>
        /// Refreshed from ConfigManager on every load, so a changed configuration is used the next
        /// time the view is shown.
        /// </summary>
        private string connectionString;
        private System.Net.WebProxy proxy;
        private bool validateCertificate;

        public Diagnostics()
        {
            InitializeComponent();
            // The engine is contacted only once the view is loaded, not while it is being built.
            Loaded += Diagnostics_Loaded;
        }

        private void Diagnostics_Loaded(object sender, RoutedEventArgs e)
        {
            string result;
            try
            {
                MetashieldConstants metashieldConstants = new MetashieldConstants();
                connectionString = ConfigManager.Instance.EngineConnectionString;
                proxy = ConfigManager.Instance.EngineProxy;
                validateCertificate = ConfigManager.Instance.ValidateCertificate;
                using (MetashieldHttpClient engineClient = new MetashieldHttpClient(this.connectionString,
                           metashieldConstants.headers, this.proxy, this.validateCertificate))
                {
                    // Result blocks the UI thread until the engine answers, so the window stays
                    // unresponsive meanwhile; the request runs on a pool thread, since its awaits
                    // would wait for this blocked thread. A failed request surfaces as an
                    // AggregateException and ends in the catch below.
                    var engineDiagnostics = System.Threading.Tasks.Task.Run(() => engineClient.GetEngineDiagnostics()).Result;
                    // The text box is cleared only after diagnostics arrive, so a failed request
                    // leaves the previous text in place.
                    txtDiagnostics.Clear();
                    txtDiagnostics.Text = string.Format("{0}{1}", engineDiagnostics.EngineHardwareID, Environment.NewLine);
                    txtDiagnostics.Text += string.Format("{0}{1}", engineDiagnostics.ConnectionString, Environment.NewLine);
                    txtDiagnostics.Text += string.Format("{0}{1}", engineDiagnostics.IdRegisterInstance, Environment.NewLine);
                    // License entries are joined with newlines into one block.
                    txtDiagnostics.Text += string.Format("{1}", Environment.NewLine, string.Join(Environment.NewLine, engineDiagnostics.Licenses.ToArray()));
                    foreach (var item in engineDiagnostics.EngineSettings.Keys)
                    {
                        // Each setting goes on its own line because the format starts with a
                        // newline, shown as a quoted key and value.
                        result = string.Empty;
                        engineDiagnostics.EngineSettings.TryGetValue(item, out result);
                        txtDiagnostics.Text += string.Format("{0} '{1}': '{2}'", Environment.NewLine, item, result);
                    }
                }
            }
            catch
            {
                // An exception from the configuration, the request or the text building all end
                // here, and lines already written stay in the box.
                System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Error_connection_engine, LenguageResources.Language.Connection_error, MessageBoxButtons.OK);
            }
        }
    }
}
