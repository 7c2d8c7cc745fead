using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using System.Windows.Threading;
using MetashieldConfiguration;
using RequestResponseModels.RequestResponseModels;
using Constants = global::Profile.Classes.Constants;

namespace Profile.Pages
{
  /// <summary>
  /// Interaction logic for ProfileEditControl.xaml
  /// </summary>
  public partial class ProfileEditControl : global::System.Windows.Controls.UserControl, global::System.ComponentModel.INotifyPropertyChanged, global::System.Windows.Markup.IComponentConnector, global::System.Windows.Markup.IStyleConnector
  {
		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
			switch (connectionId)
			{
			case 1:
				this.tabControl = ((System.Windows.Controls.TabControl)(target));
				this.tabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.tabControl_SelectionChanged);
				return;
			case 2:
				this.tabInstanceSpecific = ((System.Windows.Controls.TabItem)(target));
				return;
			case 3:
				this.tabProfile = ((System.Windows.Controls.TabItem)(target));
				return;
			case 4:
				this.stkRoot = ((System.Windows.Controls.StackPanel)(target));
				return;
			case 5:
				this.tabTemplate = ((System.Windows.Controls.TabItem)(target));
				return;
			case 6:
				this.btnNewTemplate = ((System.Windows.Controls.Button)(target));
				this.btnNewTemplate.Click += new System.Windows.RoutedEventHandler(this.btnNewTemplate_Click);
				return;
			case 9:
				this.tabLicense = ((System.Windows.Controls.TabItem)(target));
				return;
			case 10:
				this.txtMachineID = ((System.Windows.Controls.TextBox)(target));
				return;
			case 11:
				this.btnClipboard = ((System.Windows.Controls.Button)(target));
				this.btnClipboard.Click += new System.Windows.RoutedEventHandler(this.btnClipboard_Click);
				return;
			case 12:
				this.grdLicense = ((System.Windows.Controls.Grid)(target));
				return;
			case 13:
				this.txtLicense = ((System.Windows.Controls.TextBox)(target));
				return;
			case 14:
				this.btnAddLicense = ((System.Windows.Controls.Button)(target));
				this.btnAddLicense.Click += new System.Windows.RoutedEventHandler(this.btnAddLicense_Click);
				return;
			case 15:
				this.btnRemoveLicense = ((System.Windows.Controls.Button)(target));
				// The remove-license button shares the unregister handler with btnUnregister, so
				// both buttons run the same logic.
				this.btnRemoveLicense.Click += new System.Windows.RoutedEventHandler(this.btnUnregister_Click);
				return;
			case 16:
				this.stkSuccess = ((System.Windows.Controls.StackPanel)(target));
				return;
			case 17:
				this.linkWeb = ((System.Windows.Controls.TextBlock)(target));
				return;
			case 18:
				((System.Windows.Documents.Hyperlink)(target)).RequestNavigate += new System.Windows.Navigation.RequestNavigateEventHandler(this.Hyperlink_RequestNavigate);
				return;
			case 19:
				this.tabEngine = ((System.Windows.Controls.TabItem)(target));
				return;
			case 20:
				this.txtHost = ((System.Windows.Controls.TextBox)(target));
				this.txtHost.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 21:
				this.txtPort = ((System.Windows.Controls.TextBox)(target));
				this.txtPort.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Engine_ConfigurationChanged);
				// Port boxes also filter keystrokes through txt_PreviewTextInput before
				// TextChanged fires.
				this.txtPort.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.txt_PreviewTextInput);
				return;
			case 22:
				this.chkForceSSL = ((System.Windows.Controls.CheckBox)(target));
				// Check boxes report changes through Click rather than Checked, so programmatic
				// IsChecked changes do not reach Engine_ConfigurationChanged.
				this.chkForceSSL.Click += new System.Windows.RoutedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 23:
				this.chkValidateCertificate = ((System.Windows.Controls.CheckBox)(target));
				this.chkValidateCertificate.Click += new System.Windows.RoutedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 24:
				this.chkUseProxy = ((System.Windows.Controls.CheckBox)(target));
				this.chkUseProxy.Click += new System.Windows.RoutedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 25:
				this.txtProxyHost = ((System.Windows.Controls.TextBox)(target));
				this.txtProxyHost.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 26:
				this.txtProxyPort = ((System.Windows.Controls.TextBox)(target));
				this.txtProxyPort.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Engine_ConfigurationChanged);
				this.txtProxyPort.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(this.txt_PreviewTextInput);
				return;
			case 27:
				this.txtProxyUsername = ((System.Windows.Controls.TextBox)(target));
				this.txtProxyUsername.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 28:
				this.chkProxySSL = ((System.Windows.Controls.CheckBox)(target));
				this.chkProxySSL.Click += new System.Windows.RoutedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 29:
				this.txtProxyPassword = ((System.Windows.Controls.PasswordBox)(target));
				// PasswordBox has no TextChanged; PasswordChanged routes the proxy password into
				// the same change handler.
				this.txtProxyPassword.PasswordChanged += new System.Windows.RoutedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 30:
				this.btnTestConnection = ((System.Windows.Controls.Button)(target));
				this.btnTestConnection.Click += new System.Windows.RoutedEventHandler(this.btnTestConnection_Click);
				return;
			case 31:
				this.appbar_lightning = ((System.Windows.Controls.Canvas)(target));
				return;
			case 32:
				this.txtID = ((System.Windows.Controls.TextBox)(target));
				this.txtID.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.Engine_ConfigurationChanged);
				return;
			case 33:
				this.btnRegister = ((System.Windows.Controls.Button)(target));
				this.btnRegister.Click += new System.Windows.RoutedEventHandler(this.btnRegister_Click);
				return;
			case 34:
				this.btnUnregister = ((System.Windows.Controls.Button)(target));
				this.btnUnregister.Click += new System.Windows.RoutedEventHandler(this.btnUnregister_Click);
				return;
			case 35:
				this.btnSave = ((System.Windows.Controls.Button)(target));
				this.btnSave.Click += new System.Windows.RoutedEventHandler(this.btnSave_Click);
				return;
			case 36:
				this.btnCancel = ((System.Windows.Controls.Button)(target));
				this.btnCancel.Click += new System.Windows.RoutedEventHandler(this.btnCancel_Click);
				return;
			case 37:
				this.btnApply = ((System.Windows.Controls.Button)(target));
				this.btnApply.Click += new System.Windows.RoutedEventHandler(this.btnApply_Click);
				return;
			}
			// Reached only for an id no case handles, since every case returns; that is the only
			// path that sets _contentLoaded here.
			this._contentLoaded = true;
		}

		[global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
		[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
		[global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void global::System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target) {
			// Wires buttons created inside a template, so one handler serves every templated row;
			// break is used here because nothing follows the switch.
			switch (connectionId)
			{
			case 7:
				((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.btnEditTemplate_Click);
				break;
			case 8:
				((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.btnRemoveTemplate_Click);
				break;
			}
		}

    /// <summary>
    /// Builds the tabs for the installed instance type, then loads the connection string and
    /// settings; those loads run last so they see the flags set here.
    /// </summary>
    private void SetSettings(object s, global::System.Windows.RoutedEventArgs e) {
      GetHardwareId();
      var response = new MetashieldConstants();
      var profile = response.headers;
      string instanceType = (string)profile.InstanceType;

      // Each instance type has two accepted constants, and either one selects the same branch.
      if (instanceType == Constants.InstanceTypes.outlookA || instanceType == Constants.InstanceTypes.outlookB) {
        this.tabInstanceSpecific.Content = new global::Profile.Controls.OutlookSettings();
        this.tabInstanceSpecific.Visibility = global::System.Windows.Visibility.Visible;
        this.tabInstanceSpecific.Header = Constants.TabHeaders.outlookSettings;
        isOutlookInstance = true;
      }
      else if (instanceType == Constants.InstanceTypes.otherA || instanceType == Constants.InstanceTypes.otherB) {
        // no instance specific settings for these types
      }
      else if (instanceType == Constants.InstanceTypes.fileServerA || instanceType == Constants.InstanceTypes.fileServerB) {
        this.tabInstanceSpecific.Content = new global::Profile.Controls.FileServerSettings {
          // The negative margin pulls the file server control out to the tab edges.
          Margin = new global::System.Windows.Thickness(-2)
        };
        this.tabInstanceSpecific.Visibility = global::System.Windows.Visibility.Visible;
        this.tabInstanceSpecific.Header = Constants.TabHeaders.fileServerSettings;
        isFileserverInstance = true;
      }
      else if (instanceType == Constants.InstanceTypes.webA || instanceType == Constants.InstanceTypes.webB
        || instanceType == Constants.InstanceTypes.webC || instanceType == Constants.InstanceTypes.webD) {
        // A web instance without the engine enabled only loses the engine tab; the specific tab
        // stays as it was and no instance flag is set.
        if (!Convert.ToBoolean(profile.EngineEnabled)) {
          this.tabEngine.Visibility = global::System.Windows.Visibility.Collapsed;
        }
        else {
          isSharepointOrIisGeneralInstance = true;
          this.tabInstanceSpecific.Content = new global::Profile.Controls.SharepointSettings();
          this.tabInstanceSpecific.Visibility = global::System.Windows.Visibility.Visible;
          // webA and webC share one header and webB and webD the other; any web type outside these
          // pairs keeps the tab with its existing header.
          if (instanceType == Constants.InstanceTypes.webC || instanceType == Constants.InstanceTypes.webA) {
            this.tabInstanceSpecific.Header = Constants.TabHeaders.webSettingsA;
          }
          else if (instanceType == Constants.InstanceTypes.webD || instanceType == Constants.InstanceTypes.webB) {
            this.tabInstanceSpecific.Header = Constants.TabHeaders.webSettingsB;
          }
          // Enabled web instances use their own settings control in place of the profile and
          // template tabs.
          this.tabProfile.Visibility = global::System.Windows.Visibility.Collapsed;
          this.tabTemplate.Visibility = global::System.Windows.Visibility.Collapsed;
        }
      }

      LoadConnectionString();
      LoadSettings();
    }

    /// <summary>
    /// Matches a collection-changed handler; it re-raises both bound properties so the list and the
    /// no-license state refresh together.
    /// </summary>
    private void LoadData(object s, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
      this.RaisePropertyChanged("Items");
      this.RaisePropertyChanged("NoLicenses");
    }

    /// <summary>
    /// Disables save, cancel and apply while registration runs; the chained assignment returns
    /// false, the value just set.
    /// </summary>
    private bool Engine_Register() {
      return this.btnSave.IsEnabled = this.btnCancel.IsEnabled = this.btnApply.IsEnabled = false;
    }

    /// <summary>
    /// Runs as a task continuation, possibly off the UI thread, so the re-enable is marshalled
    /// through the Dispatcher; it returns true, the value assigned.
    /// </summary>
    private bool Engine_RegisterDone(global::System.Threading.Tasks.Task t) {
      return this.Dispatcher.Invoke(() => this.btnSave.IsEnabled = this.btnCancel.IsEnabled = this.btnApply.IsEnabled = true);
    }

    /// <summary>
    /// Re-enables the three buttons directly, so it must be called on the UI thread.
    /// </summary>
    private bool StopFirewallWarning() {
      return this.btnSave.IsEnabled = this.btnCancel.IsEnabled = this.btnApply.IsEnabled = true;
    }

    private global::System.Windows.Visibility tabProfileVisibility() {
      // Hides both tabs and returns Collapsed; this and the two methods below do the same thing.
      return tabProfile.Visibility = tabTemplate.Visibility = global::System.Windows.Visibility.Collapsed;
    }

    private void Engine_ProfileNamechanged() {
      PaintUiFromData();
    }

    private global::System.Windows.Visibility tabTemplateVisibility() {
      return tabProfile.Visibility = tabTemplate.Visibility = global::System.Windows.Visibility.Collapsed;
    }

    private global::System.Windows.Visibility tabProfileVisibiltiy() {
      return tabProfile.Visibility = tabTemplate.Visibility = global::System.Windows.Visibility.Collapsed;
    }

    /// <summary>
    /// Repaints before showing the tabs so they appear with current data.
    /// </summary>
    private void tabTemplateProfileVis() {
      PaintUiFromData();
      tabProfile.Visibility = tabTemplate.Visibility = global::System.Windows.Visibility.Visible;
    }

    /// <summary>
    /// The warning has only an OK button, so the result is always OK and the caller cannot decline.
    /// </summary>
    private static global::System.Windows.Forms.DialogResult showFirewallExceptionUserWarning() {
      return global::System.Windows.Forms.MessageBox.Show(global::Profile.Classes.Constants.Windows.firewallAddPortWarning, global::Profile.Classes.Constants.General.windowTitleWarning, global::System.Windows.Forms.MessageBoxButtons.OK);
    }
  }
}
