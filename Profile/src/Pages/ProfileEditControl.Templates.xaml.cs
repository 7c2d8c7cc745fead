namespace Profile.Pages
{
    using System.Collections.Generic;
    using Profile.Model;
    using RequestResponseModels.RequestResponseModels;

    /// <summary>
    /// Interaction logic for ProfileEditControl.xaml
    /// </summary>
    public partial class ProfileEditControl
    {
        #region Properties

        /// <summary>
        /// Gets the templates, starting with the default template.
        /// </summary>
        public IEnumerable<TemplateResponseModel> Templates
        {
            // An iterator, so nothing runs until enumeration, and each enumeration reads
            // TemplatesRaw again and picks up its current contents.
            get
            {
                // The default template always comes first, even when TemplatesRaw is empty.
                yield return StaticTemplates.DefaultTemplate;
                foreach (TemplateResponseModel template in this.TemplatesRaw)
                {
                    yield return template;
                }
            }
        }

        #endregion

        #region Private methods

            #region Button actions

            /// <summary>
            /// Saves the settings and shows the saved message.
            /// </summary>
            private async void SaveSettingsWithMessage()
            {
                // The method is async void, so callers cannot await it, and an exception from
                // SaveSettings is not returned to them.
                await this.SaveSettings(true, false);
            }

            #endregion
        #endregion
    }
}
