/*
 * Handles the click that adds a template to the loaded profile: it opens an EditTemplate dialog
 * seeded with a new editable, active template and the profile's template actions. When the dialog
 * is confirmed, it sends the result to the engine, and on success it refreshes the profile,
 * template and engine views until one refresh pass succeeds.
 */
using Profile.Model;
using Profile.Views;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Profile.Pages
{
    /// <summary>
    /// Interaction logic for ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        public async void modifyTemplates_Click(object sender, RoutedEventArgs e)
        {
            // Without a loaded profile the click does nothing, because the dialog is built from
            // the profile's actions.
            if (this.Profile != null)
            {
                TemplateResponseModel modifiedTemplate = new TemplateResponseModel();
                modifiedTemplate.Editable = true;
                modifiedTemplate.Active = true;

                // Only actions flagged as templates are passed to the dialog, so ordinary actions
                // are left out.
                var window = new EditTemplate(modifiedTemplate, this.Profile.Actions.Where(x => x.Template == true));

                if (window.ShowDialog() == true)
                {
                    // Awaiting ContinueWith with an async lambda completes when the lambda hits
                    // its first await, not when the refresh loop ends. The continuation runs on
                    // the UI thread, where the tabs can be read.
                    await this.SetTemplateOnEngine(window.TemplateResponse).ContinueWith(async (a) =>
                    {
                        // A false result from the engine skips every refresh.
                        if (a.Result)
                        {

                            var updated = false;
                            // The whole pass repeats, with no delay or retry limit, until every
                            // await in it finishes without an exception; each failure is logged.
                            while (!updated)
                            {
                                try
                                {
                                    await this.RefreshProfile();
                                    await this.RefreshTemplates();
                                    await this.UpdateVisualRegisterData();

                                    // After the full refresh above, the view of whichever tab is
                                    // selected is refreshed once more.
                                    if (this.tabTemplate.IsSelected)
                                        await this.RefreshTemplates();
                                    if (this.tabProfile.IsSelected)
                                        await this.RefreshProfile();
                                    if (this.tabEngine.IsSelected)
                                        await this.UpdateVisualRegisterData();

                                    updated = true;
                                }
                                catch (Exception ex) { TraceLog.Instance.TraceError($"Could not refresh UI after adding or editing a template. {ex.ToString()} , retrying.."); }
                            }
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
        }
    }
}
