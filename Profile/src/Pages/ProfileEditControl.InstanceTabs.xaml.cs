/*
 * Configures which tabs the profile editor shows from the instance type read from
 * MetashieldConstants headers, then loads connection and settings data, checks activation, awaits
 * the licence state and selects a visible tab. The order matters: tab visibility is fixed before
 * SelectVisibleTab runs, so the tab it picks is one that stays shown. The remaining helpers
 * refresh bindings, re-enable the Save, Cancel and Apply buttons, toggle the profile and template
 * tabs, and show a firewall warning box.
 */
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
    /// <summary>
    /// Hardware id and engine configuration are loaded before the headers are read; each
    /// instance-type branch sets tab content, header and a flag that other code can test.
    /// </summary>
    private async void SetSettings(object s, global::System.Windows.RoutedEventArgs e) {
      GetHardwareId();
      LoadEngineConfiguration();
      var constants = new MetashieldConstants();
      var headers = constants.headers;
      string instanceType = headers.InstanceId;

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
        // The negative margin widens the settings control by two units on every side inside the
        // tab.
        this.tabInstanceSpecific.Content = new global::Profile.Controls.FileServerSettings {
          Margin = new global::System.Windows.Thickness(-2)
        };
        this.tabInstanceSpecific.Visibility = global::System.Windows.Visibility.Visible;
        this.tabInstanceSpecific.Header = Constants.TabHeaders.fileServerSettings;
        isFileserverInstance = true;
      }
      else if (instanceType == Constants.InstanceTypes.webA || instanceType == Constants.InstanceTypes.webB
        || instanceType == Constants.InstanceTypes.webC || instanceType == Constants.InstanceTypes.webD) {
        // When EngineEnabled converts to false, only the engine tab is collapsed, and no
        // instance-specific tab or web flag is set.
        if (!Convert.ToBoolean(headers.EngineEnabled)) {
          this.tabEngine.Visibility = global::System.Windows.Visibility.Collapsed;
        }
        else {
          isSharepointOrIisGeneralInstance = true;
          this.tabInstanceSpecific.Content = new global::Profile.Controls.SharepointSettings();
          this.tabInstanceSpecific.Visibility = global::System.Windows.Visibility.Visible;
          // webC and webA share the first header; webD and webB share the second.
          if (instanceType == Constants.InstanceTypes.webC || instanceType == Constants.InstanceTypes.webA) {
            this.tabInstanceSpecific.Header = Constants.TabHeaders.webSettingsA;
          }
          else if (instanceType == Constants.InstanceTypes.webD || instanceType == Constants.InstanceTypes.webB) {
            this.tabInstanceSpecific.Header = Constants.TabHeaders.webSettingsB;
          }
          // Web instances with the engine enabled hide the profile and template tabs.
          this.tabProfile.Visibility = global::System.Windows.Visibility.Collapsed;
          this.tabTemplate.Visibility = global::System.Windows.Visibility.Collapsed;
        }
      }

      LoadConnectionString();
      LoadSettings();

      // With the tabs set, the engine and licence tabs show the registration state; then a
      // visible tab is selected.
      CheckMetashieldActivation();
      // SelectVisibleTab waits until the licence state has been updated, and with WPF's dispatcher
      // context it resumes on the UI thread.
      await UpdateLicenseState();
      SelectVisibleTab();
    }

    /// <summary>
    /// Matches the collection-changed handler signature, so any change to the watched collection
    /// makes bindings to Items and NoLicenses re-read.
    /// </summary>
    private void LoadData(object s, global::System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
      this.RaisePropertyChanged("Items");
      this.RaisePropertyChanged("NoLicenses");
    }

    /// <summary>
    /// Takes a Task so it can serve as a continuation; Dispatcher.Invoke moves the button updates
    /// onto the UI thread, and the chained assignment returns true.
    /// </summary>
    private bool Engine_RegisterDone(global::System.Threading.Tasks.Task t) {
      return this.Dispatcher.Invoke(() => this.btnSave.IsEnabled = this.btnCancel.IsEnabled = this.btnApply.IsEnabled = true);
    }

    /// <summary>
    /// Same as Engine_RegisterDone but runs on the calling thread, so it must be called from the UI
    /// thread.
    /// </summary>
    private bool EnableButtons() {
      return this.btnSave.IsEnabled = this.btnCancel.IsEnabled = this.btnApply.IsEnabled = true;
    }

    private global::System.Windows.Visibility HideProfileAndTemplateTabs() {
      // Hides both tabs and returns Collapsed.
      return tabProfile.Visibility = tabTemplate.Visibility = global::System.Windows.Visibility.Collapsed;
    }

    /// <summary>
    /// PaintUiFromData runs first, so the tabs show current data as they appear.
    /// </summary>
    private void ShowProfileAndTemplateTabs() {
      PaintUiFromData();
      tabProfile.Visibility = tabTemplate.Visibility = global::System.Windows.Visibility.Visible;
    }

    /// <summary>
    /// Uses the Windows Forms message box with only an OK button.
    /// </summary>
    private static global::System.Windows.Forms.DialogResult showFirewallExceptionUserWarning() {
      return global::System.Windows.Forms.MessageBox.Show(global::Profile.Classes.Constants.Windows.firewallAddPortWarning, global::Profile.Classes.Constants.General.windowTitleWarning, global::System.Windows.Forms.MessageBoxButtons.OK);
    }
  }
}
