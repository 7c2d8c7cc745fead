using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Controls;
using Profile.Model;

namespace Profile.Controls
{
    /// <summary>
    /// One extension group on the profile tab: the group's name as header and a row per extension.
    /// </summary>
    public class ExtensionGroupControl : GroupBox
    {
        private readonly StackPanel _panel = new StackPanel();
        private ObservableGroup _title;

        public ExtensionGroupControl()
        {
            Content = _panel;
            ExtensionControlList = new ObservableCollection<ExtensionControl>();
            // Only additions reach the panel. Removing, replacing, moving or resetting items
            // leaves the panel's rows unchanged.
            ExtensionControlList.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (ExtensionControl control in e.NewItems)
                        _panel.Children.Add(control);
                }
            };
        }

        public ObservableGroup Title
        {
            get { return _title; }
            set
            {
                _title = value;
                // The header shows the group's GroupId, not a title, and a null group clears it.
                Header = value?.GroupId;
            }
        }

        public ObservableCollection<ExtensionControl> ExtensionControlList { get; }
    }
}
