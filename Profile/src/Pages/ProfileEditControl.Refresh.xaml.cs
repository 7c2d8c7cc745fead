/*
 * Loads and saves the profile edited by this WPF control, talking to the engine over HTTP.
 * RefreshData first updates the registration visuals, then shows the profile stored in settings
 * and replaces it with the engine's copy when that copy differs, writing the result back to
 * settings. UpdateProfileData saves local configuration on a worker thread, then either sends the
 * profile to the engine or, when the registration check fails, shows messages and marks the
 * settings as saved. Both methods share the settings, Profile and button state with the rest of
 * the class, and touch controls only through Dispatcher.Invoke.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using EngineCommunication;
using EngineCommunication.ResponseMessages;
using MetashieldConfiguration;
using Profile.Model;
using RequestResponseModels.RequestResponseModels;
using MessageBox = System.Windows.Forms.MessageBox;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace Profile.Pages
{
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        public async Task RefreshData()
        {
            await UpdateVisualRegisterData();
            // The lock serializes the synchronous part of overlapping refreshes, so two of them
            // cannot interleave their assignments to Profile and settings.Profile.
            lock (_uiRefreshLock)
            {
                if (settings != null)
                {
                    ProfileResponseModel profile = null;
                    try
                    {
                        MetashieldConstants metashieldConstants = new MetashieldConstants();
                        ClientHeaders header = metashieldConstants.headers;
                        // A null profile or one with an empty Id counts as none: the cancel button
                        // is shown. Otherwise it is hidden, with Hidden in hosted instances (space
                        // kept in the layout) and Collapsed elsewhere.
                        if (settings.Profile != null && settings.Profile.Id != Guid.Empty)
                        {
                            Profile = settings.Profile;
                            GetDataFromProfile();
                            if (isSharepointOrIisGeneralInstance) //Hosted environment
                                Dispatcher.Invoke(new Func<Visibility>(() => btnCancel.Visibility = Visibility.Hidden));
                            else
                                Dispatcher.Invoke(new Action(() => btnCancel.Visibility = Visibility.Collapsed));
                        }
                        else
                            Dispatcher.Invoke(() => btnCancel.Visibility = Visibility.Visible);
                        using (var engine = new MetashieldHttpClient(connectionString, header, proxy,
                            validateCertificate))
                        {
                            // When no connection is available, profile stays null and the
                            // comparison below is skipped, so the stored profile stays on screen.
                            if (engine.IsEngineConnectionAvailable())
                            {
                                // .Result blocks this thread, still inside the lock, until the
                                // engine answers.
                                profile = engine.GetProfileResponseModel().Result;
                                if (engine.LastStatusCode == HttpStatusCode.Unauthorized
                                    || engine.LastStatusCode == HttpStatusCode.PaymentRequired)
                                {
                                    UpdateVisualRegisterData();
                                }
                            }

                            // Example: the stored profile has Id A modified at T1. If the engine
                            // returns Id A at T2, the profile is replaced and redisplayed; if it
                            // returns Id A at T1, nothing changes. A response with an empty Id is
                            // ignored.
                            if (profile != null && profile.Id != Guid.Empty
                                && (Profile == null || profile.Id != Profile.Id
                                    || profile.LastModification != Profile.LastModification))
                            {
                                Profile = profile;
                                GetDataFromProfile();
                                if (isSharepointOrIisGeneralInstance)
                                {
                                    Dispatcher.Invoke(() => btnCancel.Visibility = Visibility.Hidden);
                                }
                                else
                                {
                                    Dispatcher.Invoke(new Action(() => btnCancel.Visibility = Visibility.Collapsed));
                                }

                                settings.Profile = Profile;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure during the refresh is logged, and the stored copy is still
                        // written back in the finally block.
                        TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl), ": ", ex));
                        Dispatcher.Invoke(new Func<DialogResult>(() => DialogResult.OK));
                    }
                    finally
                    {
                        // This runs even after an exception, so settings ends up holding whichever
                        // profile was last assigned to Profile.
                        Dispatcher.Invoke(new Action(() => settings.Profile = Profile));
                    }                    
                }                
            }
        }

        /// <summary>
        /// The whole body runs on a thread-pool thread, so each read or write of a control goes
        /// through the Dispatcher. showSavedMessage requests a confirmation box and forceClose
        /// signals completion when there is no profile to send.
        /// </summary>
        private async Task UpdateProfileData(bool showSavedMessage = false, bool forceClose = false)
        {
            await Task.Run(() =>
            {
                try
                {
                    // Local configuration is saved before the engine is contacted, so it persists
                    // even if a later step throws.
                    MetaConfig.Instance.Save();
                    SaveInstanceSpecificSettings();
                    // Blocks until the registration check finishes; a true result takes the path
                    // that talks to the engine.
                    if (this.UpdateVisualRegisterData().Result)
                    {
                        // With no profile to send, forceClose signals completion directly;
                        // otherwise settings are reloaded.
                        var responseProfile = GetProfile();
                        if (responseProfile!=null)
                            SaveChangesOnEngine(responseProfile, showSavedMessage);
                        else if (forceClose)
                            OnSettingsSavedOnEngine();
                        else
                            LoadSettings();

                        UpdateVisualRegisterData(true);

                    }
                    else
                    {
                        // Tracks whether the unregistered warning was shown, so the saved message
                        // below is not shown on top of it.
                        var hasUnregistered = false;
                        // The unregistered warning appears only when both tabs are visible, and it
                        // suppresses the saved message. The tabs are read on the UI thread.
                        if (Dispatcher.Invoke(() => this.tabProfile.Visibility == Visibility.Visible && this.tabTemplate.Visibility == Visibility.Visible))
                        {
                            Dispatcher.Invoke(() => MessageBox.Show(LenguageResources.Language.Application_unregistered, LenguageResources.Language.Error, MessageBoxButtons.OK));
                            hasUnregistered = true;
                        }
                        UpdateVisualRegisterData(false);
                        if (showSavedMessage && !hasUnregistered)
                            Dispatcher.Invoke(() => MessageBox.Show(LenguageResources.Language.Settings_saved, LenguageResources.Language.Saved, MessageBoxButtons.OK, MessageBoxIcon.None));
                        this.IsConfigurationDirty = false;
                        OnSettingsSavedOnEngine();
                    }
                    // The dirty flag ends cleared on both paths; an exception before this point
                    // leaves it as it was.
                    this.IsConfigurationDirty = false;
                }
                catch (Exception ex)
                {
                    // The message includes the full exception text after the standard error
                    // message.
                    this.Dispatcher.Invoke(() => MessageBox.Show(MetashieldConstants.errorMessage + Environment.NewLine + ex, LenguageResources.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk));
                }
                finally
                {
                    // The three buttons are re-enabled whatever the outcome, including after an
                    // exception.
                    Dispatcher.Invoke(() =>
                        {
                            btnApply.IsEnabled = true;
                            btnCancel.IsEnabled = true;
                            return btnSave.IsEnabled = true;
                        });
                }
            });
        }
    }
}
