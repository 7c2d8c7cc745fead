/*
 * Edits a template's options and its per-metadata actions in a dialog. The constructor clones the
 * given template, and RefreshUIFromTemplate loads the clone into six fixed metadata controls plus
 * one added row for each other metadata entry. GetTemplateFromUI writes the controls back into the
 * clone when Save is pressed. Selectable actions are held separately and sorted by name whenever
 * read, and rows are matched to stored metadata and actions by name and Id so existing Ids survive
 * an edit. Save closes the owning window with a true result only if GetTemplateFromUI throws
 * nothing; otherwise the message is shown and the dialog stays open.
 */
using Profile.Controls;
using RequestResponseModels.RequestResponseModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Profile.Views
{
    /// <summary>
    /// Lógica de interacción para EditTemplate.xaml
    /// </summary>
    public partial class EditTemplate : BorderlessWindow, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing list kept in the order given by the caller; the AvailableActions getter sorts a
        /// copy.
        /// </summary>
        private List<ActionResponseModel> _availableActions;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A new template starts as editable and active, with no actions to choose from.
        /// </summary>
        public EditTemplate() : this(new TemplateResponseModel { Editable = true, Active = true })
        {
        }

        public EditTemplate(TemplateResponseModel template) : this(template, Enumerable.Empty<ActionResponseModel>())
        {
        }

        public EditTemplate(TemplateResponseModel template, IEnumerable<ActionResponseModel> availableActions)
        {
            InitializeComponent();

            // The icon depends only on the application instance, not on the template.
            imageIcon.Source = GetIcon();
            Title = LenguageResources.Language.New_template;

            // The dialog edits a copy, so a save refused by validation and then cancelled leaves the
            // caller's template as it was; callers take the edited one from TemplateResponse.
            TemplateResponse = (TemplateResponseModel)template.Clone();
            // Snapshot of the clone's metadata list. GetTemplateFromUI clears MetadataInUse and
            // then looks up entries here by name, so existing entries and their Ids are reused
            // rather than recreated.
            TemplateMetadatas = TemplateResponse.MetadataInUse.ToList();
            // Must be set before RefreshUIFromTemplate, which matches stored actions against this
            // list.
            AvailableActions = availableActions.ToList();

            RefreshUIFromTemplate();
        }

        /// <summary>
        /// The clone being edited; it holds the dialog's result only after a save that closed the
        /// dialog with a true result.
        /// </summary>
        public TemplateResponseModel TemplateResponse
        {
            get;
            set;
        }

        public List<MetadataInUseResponseModel> TemplateMetadatas
        {
            get;
            set;
        }

        /// <summary>
        /// Each read returns a new list sorted by ActionName, so changes to the returned list are
        /// not kept; the setter stores the caller's list and notifies bindings.
        /// </summary>
        public List<ActionResponseModel> AvailableActions
        {
            get
            {
                return _availableActions.OrderBy(a => a.ActionName).ToList();
            }
            set
            {
                _availableActions = value;
                RaisePropertyChanged("AvailableActions");
            }
        }

        private void btnNewMetadata_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DynamicMetadataControl control = new DynamicMetadataControl();
            // New rows start with the first action by name, or with none when no actions were given.
            control.ActionInUse = AvailableActions.FirstOrDefault();
            AddDynamicMetadataControlToUI(control);
        }

        /// <summary>
        /// The removal handler captures this control, so each row's remove button takes out only
        /// its own row; a removed row is no longer read by GetTemplateFromUI.
        /// </summary>
        private void AddDynamicMetadataControlToUI(DynamicMetadataControl control)
        {
            stkCustomMetadata.Children.Add(control);
            control.RemoveButtonClicked += (s, e) => { stkCustomMetadata.Children.Remove(control); };
        }

        private void RefreshUIFromTemplate()
        {
            // Maps each standard metadata name to a slot in the switch below; any other name, or a
            // null name, gives -1 and gets a new dynamic row. For example, a name equal to
            // KnownMetadataNames.Author picks ctlAuthor.
            Dictionary<string, int> _controlMetadata = new Dictionary<string, int>(6)
            {
                { KnownMetadataNames.Title, 0 },
                { KnownMetadataNames.Author, 1 },
                { KnownMetadataNames.Company, 2 },
                { KnownMetadataNames.Subject, 3 },
                { KnownMetadataNames.Language, 4 },
                { KnownMetadataNames.Keywords, 5 }
            };

            if (TemplateResponse != null)
            {
                chkDeleteComments.IsChecked = TemplateResponse.DeleteComments;
                chkApplyRevisions.IsChecked = TemplateResponse.ApplyReviews;
                txtName.Text = TemplateResponse.Name;
                chkMaintainOtherMetadata.IsChecked = TemplateResponse.MaintainOtherMetadata;

                // The six standard controls already exist in the window and are reused, so if the
                // template holds the same standard name twice, the later entry overwrites the
                // earlier one's values.
                foreach (var metadata in TemplateResponse.MetadataInUse)
                {
                    IMetadataControl control;

                    switch (metadata.MetadataName != null && _controlMetadata.TryGetValue(metadata.MetadataName, out int index) ? index : -1)
                    {
                        case 0:
                            control = ctlTitle;
                            break;
                        case 1:
                            control = ctlAuthor;
                            break;
                        case 2:
                            control = ctlCompany;
                            break;
                        case 3:
                            control = ctlSubject;
                            break;
                        case 4:
                            control = ctlLanguage;
                            break;
                        case 5:
                            control = ctlKeywords;
                            break;
                        default:
                            control = new DynamicMetadataControl();
                            break;
                    }

                    // The stored name is used as a resource key so standard names appear
                    // localized; names without a resource, and a null name, are shown as stored.
                    control.MetadataName = metadata.MetadataName != null ? LenguageResources.Language.ResourceManager.GetString(metadata.MetadataName) : null;
                    if (string.IsNullOrEmpty(control.MetadataName))
                    {
                        control.MetadataName = metadata.MetadataName;
                    }

                    // Only the first stored action is shown; when the row has an action on save,
                    // GetTemplateFromUI replaces the list with that single action.
                    if (metadata.ActionInUse.Count > 0)
                    {
                        ActionInUseResponseModel actionInUse = metadata.ActionInUse.First();

                        // Matched by Id against the available actions; if no match exists this is
                        // null and no stored value is shown.
                        control.ActionInUse = AvailableActions.FirstOrDefault(ac => ac.Id == actionInUse.Action.Id);
                        control.CreateIfNotExist = actionInUse.CreateIfNotExists;

                        // The stored value is shown only for actions that take one.
                        if (control.ActionInUse != null && control.ActionInUse.ValueRequired)
                        {
                            control.ReplaceValue = actionInUse.Value;
                        }
                    }

                    // Standard controls are already in the window; only dynamic rows need adding.
                    if (control is DynamicMetadataControl dynamicControl)
                    {
                        AddDynamicMetadataControlToUI(dynamicControl);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds TemplateResponse from the controls, standard ones first in grid order and then
        /// dynamic rows in stack order, and throws ArgumentException with a localized message on
        /// the first invalid entry. It changes TemplateResponse as it goes, so a throw leaves it
        /// partly rebuilt. The foreach loops cast every child, so a grid or stack child of another
        /// type raises InvalidCastException.
        /// </summary>
        public void GetTemplateFromUI()
        {
            List<string> metadataNames = new List<string>();
            List<IMetadataControl> controls = new List<IMetadataControl>();

            //Static Metadata
            foreach (StaticMetadataControl staticControl in grdStaticMetadata.Children)
            {
                controls.Add(staticControl);
            }

            //Dynamic Metadata
            foreach (DynamicMetadataControl dynControl in stkCustomMetadata.Children)
            {
                controls.Add(dynControl);
            }

            // Cleared before validation; entries are added back one by one below, either from
            // TemplateMetadatas or as new ones.
            TemplateResponse.MetadataInUse.Clear();

            // A new template gets its Id here, before the name is checked, so metadata created
            // below can point at it; an Id given during a failed save is kept for the next try.
            if(TemplateResponse.Id == Guid.Empty)
            {
                TemplateResponse.Id = Guid.NewGuid();
            }

            // Strips these four characters and writes the result back to the box, so the user sees
            // the name that is saved. For example, "a/b:c" becomes "abc", while "<>" becomes empty
            // and is refused below.
            txtName.Text = txtName.Text.Replace("<", "").Replace(">", "").Replace(":", "").Replace("/", "");
            if(string.IsNullOrEmpty(txtName.Text))
            {
                throw new ArgumentException(LenguageResources.Language.Name_field_no_empty);
            }
            TemplateResponse.Name = txtName.Text;
            // Nullable Value throws InvalidOperationException if a check box reports null, so
            // these boxes must stay two-state.
            TemplateResponse.DeleteComments = chkDeleteComments.IsChecked.Value;
            TemplateResponse.ApplyReviews = chkApplyRevisions.IsChecked.Value;
            TemplateResponse.MaintainOtherMetadata = chkMaintainOtherMetadata.IsChecked.Value;
            // The creation time is set once, on the first save; the modification time on every save.
            if (TemplateResponse.DateCreation == default(DateTime))
                TemplateResponse.DateCreation = DateTime.UtcNow;
            TemplateResponse.LastModification = DateTime.UtcNow;

            foreach (var control in controls)
            {
                if (string.IsNullOrEmpty(control.MetadataName))
                {
                    throw new ArgumentException(LenguageResources.Language.Missing_metadataname);
                }

                // A control that is not a UserControl has no Tag to read and is refused with the
                // same message.
                UserControl userControl = control as UserControl;

                if(userControl == null)
                {
                    throw new ArgumentException(LenguageResources.Language.Missing_metadataname);
                }

                // A Tag, when set, gives the stored name in place of the displayed one; controls
                // without a Tag are stored under their MetadataName.
                object nameObject = userControl.Tag ?? control.MetadataName;

                string name = nameObject.ToString();

                // Duplicates are found ignoring case, so "Author" and "author" clash, while the
                // lookup in TemplateMetadatas below compares names exactly.
                if(metadataNames.Contains(name, System.StringComparer.InvariantCultureIgnoreCase))
                {
                    throw new ArgumentException(LenguageResources.Language.Duplicate_metadataname);
                }

                metadataNames.Add(name);

                // An existing entry with this exact name is reused with its Id and TemplateId;
                // otherwise a new one is made for this template.
                MetadataInUseResponseModel metadata = TemplateMetadatas.Where(m => m.MetadataName == name).FirstOrDefault();

                if (metadata == null)
                {
                    metadata = new MetadataInUseResponseModel();
                    metadata.Id = Guid.NewGuid();
                    metadata.TemplateId = TemplateResponse.Id;
                    metadata.MetadataName = name;
                }

                // Ensures a list, so the Count check below never sees null.
                if (metadata.ActionInUse == null)
                {
                    metadata.ActionInUse = new List<ActionInUseResponseModel>();
                }

                // Without a chosen action, the entry keeps the action list it already had, or an
                // empty one when new.
                if (control.ActionInUse != null)
                {
                    ActionInUseResponseModel actionInUse = new ActionInUseResponseModel();

                    // Reuses the Id of the first existing action, so a saved action keeps its
                    // identity when only its settings change.
                    actionInUse.Id = metadata.ActionInUse.Count > 0 ? metadata.ActionInUse.First().Id : Guid.NewGuid();
                    actionInUse.MetadataInUseId = metadata.Id;
                    actionInUse.ActionId = control.ActionInUse.Id;
                    actionInUse.CreateIfNotExists = control.CreateIfNotExist;
                    actionInUse.ActionPriority = 0;

                    // Only actions that take a value need one. For example, an action with
                    // ValueRequired and an empty value throws with the localized message followed
                    // by a space and the action's name.
                    if (control.ActionInUse.ValueRequired)
                    {
                        if (string.IsNullOrEmpty(control.ReplaceValue))
                        {
                            throw new ArgumentException(string.Format(LenguageResources.Language.Value_required + " {0}", control.ActionInUse.ActionName));
                        }

                        actionInUse.Value = control.ReplaceValue;
                    }

                    actionInUse.Action = control.ActionInUse;

                    // Any earlier actions of this entry are replaced by this single one.
                    metadata.ActionInUse = new List<ActionInUseResponseModel>() { actionInUse };
                }

                TemplateResponse.MetadataInUse.Add(metadata);
            }
        }
        /// <summary>
        /// Any exception from GetTemplateFromUI, not only the validation ones, is shown and keeps
        /// the dialog open.
        /// </summary>
        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                GetTemplateFromUI();
                CloseDialog(true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, LenguageResources.Language.Invalid_parameter, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            }
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseDialog(false);
        }

        /// <summary>
        /// Window.GetWindow finds the window hosting this element, and nothing happens when there
        /// is none. In WPF, DialogResult can only be set on a window opened with ShowDialog.
        /// </summary>
        private void CloseDialog(bool dialogResult)
        {
            System.Windows.Window parentWindow = System.Windows.Window.GetWindow(this);
            if (parentWindow != null)
            {
                parentWindow.DialogResult = dialogResult;
                parentWindow.Close();
            }
        }

        /// <summary>
        /// Checks for subscribers first, since invoking a null event throws.
        /// </summary>
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private void BorderlessWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Picks the icon from the application's InstanceId. The table maps each known id to a
        /// slot, and the switch gives each pair of slots one image, so "100" and "101" both show
        /// ic_ppt.png. A null or unknown id falls out of the switch and returns null, leaving
        /// imageIcon empty.
        /// </summary>
        private BitmapImage GetIcon()
        {
            string instanceId;
            if ((instanceId = (App.Current as App).InstanceId) != null)
            {
                Dictionary<string, int> _extensionImage = new Dictionary<string, int>(10)
                {
                    { "100", 0 },
                    { "101", 1 },
                    { "110", 2 },
                    { "111", 3 },
                    { "200", 4 },
                    { "201", 5 },
                    { "210", 6 },
                    { "211", 7 },
                    { "220", 8 },
                    { "221", 9 }
                };

                switch(_extensionImage.TryGetValue(instanceId, out int imageIndex) ? imageIndex : -1)
                {
                    case 0:
                    case 1:
                        return new BitmapImage(new Uri("../Images/ic_ppt.png", UriKind.Relative));
                    case 2:
                    case 3:
                        return new BitmapImage(new Uri("../Images/ic_doc.png", UriKind.Relative));
                    case 4:
                    case 5:
                        return new BitmapImage(new Uri("../Images/ic_xlsx.png", UriKind.Relative));
                    case 6:
                    case 7:
                        return new BitmapImage(new Uri("../Images/ic_word.png", UriKind.Relative));
                    case 8:
                    case 9:
                        return new BitmapImage(new Uri("../Images/ic_excel.png", UriKind.Relative));
                }
            }
            
            return null;
        }
    }
}
