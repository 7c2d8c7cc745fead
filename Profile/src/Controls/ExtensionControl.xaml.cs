using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.Animation;

namespace Profile.Controls
{
    /// <summary>
    /// Interaction between extension options and their representation in UI.
    /// </summary>
    public partial class ExtensionControl : INotifyPropertyChanged
    {
        private Model.ObservableExtension _extension;

        private string _iconSource = string.Empty;

        /// <summary>
        /// Creates an instance of ExtensionControl.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Unknown issue with .xaml file.")]
        public ExtensionControl()
        {
            InitializeComponent();
            Loaded += (s, e) =>
            {
                var isChecked = checkBox.IsChecked;

                // IsChecked is a nullable bool, so only an explicit false hides the background
                // here; an indeterminate (null) state leaves it visible.
                if (isChecked == false)
                {
                    // Moving the background image to hide it.
                    var resource = FindResource("xBackground_Normal") as Storyboard;

                    if (resource != null)
                    {
                        // This storyboard drops the background opacity to 0 at once, matching the
                        // end state of the Unchecked trigger without its 0.2 second fade.
                        resource.Begin();
                    }
                }

                // Subscribing only once loaded means changes made to the box and list before the
                // control loads never raise ConfigurationChanged. A control loaded again (its tab
                // shown again) drops the earlier subscription first, so each change raises it once.
                checkBox.Checked -= UserControl_ConfigurationChanged;
                checkBox.Unchecked -= UserControl_ConfigurationChanged;
                comboBox.SelectionChanged -= UserControl_ConfigurationChanged;
                checkBox.Checked += UserControl_ConfigurationChanged;
                checkBox.Unchecked += UserControl_ConfigurationChanged;
                comboBox.SelectionChanged += UserControl_ConfigurationChanged;
            };
            // The control is its own data context, so the IconSource binding in the XAML resolves
            // against this class.
            DataContext = this;
        }

        /// <summary>
        /// Occurs when a property is changed in a ExtensionControl.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Occurs when the extension configuration has changed.
        /// </summary>
        public event EventHandler ConfigurationChanged;

        /// <summary>
        /// Handles state change of the checkbox and the combo box.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event arguments.</param>
        private void UserControl_ConfigurationChanged(object sender, RoutedEventArgs e)
        {
            if (ConfigurationChanged != null)
            {
                ConfigurationChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        public Model.ObservableExtension Extension
        {
            get
            {
                return _extension;
            }

            set
            {
                _extension = value;
                RaisePropertyChanged("Extension");
            }
        }

        /// <summary>
        /// Gets path to the source of the file icon.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Complexity is caused by checking if embedded resource exists.")]
        public string IconSource
        {
            get
            {
                // The path is worked out on first read and kept; later changes to Extension leave
                // it as it is.
                if (string.IsNullOrEmpty(_iconSource))
                {
                    if (Extension != null && !string.IsNullOrEmpty(Extension.ExtensionName))
                    {
                        // Spaces are stripped from the name, so "Text File" gives
                        // "/Profile;component/Resources/icons/TextFile.ico".
                        _iconSource = "/Profile;component/Resources/icons/" + Extension.ExtensionName.Replace(" ", string.Empty) + ".ico";
                    }
                    else
                    {
                        _iconSource = "/Profile;component/Resources/icons/NoExtension.ico";
                    }

                    // A named extension without an embedded icon also falls back to the default
                    // icon.
                    if (!ExtensionMethods.ResourceExists(_iconSource))
                    {
                        _iconSource = "/Profile;component/Resources/icons/NoExtension.ico";
                    }
                }

                return _iconSource;
            }
        }

        /// <summary>
        /// Raises "property changed" event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the call on the same delegate even if a
            // handler unsubscribes in between.
            PropertyChangedEventHandler handler = PropertyChanged;

            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
