/*
 * Provides an extension that copies any sequence into a new ObservableCollection, and one shared
 * placeholder template that is marked active and named with the localized select-template prompt.
 */
using RequestResponseModels.RequestResponseModels;

namespace Profile.Model
{
    public static class CollectionExtensions
    {
        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this System.Collections.Generic.IEnumerable<T> items)
        {
            return new System.Collections.ObjectModel.ObservableCollection<T>(items);
        }
    }

    public static class StaticTemplates
    {
        #region Default templates
        private static TemplateResponseModel _defaultTemplate;
        public static TemplateResponseModel DefaultTemplate
        {
            get
            {
                return _defaultTemplate;
            }
        }
        #endregion
        /// <summary>
        /// Runs once before first use, so DefaultTemplate is a single shared instance and a change
        /// made to it is seen by every caller.
        /// </summary>
        static StaticTemplates()
        {
            _defaultTemplate = new TemplateResponseModel
            {
                Active = true,
                Name = LenguageResources.Language.Select_template
            };

        }
    }
}
