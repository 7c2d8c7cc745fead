/*
 * Extends ExtensionResponseModel with change notification for Active, AcceptsTemplate and
 * Template, so bound views refresh. Reads of Template fall back to StaticTemplates.DefaultTemplate
 * while no template is stored. TemplateRaw exposes the stored value, which may be null.
 * ExtensionName hides the base member and returns Title.
 */
using System.Xml.Serialization;
using System.ComponentModel;
using RequestResponseModels.RequestResponseModels;
using System.Runtime.CompilerServices;

namespace Profile.Model
{
    public class ObservableExtension : ExtensionResponseModel, INotifyPropertyChanged
    {
        private bool _active;
        private bool _acceptsTemplate;
        private TemplateResponseModel _template;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ObservableExtension()
        {
        }

        public bool Active
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _active; }
            // Raises the event on every assignment, even when the value is unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _active = value; OnPropertyChanged("Active"); }
        }

        public bool AcceptsTemplate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _acceptsTemplate; }
            // Raises the event only when the value actually changes.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { if (_acceptsTemplate != value) { _acceptsTemplate = value; OnPropertyChanged("AcceptsTemplate"); } }
        }

        public TemplateResponseModel Template
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null means no template is stored, so assigning null makes reads return the
                // default again.
                if (_template == null)
                {
                    return StaticTemplates.DefaultTemplate;
                }
                else
                {
                    return _template;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _template = value; OnPropertyChanged("Template"); }
        }




        /// <summary>
        /// The template as set, without the default that Template falls back to.
        /// </summary>
        public new TemplateResponseModel TemplateRaw
        {
            get { return _template; }
            // Goes through the Template setter, so listeners receive "Template" rather than
            // "TemplateRaw".
            set { Template = value; }
        }

        /// <summary>
        /// The name its icon file is looked up by.
        /// </summary>
        public new string ExtensionName
        {
            // Because it is declared with new, this only applies through references typed as
            // ObservableExtension. Base-typed references still reach the base member.
            get { return Title; }
        }

        #region INotifyPropertyChanged Members




        public event PropertyChangedEventHandler PropertyChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, the change is simply not reported.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
