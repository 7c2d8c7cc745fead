/*
 * Sends an edited profile to the engine over HTTP and syncs the control's unsaved-changes flags
 * with the result. A 200 reply clears the flags. Any other status keeps them set and shows a
 * message, and 401 or 402 also refresh registration data. OnSettingsSavedOnEngine runs however the
 * call ends.
 */
namespace Profile.Pages
{
    using EngineCommunication;
    using EngineCommunication.ResponseMessages;
    using LenguageResources;
    using MetashieldConfiguration;
    using RequestResponseModels.RequestResponseModels;
    using System;
    using System.ComponentModel;
    using System.Management;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.ServiceProcess;
    using System.Windows;
    using System.Windows.Controls;
    using DialogResult = System.Windows.Forms.DialogResult;
    using MessageBox = System.Windows.Forms.MessageBox;
    using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;

    public partial class ProfileEditControl : System.Windows.Controls.UserControl, System.ComponentModel.INotifyPropertyChanged, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
	{
		/// <summary>
		/// Being async void, callers cannot await this, so OnSettingsSavedOnEngine is the only sign
		/// of completion.
		/// </summary>
		public async void SaveChangesOnEngine(ProfileResponseModel profile, bool showSavedMessage)
		{
            try
			{
                MetashieldConstants metashieldConstants = new MetashieldConstants();
                using (MetashieldHttpClient metashieldHttpClient = new MetashieldHttpClient(this.connectionString, metashieldConstants.headers, this.proxy, this.validateCertificate))
				{
					EngineHttpClientResponse setProfileResponseModel = await metashieldHttpClient.SetProfileResponseModel(profile);
					if (setProfileResponseModel.StatusCode == HttpStatusCode.OK)
					{
						// The chained assignment clears both flags together.
						this.IsConfigurationDirty = (this.hasProfileChanged = false);
						if (showSavedMessage)
						{
							// Runs the confirmation box through the control's Dispatcher.
							this.Dispatcher.Invoke<DialogResult>(() => MessageBox.Show(LenguageResources.Language.Saved_settings));
						}
					}
					else
					{
						// A refused save leaves both flags set, so the profile still counts as
						// unsaved.
						this.IsConfigurationDirty = (this.hasProfileChanged = true);
						if (setProfileResponseModel.StatusCode == HttpStatusCode.Unauthorized)
						{
							MessageBox.Show(LenguageResources.Language.Error_Unauthorized);
						}
						else
						{
							MessageBox.Show(setProfileResponseModel.ResponseMessage);
						}
						// Registration data is reloaded only after the user closes the message
						// box.
						if (setProfileResponseModel.StatusCode == HttpStatusCode.Unauthorized || setProfileResponseModel.StatusCode == HttpStatusCode.PaymentRequired)
						{
							await this.UpdateVisualRegisterData();
						}
					}
				}
			}
			catch (Exception ex)
			{
				// A thrown request or connection failure is logged with its message, and the flags
				// are left untouched.
				TraceLog.Instance.TraceError(string.Format(LenguageResources.Language.Error_saving_settings, ex.Message));
				MessageBox.Show(LenguageResources.Language.Error_connection_engine, LenguageResources.Language.Connection_error, MessageBoxButtons.OK);
			}
			finally
			{
				// Runs on success, on a refused save and after an exception.
				this.OnSettingsSavedOnEngine();
			}
		}
    }
}
