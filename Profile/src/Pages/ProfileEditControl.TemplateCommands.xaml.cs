using LenguageResources;
using Microsoft.Win32;
using Newtonsoft.Json;
using Profile.Model;
using Profile.Pages;
using Profile.Properties;
using Profile.ViewModel;
using Profile.Views;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;

namespace Profile.Pages
{
    /// <summary>
    /// Lógica de interacción para ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Takes the featured items OnClickSave asks for; no screen shows them.
        /// </summary>
        private readonly FrameworkElement GamesPanel = new FrameworkElement();

        /// <summary>
        /// Sends the profile built from these groups to the engine; false when it cannot be built.
        /// </summary>
        private Task<bool> SaveTemplatesOnEngine(ObservableCollection<ObservableGroup> groups)
        {
            ExtensionGroups = groups.ToList();
            var profile = GetProfile();
            if (profile == null)
                return Task.FromResult(false);
            SaveChangesOnEngine(profile, false);
            return Task.FromResult(true);
        }

        private Task<Settings> GetSettingsAsync()
        {
            return Task.FromResult(settings);
        }

        private async void OnClickRemoveTemplate(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                Guid? senderID = button.Tag as Guid?;

                if (senderID.HasValue && senderID.Value != Guid.Empty)
                {
                    RequestResponseModels.RequestResponseModels.TemplateResponseModel template = this.TemplatesRaw.Where(t => t.Id == senderID).FirstOrDefault();
                    if (template != null)
                    {
                        if (MessageBox.Show(LenguageResources.Language.Delete_template_text + "\n" + template.Name + "\n", LenguageResources.Language.Delete_template, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                        {
                            await RemoveTemplateOnEngine(template).ContinueWith(async r =>
                            {
                                if (r.Result)
                                {
                                    var groups = new List<ObservableGroup>();
                                    var extensions = new List<ObservableExtension>();
                                    foreach (var group in this.ExtensionGroups)
                                    {
                                        if (group.Template.Id == template.Id)
                                            groups.Add(group);
                                        foreach (var extension in group.Extensions)
                                        {
                                            if (extension.Template.Id == template.Id)
                                                extensions.Add(extension);
                                        }
                                    }
                                    foreach (var group in groups)
                                        group.Template = StaticTemplates.DefaultTemplate;
                                    foreach (var extension in extensions)
                                        extension.Template = StaticTemplates.DefaultTemplate;

                                    this.Dispatcher.Invoke(() => this.TemplatesRaw.Remove(template));
                                    this.settings.Profile = this.GetProfile();
                                }
                            });
                        }
                    }
                }
                else
                {
                    MessageBox.Show(LenguageResources.Language.Invalid_template, LenguageResources.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                }
            }
        }
        private async void OnClickNewTemplate(object sender, RoutedEventArgs e)
        {
            Views.EditTemplate window = new Views.EditTemplate();

            bool? result = window.ShowDialog();
            if (result.Value)
            {
                var template = window.TemplateResponse;
                await SetTemplateOnEngine(template).ContinueWith(async r =>
                {
                    if (r.Result)
                    {
                        this.Dispatcher.Invoke(() =>
                        {
                            this.TemplatesRaw.Add(window.TemplateResponse);
                        });
                    }
                });
            }
        }
        private async void OnClickSave(object sender, RoutedEventArgs e)
        {
            
                bool fine = false;
                Task[] tasks = new Task[2];
                tasks[0] = Task.Run(async () =>
                {

                    fine = await SaveTemplatesOnEngine(new ObservableCollection<ObservableGroup>(this.ExtensionGroups.Select(g => (ObservableGroup)g.Clone()).ToList()));
                    if (fine)
                    {
                        App.Current.Dispatcher.Invoke(() =>
                        {
                            App.Katalog = new ObservableCollection<ObservableGroup>(this.ExtensionGroups);
                        });
                    }
                    else
                    {
                        MessageBox.Show(LenguageResources.Language.Error);

                    }


                });
                tasks[1] = Task.Run(async () =>
                {
#if !debug
                try{
                bool result= await CommonControls.UpdaterControl.CheckForUpdatesAsync(false);
                if (result)
                 CommonControls.UpdaterControl.UpdateFromEngine();

                     }
                catch { }
#endif

                });
                try
                {
                    await Task.WhenAll(tasks);
                }
                catch
                {
                    fine = false;
                    MessageBox.Show(LenguageResources.Language.Error);
                }
                // A save that failed or threw has been reported; nothing is reloaded and no success is shown.
                if (!fine)
                    return;
            try
            {
                Task[] reloadTasks = new Task[2];
                reloadTasks[0] = Task.Run(async () =>
                        {
                            TemplateController templateController = new TemplateController();
                            var templatesResult = await templateController.GetTemplates();
                            if (templatesResult != null)
                            {
#if !debug
                var savedSettings = await this.GetSettingsAsync();
                if(savedSettings != null)
                App.Current.Dispatcher.Invoke(() =>
            {
                    App.Settings = savedSettings;
                    App.Settings.Profile = templatesResult.Profile;

                });

#endif

                App.Current.Dispatcher.Invoke(()=>{
                   
                WarmuxConfiguration.ResponseSender.MessageSender(WarmuxConfiguration.Messages.RequestTypes.Templates, System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(App.Katalog)));
                this.TemplatesRaw = templatesResult.Templates.ToObservableCollection();
                                this.stkRoot.DataContext = templatesResult.Profile;
                    Dispatcher.Invoke(()=>
                    App.Settings.Profile = templatesResult.Profile);
                });
                            }
                        });

      reloadTasks[1] = Task.Run(async () =>
                        {
                            ProfileController profileController = new ProfileController();
                            var featuredGames = await profileController.GetFeaturedGames();
                            if (featuredGames != null)
                              Dispatcher.Invoke(()=>  this.GamesPanel.DataContext = featuredGames);
                        });
            await Task.WhenAll(reloadTasks);
            PaintUiFromData();
            MessageBox.Show(LenguageResources.Language.Save_success_text, LenguageResources.Language.Success);
            }
            catch
            {

            }
            
        }
    }
}
