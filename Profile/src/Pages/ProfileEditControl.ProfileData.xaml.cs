using Microsoft.Win32;
using Profile.Controls;
using Profile.Views;
using Profile.Model;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Profile.Pages
{
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool UpdateProfileFromData()
        {
            Guid configurationKey;
            ExtensionConfigurationResponseModel extConf;
            Dictionary<Guid, Guid> dicEnabledStateOfExtensions;

            try
            {
                if (Profile == null) return false;

                // Build a cache of all enabled states of extensions in the original profile.
                dicEnabledStateOfExtensions = new Dictionary<Guid, Guid>();
                // This cache must be read before the clear below, because it is the only record of
                // the enabled-state keys already held by the engine.
                foreach (ExtensionConfigurationResponseModel existingConf in Profile.ExtensionConfigurations)
                {
                    foreach (ExtensionEnabledStateResponseModel extES in existingConf.ExtensionEnabledStates)
                    {
                        // Add throws on a duplicate key, so a configuration with more than one
                        // enabled state aborts the whole update and the method returns false.
                        dicEnabledStateOfExtensions.Add(existingConf.Key, extES.Key);
                    }
                }

                // Delete all from the original profile.
                Profile.ExtensionConfigurations.Clear();

                // Find all extensions who have changed state.
                foreach (ObservableExtension ext in ExtensionGroups.SelectMany(group => group.Extensions).Where(x => x.ConfigurationKey != x.EnabledStateKey))
                {
                    // Lookup by the configuration key that the cache was built from; only
                    // extensions whose configuration key differs from their enabled-state key
                    // reach this point.
                    if (dicEnabledStateOfExtensions.ContainsKey(ext.ConfigurationKey) == false)
                    {
                        // This extension was new, thus it does not exist in the original cache dictionary.
                        configurationKey = Guid.NewGuid();
                    }
                    else
                    {
                        // Extension was already existing, reuse key.
                        configurationKey = dicEnabledStateOfExtensions[ext.ConfigurationKey];
                    }

                    // Modify the data from the relevant extension configuration.
                    extConf = new ExtensionConfigurationResponseModel();
                    // The enabled-state key set on the next line carries the identity of the
                    // extension; this outer key is generated fresh on every call.
                    extConf.Key = Guid.NewGuid(); // The Guid is discarded by the engine; the enabled state is not.
                    extConf.ExtensionEnabledStates.Add(new ExtensionEnabledStateResponseModel { Key = configurationKey });

                    // Take over the template only when one with a key was chosen.
                    if (ext.TemplateRaw != null && ext.TemplateRaw.Id.CompareTo(Guid.Empty) != 0)
                    {
                        // A null template, or one whose key is Guid.Empty, leaves the
                        // configuration without a template rather than sending an empty one.
                        extConf.Template = ext.TemplateRaw;
                    }

                    // Only changed extensions are added back, so an extension whose two keys are
                    // equal is dropped from the profile entirely.
                    Profile.ExtensionConfigurations.Add(extConf);
                }

                Profile.Templates = TemplatesRaw;
                // Templates are replaced after the configurations so that the profile sent to the
                // engine carries the current template set.
                return true;
            }
            catch (Exception ex)
            {
                // Errors are logged with the type name only, and the caller decides what to do
                // with the false result.
                TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl), ": ", ex));
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GetDataFromProfile()
        {
            ExtensionGroups = new List<ObservableGroup>();

            try
            {
                // Force code to run on UI Thread.
                Dispatcher.Invoke(delegate
                {
                    // The collection is created on the UI thread so that bound controls are not
                    // touched from a worker thread.
                    TemplatesRaw = new System.Collections.ObjectModel.ObservableCollection<TemplateResponseModel>();
                });

                // Get the right extensions with actions and place those in the constructed framework above.
                IEnumerable<GroupResponseModel> groups = from groupActionsListItem in Profile.Extensions
                                                         select groupActionsListItem.Group;
                // Groups repeat once per extension, so they are deduplicated by key before
                // ordering; with several groups sharing a key, the first one met is kept.
                foreach (GroupResponseModel group in groups.DistinctBy(group => group.Key, null).OrderBy(group => group.Order))
                {
                    ObservableGroup observableGroup;
                    observableGroup = new ObservableGroup
                    {
                        GroupId = Dispatcher.Invoke(() => ((MainWindow)Application.Current.MainWindow).extensions.ContainsKey(group.Key) == true ? ((MainWindow)Application.Current.MainWindow).extensions[group.Key] : group.Title),
                        GroupKey = group.Key,
                        GroupActions = Profile.GroupActions.Where(item => item.GroupKey == group.Key).Select(item => item).ToList(),
                        Extensions = Profile.Extensions.Where(item => item.Group.Key == group.Key).Select(extResponseModel => new ObservableExtension
                        {
                            ConfigurationKey = extResponseModel.Key,
                            EnabledStateKey = extResponseModel.EnabledStateKey,
                            ConnectorKey = extResponseModel.ConnectorKey,
                            DictionaryName = extResponseModel.DictionaryName,
                            Title = extResponseModel.Title,
                            TemplateRaw = extResponseModel.Template,
                            Active = extResponseModel.Active
                        }).ToList()
                    };
                    ExtensionGroups.Add(observableGroup);

                    ObservableGroup addedGroup;
                    // LastOrDefault returns the group added just above, so the checks below apply
                    // to the current group only.
                    addedGroup = ExtensionGroups.LastOrDefault();
                    if (addedGroup != null)
                    {
                        addedGroup.IsKnown = addedGroup.Extensions.Any(x => x.IsKnowExtension == true);
                        foreach (ObservableExtension extension in addedGroup.Extensions)
                        {
                            // Each child extension reports its changes to the group, which keeps
                            // the group's own state in sync with its children.
                            extension.PropertyChanged += addedGroup.ChildActive_PropertyChanged;
                        }
                        // An empty property name tells listeners that every property of the group
                        // may have changed.
                        addedGroup.OnPropertyChanged(this, new PropertyChangedEventArgs(string.Empty));
                    }
                }

                // Get the right extenionconfignames only where there is a enbledstate which is not empty, since we then know there is a KB present.
                ExtensionConfigurationResponseModel[] extConfigurationsSelection =
                    Profile.ExtensionConfigurations.Where(extConfigurationItem =>
                        extConfigurationItem.ExtensionEnabledStates.Any(filterItem =>
                            filterItem.Key.CompareTo(Guid.Empty) != 0)).ToArray();

                // Combine these with the displayed extensions.
                foreach (ObservableGroup itemGroup in ExtensionGroups)
                {
                    foreach (ObservableExtension extension in itemGroup.Extensions)
                    {
                        TemplateResponseModel matchingTemplate = null;

                        // If the profile configuration states the template for this extension, match it to the existing templates.
                        var extConf = extConfigurationsSelection.FirstOrDefault(modelItem => modelItem.ExtensionEnabledStates.FirstOrDefault().Key.Equals(extension.EnabledStateKey));
                        if (extConf != null)
                            matchingTemplate = Templates.FirstOrDefault(templateItem => templateItem.Id.CompareTo(extConf.TemplateKey) == 0);

                        if (matchingTemplate != null)
                            extension.TemplateRaw = matchingTemplate;

                        // Default to the first template when none is set.
                        if (extension.TemplateRaw == null)
                        {
                            // First throws when Templates is empty; the catch below then logs it
                            // and leaves the remaining extensions without a template.
                            extension.TemplateRaw = Templates.First();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl), ": ", ex));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void PaintUiFromData()
        {
            ExtensionControl extensionControl;

            try
            {
                Dispatcher.Invoke(delegate
                {
                    // Children can only be changed on the UI thread, so every change to the panel
                    // goes through the Dispatcher.
                    stkRoot.Children.Clear();
                });

                // Groups are painted sorted by display name, whereas they were loaded sorted by
                // Order.
                foreach (ObservableGroup itemGroup in
                    from observableGroup
                    in ExtensionGroups
                    orderby observableGroup.GroupId
                    select observableGroup)
                {
                    ExtensionGroupControl groupControl;

                    groupControl = new ExtensionGroupControl
                    {
                        Title = itemGroup
                    };

                    foreach (ObservableExtension extension in itemGroup.Extensions)
                    {
                        // Generate the new control and fill it with data to display.
                        extensionControl = new ExtensionControl
                        {
                            Extension = extension
                        };
                        groupControl.ExtensionControlList.Add(extensionControl);
                        extensionControl.ConfigurationChanged += new System.EventHandler(delegate
                        {
                            // Any change in a child control marks both the configuration and the
                            // profile as changed.
                            IsConfigurationDirty = hasProfileChanged = true;
                        });
                    }

                    // Add the grouped extensions to the stack panel and make them visibile.
                    Dispatcher.Invoke(delegate
                    {
                        stkRoot.Children.Add(groupControl);
                    });
                }
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl), ": ", ex));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            BackToMain();
        }

        /// <summary>
        /// Leaves the editor: closes the window that hosts it.
        /// </summary>
        private void BackToMain()
        {
            Window.GetWindow(this)?.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void btnApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((Button)sender).IsEnabled = ((Button)sender).IsHitTestVisible = false;

                // The edition page and the engine tab are kept in the instance's configuration, even when
                // the engine's profile cannot be read.
                SaveInstanceSpecificSettings();
                if (engineConfigurationDirty)
                    SaveEngineConfiguration(false);

                // A failed update has already emptied or partly rebuilt the profile's
                // configurations, so the send is aborted instead.
                if (UpdateProfileFromData() == false)
                {
                    // Show the error window.
                    throw new Exception("An error occurred while reading all configuration data from the profile, aborting.");
                }

                // Try to make changes live.
                SaveChangesOnEngine(Profile, true);

                // Back to main/details.
                SettingsSavedOnEngine += OnSettingsSavedOnEngine;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl), ": ", ex));
                // The error window; the button comes back so the user can try again.
                MessageBox.Show(ex.Message, LenguageResources.Language.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                ((Button)sender).IsEnabled = ((Button)sender).IsHitTestVisible = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ((Button)sender).IsEnabled = ((Button)sender).IsHitTestVisible = false;

                // The edition page and the engine tab are kept in the instance's configuration, even when
                // the engine's profile cannot be read.
                SaveInstanceSpecificSettings();
                if (engineConfigurationDirty)
                    SaveEngineConfiguration(false);

                if (UpdateProfileFromData() == false)
                {
                    // Show the error window.
                    throw new Exception("An error occurred while reading all configuration data from the profile, aborting.");
                }

                // Try to make changes live.
                SaveChangesOnEngine(Profile, true);

                // Back to main/details.
                SettingsSavedOnEngine += OnSettingsSavedOnEngine;
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl), ": ", ex));
                // The error window; the button comes back so the user can try again.
                MessageBox.Show(ex.Message, LenguageResources.Language.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                ((Button)sender).IsEnabled = ((Button)sender).IsHitTestVisible = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSettingsSavedOnEngine(object sender, EventArgs e)
        {
            Action action;

            // The handler detaches itself at once, so it fires once per successful send even when
            // several have attached it.
            SettingsSavedOnEngine -= OnSettingsSavedOnEngine;
            action = delegate ()
            {
                BackToMain();
            };
            // Navigation is skipped while unsaved edits remain, so those edits are not lost; the
            // engine did not take them, so Save and Apply come back for another try.
            if (IsConfigurationDirty == false)
            {
                // Background priority lets pending UI work finish before leaving the page.
                Dispatcher.Invoke(action, DispatcherPriority.Background, null);
            }
            else
                Dispatcher.Invoke(() => btnSave.IsEnabled = btnSave.IsHitTestVisible = btnApply.IsEnabled = btnApply.IsHitTestVisible = true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnLog_Click(object sender, RoutedEventArgs e)
        {
            // Try to open the engine log file.
            try
            {
                // This opens the log with the default handler for its file type, under the user's
                // local application data folder.
                Process.Start(System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "JALRIDEX\\MetaDefender Core Config Tool\\ETool.log"));
            }
            catch (Exception ex)
            {
                TraceLog.Instance.TraceError(string.Concat(nameof(ProfileEditControl) + " - " + nameof(btnLog_Click), ": ", ex));
            }
        }
    }
}
