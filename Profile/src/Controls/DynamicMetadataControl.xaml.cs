/*
 * A WPF control for one metadata entry that is its own binding source: the chosen action, the
 * replacement value and the create-if-missing flag each raise PropertyChanged when set. Setting
 * ActionInUse decides whether the replacement text box is shown, and the remove button raises
 * RemoveButtonClicked so the owner can drop the control.
 */
namespace Profile.Controls
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using RequestResponseModels;
    using RequestResponseModels.RequestResponseModels;

    /// <summary>
    /// Interaction logic for DynamicMetadataControl.xaml
    /// </summary>
    public partial class DynamicMetadataControl : UserControl, INotifyPropertyChanged, IMetadataControl
    {
        /// <summary>
        /// An action whose Id equals this GUID shows the replacement text box even when its
        /// ValueRequired is false.
        /// </summary>
        private static Guid AddActionGuid = new Guid("794659ED-B1BE-48F0-8C61-F8278831FF11");

        public event EventHandler RemoveButtonClicked;

        private string _metadataName = "";
        public string MetadataName
        {
            get
            {
                // Null or empty names are returned as they are, so ToLower is never called on
                // null.
                if (string.IsNullOrEmpty(_metadataName))
                    return _metadataName;

                // The stored text keeps its original form and is normalised on each read, e.g.
                // "Log Level" reads as "loglevel".
                return _metadataName.ToLower().Replace(" ", "");
            }
            set
            {
                _metadataName = value;
                RaisePropertyChanged("MetadataName");
            }
        }

        private bool _isReplaceTextboxVisible;
        public bool IsReplaceTextboxVisible
        {
            get { return _isReplaceTextboxVisible; }
            set 
            {
                _isReplaceTextboxVisible = value;
                RaisePropertyChanged("IsReplaceTextboxVisible");
            }
        }

        private ActionResponseModel _actionInUse;
        public ActionResponseModel ActionInUse
        {
            get { return _actionInUse; }
            set 
            {
                _actionInUse = value;

                // A null action leaves IsReplaceTextboxVisible at its previous value.
                if (value != null)
                {
                    if(value.ValueRequired || value.ActionName == "NLogSetValue" || value.Id ==  AddActionGuid)
                    {
                        IsReplaceTextboxVisible = true;
                    }
                    else
                    {
                        IsReplaceTextboxVisible = false;
                    }
                }

                RaisePropertyChanged("ActionInUse");
            }
        }

        private string _replaceValue;
        public string ReplaceValue
        {
            get { return _replaceValue; }
            set 
            {
                _replaceValue = value;
                RaisePropertyChanged("ReplaceValue");
            }
        }

        private bool _createIfNotExist;
        public bool CreateIfNotExist
        {
            get { return _createIfNotExist; }
            set 
            {
                _createIfNotExist = value;
                RaisePropertyChanged("CreateIfNotExist");
            }
        }

        public DynamicMetadataControl()
        {
            // Setting DataContext to the control itself lets the XAML bindings find these
            // properties.
            DataContext = this;
            InitializeComponent();
        }

        private void btnRemove_Click(object sender, RoutedEventArgs e)
        {
            // With no subscribers the click does nothing.
            if(RemoveButtonClicked != null)
                RemoveButtonClicked(this, new EventArgs());
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged(string propertyName)
        {
            // Nothing is raised until a binding or other listener has subscribed.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
