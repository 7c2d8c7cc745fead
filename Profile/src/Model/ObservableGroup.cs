/*
 * Wraps a group response as a bindable group that keeps its extensions in step. Setting Active, or
 * a Template with a name, on the group copies the value to each extension.
 * ChildActive_PropertyChanged rebuilds the group's own values from the extensions after one of
 * them changes. Extensions must be set before Active or Template is assigned.
 */
using RequestResponseModels.RequestResponseModels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Profile.Model
{
    public class ObservableGroup : GroupResponseModel, INotifyPropertyChanged
    {
        private bool _active;
        public ICollection<ObservableExtension> Extensions { get; set; }

        public bool Active
        {
            get 
            { 
                return _active; 
            }
            set 
            {
                _active = value;
                // An empty collection changes only the group's own flag.
                foreach(var extension in Extensions)
                    extension.Active = value;
                OnPropertyChanged("Active");
            }
        }

        private bool _acceptsTemplate;
        public bool AcceptsTemplate
        {
            get
            {
                return _acceptsTemplate;
            }
            set 
            { 
                _acceptsTemplate = value;
                OnPropertyChanged("AcceptsTemplate");
            }
        }

        private TemplateResponseModel _template;
        public TemplateResponseModel Template
        {
            get
            {
                // A null backing template reads as StaticTemplates.DefaultTemplate.
                if (_template == null)
                    return StaticTemplates.DefaultTemplate;
                return _template;
            }
            set 
            {
                _template = value;
                // A null or unnamed template is kept on the group but not copied to the
                // extensions.
                if ((value != null) && !string.IsNullOrEmpty(value.Name))
                {
                    foreach (var extension in Extensions)
                        extension.Template = value;
                }
                OnPropertyChanged("Template");
            }
        }

        public void ChildActive_PropertyChanged(object sender, PropertyChangedEventArgs e) 
        {
            if (e.PropertyName == "Template")
            {
                // Extensions with templates A, A give A; with A, A, B, or with no extensions, the
                // result is the default template.
                TemplateResponseModel template = Extensions.Count == 0? StaticTemplates.DefaultTemplate : Extensions.First().Template;
                bool sameTemplate = true;

                foreach (var extension in Extensions) 
                {
                    if (extension.Template != template) 
                    {
                        sameTemplate = false;
                        break;
                    }
                }
                // Writing the field, not the setter, stops the value from being copied back down
                // to the extensions.
                _template = sameTemplate ? template : StaticTemplates.DefaultTemplate;
                OnPropertyChanged("Template");
            }
            
            if (e.PropertyName != "Active")
                return;
            if (Extensions.Count == 0) 
            {
                // With no extensions the setter's loop does nothing, so this just sets true and
                // raises the event.
                Active = true;
                return;
            }
            // The group is active only if every extension is; one inactive extension gives false.
            bool active = true;
            foreach(var extension in Extensions) 
            {
                if (!extension.Active) 
                {
                    active = false;
                    break;
                }
            }
            _active = active;
            OnPropertyChanged("Active");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Forwards the given sender and arguments unchanged.
        /// </summary>
        public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                // Raise the PropertyChanged event
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
