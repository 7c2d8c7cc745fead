/*
 * Handles the license part of the profile editor. AddLicense sends the entered license to the
 * engine over HTTP, registers the instance when the engine answers OK or Conflict, and reports
 * each outcome in a message box. It then refreshes the license controls through UpdateLicenseState
 * and calls StartService. StartService hooks OnSettingsSavedOnEngine before it saves the settings.
 * The methods share the License text, the connection settings and
 * isSharepointOrIisGeneralInstance.
 */
using LenguageResources;
using EngineCommunication;
using EngineCommunication.ResponseMessages;
using Microsoft.Win32;
using MetashieldConfiguration;
using RequestResponseModels.RequestResponseModels;
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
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
        /// Asks the engine whether the instance is registered and updates
        /// the license controls accordingly.
        /// </summary>
        private async Task UpdateLicenseState()
        {
            // The continuation is given no scheduler, so every control change below goes through
            // Dispatcher.Invoke.
            await UpdateVisualRegisterData().ContinueWith(task =>
            {
                var isRegistered = task.Result;

                Dispatcher.Invoke(() =>
                {
                    // When the instance is unregistered, License is reset to empty before the
                    // input box is shown again.
                    if (!isRegistered)
                        License = string.Empty;

                    stkSuccess.Visibility = isRegistered ? Visibility.Visible : Visibility.Hidden;

                    // The profile and template tabs need both registration and a
                    // non-SharePoint/IIS general instance. For example, a registered instance with
                    // isSharepointOrIisGeneralInstance true collapses both tabs.
                    tabProfile.Visibility = isRegistered && !isSharepointOrIisGeneralInstance ? Visibility.Visible : Visibility.Collapsed;
                    tabTemplate.Visibility = isRegistered && !isSharepointOrIisGeneralInstance ? Visibility.Visible : Visibility.Collapsed;
                    // The license box and the add button appear only when unregistered, while the
                    // success panel and the remove button appear only when registered.
                    txtLicense.Visibility = isRegistered ? Visibility.Collapsed : Visibility.Visible;
                    txtLicense.IsEnabled = !isRegistered;

                    btnRemoveLicense.Visibility = isRegistered ? Visibility.Visible : Visibility.Collapsed;
                    btnAddLicense.Visibility = isRegistered ? Visibility.Collapsed : Visibility.Visible;

                    if (!isRegistered)
                        tabLicense.Focus();
                });
            });
        }

        /// <summary>
        /// Starts the service by saving the settings on the engine.
        /// </summary>
        private async void StartService()
        {
            // The bool returned by DisableButtons is discarded.
            Dispatcher.Invoke<bool>(DisableButtons);

            // The handler is subscribed before SaveSettings runs, so it is attached when
            // SettingsSavedOnEngine is raised.
            SettingsSavedOnEngine += OnSettingsSavedOnEngine;

            await SaveSettings(false, true);
        }

        /// <summary>
        /// Add a license on the metashield engine.
        /// </summary>
        public async void AddLicense()
        {
            // Disabling the button keeps a second submit from starting while the request is in
            // progress.
            btnAddLicense.IsEnabled = false;
            try
            {
                // A fixed substring is stripped from License before it is sent.
                License = License.Replace("<unreadable>", "");
                var constants = new MetashieldConstants();
                using (var metashieldHttpClient = new MetashieldHttpClient(connectionString, constants.headers, proxy, validateCertificate))
                {
                    EngineHttpClientResponse response;
                    response = await metashieldHttpClient.AddLicense(License);

                    // Conflict is handled like OK, so registration still runs. The message shown
                    // later tells the two cases apart.
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Conflict)
                    {
                        var registerModel = new RegisterInstanceModel();
                        // An empty instance name falls back to the default. The description
                        // depends on whether MetaConfig already holds a license.
                        registerModel.siteName = String.IsNullOrEmpty(MetaConfig.Instance.InstanceName) ? LenguageResources.Language.DefaultInstanceName : MetaConfig.Instance.InstanceName;
                        registerModel.description = String.IsNullOrEmpty(MetaConfig.Instance.License) ? LenguageResources.Language.Registered_with_no_license : LenguageResources.Language.RegisteredWithLicense;
                        // The continuation runs on the captured synchronization context, so the
                        // message boxes and MetaConfig.Save run there. Only Created counts as
                        // success; Unauthorized gets the localized text, and any other status
                        // shows the engine's message.
                        await metashieldHttpClient.RegisterInstance(registerModel).ContinueWith(td =>
                        {
                            if (td.Result.StatusCode == HttpStatusCode.Created)
                            {
                                MessageBox.Show(response.StatusCode == HttpStatusCode.OK ? LenguageResources.Language.Add_license_successfully : LenguageResources.Language.Add_license_unsucess_register_ok);
                                MetaConfig.Instance.Save();
                            }
                            else
                            {
                                MessageBox.Show(td.Result.StatusCode == HttpStatusCode.Unauthorized ? LenguageResources.Language.Error_Unauthorized : td.Result.ResponseMessage);
                            }
                        },
                        TaskScheduler.FromCurrentSynchronizationContext());

                        // The state refresh and the service start run whatever the registration
                        // result was.
                        await UpdateLicenseState();
                        StartService();
                    }
                    else
                        MessageBox.Show(response.StatusCode == HttpStatusCode.Unauthorized ? LenguageResources.Language.Error_Unauthorized : response.ResponseMessage);

                    // The button is re-enabled after both the accepted and the rejected license
                    // paths.
                    btnAddLicense.IsEnabled = true;
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with its message, a generic error is shown and the
                // button is enabled again.
                TraceLog.Instance.TraceError(String.Format(LenguageResources.Language.Error__, e.Message));
                MessageBox.Show(LenguageResources.Language.ErrorProcessingRequest, LenguageResources.Language.AddLicenseButton, MessageBoxButtons.OK);
                btnAddLicense.IsEnabled = true;
            }
        }
    }
}
