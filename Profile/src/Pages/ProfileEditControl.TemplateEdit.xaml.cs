/*
 * Handles the profile editor's edit-template button: it finds the active template whose id is in
 * the button's Tag, opens an edit dialog for it, and on confirmation sends the result to the
 * engine through SetTemplateOnEngine. When the engine reports success, the edited template
 * replaces the old one in TemplatesRaw at the same position, the UI is repainted, and each
 * extension group and extension whose template id matches is pointed at the new object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Profile.Model;
using Profile.Views;

namespace Profile.Pages
{
    /// <summary>
    ///     Interaction logic for ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl : UserControl, INotifyPropertyChanged
    {
        #region Private Methods

        private async void OnClickEditTemplate(object sender, RoutedEventArgs e)
        {
            var senderButton = sender as Button;
            // Only a non-empty Guid in the Tag goes on; any other sender or tag is ignored with no
            // message.
            if (senderButton?.Tag is Guid senderID &&
                senderID != Guid.Empty)
            {
                // Inactive templates are skipped, so an id that only matches an inactive entry
                // yields null and ends in the not-editable message below.
                var template = TemplatesRaw.Where(t => t.Id == senderID && t.Active).FirstOrDefault();
                // IndexOf on a null template gives -1, but the index is only used after the null
                // check below.
                var templateIndex = TemplatesRaw.IndexOf(template);

                if (template is not null && template.Editable)
                {
                    // Only actions whose pending control type is one of these two strings are
                    // passed to the dialog.
                    var window = new EditTemplate(template, Profile.Actions.Where(a => a.ConfigurationPendingControlType == "ProgramationHoraryArribo" 
                                                                                              || a.ConfigurationPendingControlType == "ProgramationHoraryArriboQRInfraseguro"));

                    var result = window.ShowDialog();

                    // ShowDialog returns a nullable bool, so a dialog closed with false or null
                    // leaves everything unchanged.
                    if (result == true)
                    {
                        await SetTemplateOnEngine(window.TemplateResponse).ContinueWith(async (r) =>
                        {
                            // A false result from the engine keeps the old template in the list,
                            // groups and extensions.
                            if (r.Result)
                            {
                                var groupsResults = new List<ObservableGroup>();
                                var extensionsResults = new List<ObservableExtension>();

                                // Matches are found by template id rather than by reference, so
                                // every holder of that id is caught.
                                foreach (var group in ExtensionGroups)
                                {
                                    if (group.Template.Id == window.TemplateResponse.Id)
                                        groupsResults.Add(group);
                                    foreach (var extension in group.Extensions)
                                    {
                                        if (extension.Template.Id == window.TemplateResponse.Id)
                                            extensionsResults.Add(extension);
                                    }
                                }
                                // Collection changes and repainting must run on the UI thread;
                                // the edited template takes its old place by the saved index, which
                                // assumes the list did not change while the dialog was open.
                                Dispatcher.Invoke(() => {
                                    TemplatesRaw.RemoveAt(templateIndex);
                                    TemplatesRaw.Insert(templateIndex, window.TemplateResponse);
                                    PaintUiFromData();
                                });

                                // References are reassigned after the list swap, so groups and
                                // extensions end up holding the same object now stored in
                                // TemplatesRaw.
                                foreach (var group in groupsResults)
                                {
                                    group.Template = window.TemplateResponse;
                                }

                                foreach (var extension in extensionsResults)
                                {
                                    extension.Template = window.TemplateResponse;
                                }
                            }
                        });
                    }
                }
                else
                    MessageBox.Show(LenguageResources.Language.Template_not_editable, string.Empty, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        #endregion
    }
}
