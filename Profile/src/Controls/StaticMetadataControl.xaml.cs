/*
 * A WPF user control that is its own data source and holds a metadata name, a chosen action and a
 * replacement value. Assigning ActionInUse recomputes IsReplaceTextboxVisible, and each setter
 * raises PropertyChanged through one shared delegate field. When the control loads without an
 * action, the combo box is moved to its first item.
 */
namespace Profile.Controls
{
    using RequestResponseModels.RequestResponseModels;
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    public partial class StaticMetadataControl : UserControl, INotifyPropertyChanged, IMetadataControl
    {
        /// <summary>
        /// Compared with the id of each action assigned to ActionInUse. It is set once, in the
        /// static constructor.
        /// </summary>
        private static Guid AddActionGuid;
        public static readonly DependencyProperty MetadataNameProperty;

        /// <summary>
        /// Backed by a dependency property so it can take part in WPF binding. Bindings that write
        /// through SetValue skip this setter, and then its PropertyChanged call does not run.
        /// </summary>
        public string MetadataName
        {
            get => (string)GetValue(MetadataNameProperty);
            set
            {
                SetValue(MetadataNameProperty, value);
                RaisePropertyChanged("MetadataName");
            }
        }

        private bool _isReplaceTextboxVisible;
        public bool IsReplaceTextboxVisible
        {
            get => _isReplaceTextboxVisible;
            set
            {
                _isReplaceTextboxVisible = value;
                RaisePropertyChanged("IsReplaceTextboxVisible");
            }
        }

        private ActionResponseModel _actionInUse;
        public ActionResponseModel ActionInUse
        {
            get => _actionInUse;
            set
            {
                _actionInUse = value;

                // A null action leaves IsReplaceTextboxVisible at its last value rather than
                // hiding the textbox.
                if (value != null)
                {
                    // Any one match is enough: the action requires a value, its name is "Set
                    // Metadata", or its id equals AddActionGuid.
                    IsReplaceTextboxVisible = value.ValueRequired || (value.ActionName == "Set Metadata") || (value.Id == AddActionGuid);
                }

                RaisePropertyChanged("ActionInUse");
            }
        }

        private string _replaceValue;
        public string ReplaceValue
        {
            get => _replaceValue;
            set
            {
                _replaceValue = value;
                RaisePropertyChanged("ReplaceValue");
            }
        }

        public bool CreateIfNotExist
        {
            // Derived from ActionInUse on every read, so it is false while no action is chosen.
            get => ActionInUse != null && ActionInUse.ValueRequired;
            set
            {
            }
        }

        /// <summary>
        /// Runs before first use of the type, so the dependency property exists before any instance
        /// reads or writes it. The name defaults to an empty string.
        /// </summary>
        static StaticMetadataControl()
        {
            StaticMetadataControl.AddActionGuid = new System.Guid("4c1ac024-6b1c-44b3-a7f0-3c142d1e74d5");
            MetadataNameProperty = DependencyProperty.Register("MetadataName", typeof(string), typeof(StaticMetadataControl), new PropertyMetadata(string.Empty));
        }

        private PropertyChangedEventHandler _propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler _current;
                PropertyChangedEventHandler _previous;
                _current = _propertyChanged;

                // Each pass combines the handler with a snapshot of the field. CompareExchange
                // stores the result only if the field still holds that snapshot; otherwise the
                // loop retries with the newer value, so concurrent subscriptions are not lost.
                do
                {
                    _previous = _current;
                    var _sum = (PropertyChangedEventHandler)System.Delegate.Combine(_previous, value);
                    _current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, _sum, _previous);
                } while (_current != _previous);

            }
            remove
            {
                PropertyChangedEventHandler _current;
                PropertyChangedEventHandler _previous;
                _current = _propertyChanged;

                // Same retry loop as add, with the handler removed from the snapshot instead.
                do
                {
                    _previous = _current;
                    var _sum = (PropertyChangedEventHandler)System.Delegate.Remove(_previous, value);
                    _current = System.Threading.Interlocked.CompareExchange(ref _propertyChanged, _sum, _previous);
                } while (_current != _previous);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (_propertyChanged != null)
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public StaticMetadataControl()
        {
            InitializeComponent();

            // set data context
            this.DataContext = this;

            // if no action is set, select the first one
            this.Loaded += (s, e) =>
            {
                // Checked only at load, so an action assigned before the control loads is kept.
                if (this.ActionInUse == null)
                {
                    cmbAction.SelectedIndex = 0;
                }
            };

        }
    }
}
