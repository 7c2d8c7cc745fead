/*
 * Helpers for a WPF control that edits a profile: choosing which tab to show, disabling the dialog
 * buttons, saving whichever settings page sits in the instance-specific tab, and small casting
 * helpers that take untyped objects. DoRefreshTemplates and DoUnregister block on
 * MetashieldHttpClient requests built from the shared connectionString, proxy and
 * validateCertificate fields. They route changes to TemplatesRaw, and the unregister callback,
 * through the control's Dispatcher. DoRefreshTemplates clears the refreshingTemplates flag when it
 * finishes, whatever the outcome. The static constructor creates the lock object that every
 * instance of the control shares.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Windows;
using MessageBox = System.Windows.MessageBox;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Security.Principal;
using EngineCommunication.ResponseMessages;
using Profile.Controls;
using Profile.Model;
using System.Windows.Markup;
using RequestResponseModels.RequestResponseModels;
using MetashieldConfiguration;
using EngineCommunication;
using System.ServiceProcess;
using OutlookSettings = Profile.Controls.OutlookSettings;

namespace Profile.Pages
{
    /// <summary>
    /// Interaction logic for ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ProfileEditControl()
        {
            // _uiRefreshLock is static, so this single object is shared by every instance of the
            // control and is created before any instance exists.
            _uiRefreshLock = new object();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SelectVisibleTab()
        {
            // Select the license tab when the profile tab is hidden
            if (tabProfile.Visibility == Visibility.Collapsed && tabLicense.Visibility != Visibility.Collapsed)
            {
                // This case comes before the loop because the license tab need not be the first
                // visible item. The test is "not Collapsed", so a Hidden license tab still passes.
                tabLicense.IsSelected = true;
                return;
            }

            // Otherwise select the first visible tab
            for (int i = 0; i < tabControl.Items.Count; i++)
            {
                // Every item is cast to TabItem, so any other item type throws here. Only Visible
                // counts, so Hidden tabs are skipped; if no tab is visible, the current selection
                // stays as it was.
                if (((TabItem)tabControl.Items.GetItemAt(i)).Visibility == Visibility.Visible)
                {
                    tabControl.SelectedIndex = i;
                    return;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool DisableButtons()
        {
            // The chained assignment sets all three buttons to false and returns that value, so
            // callers always get false.
            return btnSave.IsEnabled = btnCancel.IsEnabled = btnApply.IsEnabled = false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveFileServerSettings()
        {
            FileServerSettings settingsPage = null;
            // The type test also rejects null. Any other page in the tab, such as Outlook or
            // SharePoint settings, makes this method do nothing.
            if (tabInstanceSpecific.Content != null && tabInstanceSpecific.Content is FileServerSettings)
                settingsPage = (FileServerSettings)tabInstanceSpecific.Content;

            if (settingsPage != null)
                settingsPage.Save();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveOutlookSettings()
        {
            OutlookSettings settingsPage = null;
            // Same pattern as the file-server save: only an OutlookSettings page in the
            // instance-specific tab is saved.
            if (tabInstanceSpecific.Content != null && tabInstanceSpecific.Content is OutlookSettings)
                settingsPage = (OutlookSettings)tabInstanceSpecific.Content;

            if (settingsPage != null)
                settingsPage.Save();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveSharepointSettings()
        {
            SharepointSettings settingsPage = null;
            // Only a SharepointSettings page is saved; any other content leaves this a no-op.
            if (tabInstanceSpecific.Content != null && tabInstanceSpecific.Content is SharepointSettings)
                settingsPage = (SharepointSettings)tabInstanceSpecific.Content;

            if (settingsPage != null)
                settingsPage.Save();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static System.Windows.Forms.DialogResult InvalidSettings()
        {
            // Uses the Windows Forms message box, not the WPF MessageBox alias imported above, and
            // shows only an OK button.
            return System.Windows.Forms.MessageBox.Show(LenguageResources.Language.Error_loading_settings, LenguageResources.Language.Error, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.None);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IEnumerable<ObservableExtension> ExtensionsFromGroup(object g)
        {
            // These object-typed helpers cast directly, so an argument of another type throws
            // InvalidCastException rather than returning null or false.
            return (((ObservableGroup)g).Extensions);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsChecked(object e)
        {
            return ((ObservableExtension)e).Checked;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void RefreshTabControl()
        {
            // Clearing first means a null or empty Profile.Templates leaves TemplatesRaw empty
            // rather than holding stale entries.
            TemplatesRaw.Clear();
            if (Profile.Templates != null)
            {
                if (Profile.Templates.Count > 0)
                {
                    foreach (var t in Profile.Templates)
                    {
                        TemplatesRaw.Add(t);
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static GroupResponseModel AssignGroup(object i)
        {
            return (GroupResponseModel)(i);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Guid ActionID(object g)
        {
            return (((GroupActionsResponseModel)g).ID);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int ConfigurationID(object o)
        {
            return (((ExtensionConfigurationResponseModel)o).ID);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private ObservableExtension CreateObservableExt(ExtensionResponseModel extension)
        {
            // Checked is true when at least one extension configuration names this extension.
            // MultipleActions needs two or more group actions: one matching action gives false,
            // two give true. Both profile collections must be non-null.
            return new ObservableExtension
            {
                ID = extension.ID,
                Name = extension.Name,
                Checked = Profile.ExtensionConfigurations.Where(c => c.ExtensionID == extension.ID).Any(),
                MultipleActions = Profile.GroupActions.Where(g => g.ExtensionID == extension.ID).Count() > 1
            };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool AreActionable(object x)
        {
            // Any non-null ActionsURL counts, including an empty string.
            return (((GroupActionsResponseModel)x).ActionsURL != null);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsDefaultOrParent(object ext)
        {
            // True whenever User is set, false only when it is null.
            return (((ParentExtensionResponseModel)ext).User == null) ? false : true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClearRootPanel()
        {
            stkRoot.Children.Clear();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnProfileChanged(object s, EventArgs e)
        {
            // A profile change marks both the configuration and the profile as changed.
            IsConfigurationDirty = hasProfileChanged = true;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CheckMetashieldActivation()
        {
            // The parameterless overload returns Task<bool>. The continuation passes that result
            // to the bool overload; no scheduler is given, so TaskScheduler.Current runs it.
            UpdateVisualRegisterData().ContinueWith(Registered_Refreshed);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Registered_Refreshed(Task<bool> registered)
        {
            // Result rethrows as AggregateException if the status task faulted.
            UpdateVisualRegisterData(registered.Result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool HasCommand(object act)
        {
            return ((GroupActionsResponseModel)act).GuiLaunchCommand != null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoRefreshTemplates()
        {
            try
            {
                MetashieldConstants constants = new MetashieldConstants();
                using (MetashieldHttpClient httpClient = new MetashieldHttpClient(connectionString, constants.headers, proxy, validateCertificate))
                {
                    // Result blocks this thread until the engine answers.
                    var templates = httpClient.GetTemplates().Result;
                    if (templates.Count > 0)
                    {
                        var refresh = false;
                        // A different count always forces a refresh. With equal counts, a refresh
                        // happens when any local template is missing by file name or has a
                        // different version. For example, local {a v1, b v1} against server {a v1,
                        // b v2} refreshes, and so does server {a v1, c v1}, because b is missing.
                        if (templates.Count == TemplatesRaw.Count)
                        {
                            foreach (var raw in TemplatesRaw)
                            {
                                var fresh = templates.Where(f => f.TemplateFileName == raw.TemplateFileName).FirstOrDefault();
                                if (fresh == null || fresh.Version != raw.Version)
                                {
                                    refresh = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            refresh = true;
                        }

                        if (refresh)
                        {
                            // The replacement runs through the Dispatcher so the collection
                            // changes on the control's thread. It replaces the whole list, not
                            // just the changed items.
                            Dispatcher.Invoke(() =>
                            {
                                TemplatesRaw.Clear();
                                foreach (var t in templates)
                                {
                                    TemplatesRaw.Add(t);
                                }
                            });
                        }
                    }
                    else
                    {
                        // An empty server list clears the local list too.
                        Dispatcher.Invoke(() =>
                        {
                            TemplatesRaw.Clear();
                        });
                    }

                    // An Unauthorized or PaymentRequired status from the request prompts a
                    // registration status update. Its task is not awaited here.
                    if (httpClient.LastStatusCode == HttpStatusCode.Unauthorized || httpClient.LastStatusCode == HttpStatusCode.PaymentRequired)
                    {
                        UpdateVisualRegisterData();
                    }
                }
            }
            catch (Exception e) { }
            finally
            {
                // Every exception is swallowed above, so this reset is what lets a later refresh
                // start after a failure.
                refreshingTemplates = false;
            }
        }

        /// <summary>
        /// Runs on the UI thread once an unregister request has ended: the licence buttons come
        /// back and show the engine's registration state.
        /// </summary>
        private async void UnregisterFinished(bool success)
        {
            // Both licence buttons are re-enabled whether the unregister succeeded or not, before
            // the licence state is reloaded.
            btnRemoveLicense.IsEnabled = btnUnregister.IsEnabled = true;
            await UpdateLicenseState();
        }

        // Run on a seperate thread.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DoUnregister()
        {
            HttpStatusCode statusCode;
            bool success = false;
            try
            {
                MetashieldConstants constants = new MetashieldConstants();
                using (MetashieldHttpClient httpClient = new MetashieldHttpClient(connectionString, constants.headers, proxy, validateCertificate))
                {
                    // The request is sent with an empty string argument and blocks on Result until
                    // the engine answers.
                    EngineHttpClientResponse response = httpClient.UnregisterInstance(string.Empty).Result;
                    statusCode = response.StatusCode;

                    // Only OK, Created and NoContent count as success; any other status shows the
                    // failure message and leaves success false.
                    if (statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.Created || statusCode == HttpStatusCode.NoContent)
                    {
                        success = true;
                    }
                    else
                    {
                        MessageBox.Show(LenguageResources.Language.Unregister_instance_failure, string.Empty, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }

            }
            catch (Exception ex)
            {
                // Faults from the blocking request, including AggregateException from Result, show
                // the connection error and log the exception message.
                MessageBox.Show(LenguageResources.Language.Error_connection_engine, string.Empty, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                TraceLog.Instance.TraceError(string.Format(LenguageResources.Language.Error__, ex.Message));
            }
            finally
            {
                // Invoke is synchronous, so the buttons are restored on the UI thread before
                // LoadSettings starts. LoadSettings runs only after a successful unregister, on
                // the thread that called this method.
                this.Dispatcher.Invoke(new Action(() => UnregisterFinished(success)));
                if (success)
                    LoadSettings();
            }
        }
    }
}
