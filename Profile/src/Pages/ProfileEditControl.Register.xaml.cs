/*
 * Registers this instance when the register button is clicked. The license id is captured and the
 * button disabled on the UI thread, then the rest runs on a worker thread. There the engine
 * configuration is saved, a RegisterInstanceModel is built from the header values and machine
 * details, and the register call is awaited synchronously. OK, Created and Conflict count as
 * success, while other statuses or any exception show a message box. Finally the UI thread
 * re-enables the button, swaps in the unregister button and clears the dirty flag on success,
 * after which settings are reloaded.
 */
using System;
using System.Net;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Win32;
using MetashieldConfiguration;
using WForms = System.Windows.Forms;
using LenguageResources;
using EngineCommunication;
using EngineCommunication.ResponseMessages;
using RequestResponseModels.RequestResponseModels;

namespace Profile.Pages
{
    public partial class ProfileEditControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        private async void btnRegister_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The text is read here, on the UI thread, because WPF controls can't be read from
            // inside the Task.Run body.
            string idRegisterLicense = txtID.Text;
            // Stays disabled for the whole request and is re-enabled in the finally block whatever
            // the outcome.
            btnRegister.IsEnabled = false;

            await Task.Run(() =>
            {
                Action dispatcherAction = null;
                bool success = false;

                try
                {
                    SaveEngineConfiguration(false);

                    MetashieldConstants constants = new MetashieldConstants();
                    constants.headers.IdRegisterLicense = idRegisterLicense;

                    LoadConnectionString();
                    using (MetashieldHttpClient http = new MetashieldHttpClient(connectionString, constants.headers, proxy, validateCertificate))
                    {
                        var request = new RegisterInstanceModel();

                        request.ComputerId = constants.headers.ComputerId;
                        request.ComputerName = System.Environment.MachineName;
                        request.IdRegisterLicense = idRegisterLicense;
                        request.InstanceId = constants.headers.InstanceId;
                        request.InstanceName = constants.headers.InstanceName;
                        request.InstanceVersion = constants.headers.InstanceVersion;
                        request.OperatingSystem = GetOSFriendlyName();

                        // .Result blocks the worker thread until the response arrives, and a
                        // failure surfaces as an exception caught below.
                        EngineHttpClientResponse httpResponse = http.RegisterInstance(request).Result;
                        HttpStatusCode httpStatusCode = httpResponse.StatusCode;

                        if (httpStatusCode == HttpStatusCode.OK || httpStatusCode == HttpStatusCode.Created)
                        {
                            success = true;
                        }
                        else if (httpStatusCode == HttpStatusCode.Conflict)
                        {
                            success = true;
                        }
                        else
                        {
                            MessageBox.Show(LenguageResources.Language.Register_instance_failure, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, whether from saving the configuration, loading the connection
                    // string or the HTTP call, leaves success false.
                    MessageBox.Show(LenguageResources.Language.ConnectionUnavailable, string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                    Trace.WriteLine(string.Format(LenguageResources.Language.Generic_error, ex.Message));
                }
                finally
                {
                    // Dispatcher.Invoke runs the action on the UI thread and waits for it, so the
                    // buttons are updated before LoadSettings runs.
                    this.Dispatcher.Invoke(dispatcherAction ?? (dispatcherAction = () =>
                    {
                        btnRegister.IsEnabled = true;
                        if (success)
                        {
                            btnUnregister.Visibility = System.Windows.Visibility.Visible;
                            btnRegister.Visibility = System.Windows.Visibility.Hidden;
                            IsConfigurationDirty = false;
                        }
                    }));

                    if (success)
                        LoadSettings();
                }
            });
        }
    }
}
