// Stand-in: the template/profile controllers, the updater and the message sender that the profile
// editor's ProfileEditControl.TemplateCommands.xaml.cs (OnClickSave) names. They come from outside
// this code base and are not available. Only the members that caller uses, with its shapes; each answers
// "nothing here" (no templates, no featured items, no update), so OnClickSave changes nothing
// through them.
using System.Collections.Generic;
using System.Threading.Tasks;
using RequestResponseModels.RequestResponseModels;

namespace Profile.ViewModel
{
    public class TemplateController
    {
        public Task<TemplatesResult> GetTemplates()
        {
            return Task.FromResult<TemplatesResult>(null);
        }
    }

    public class TemplatesResult
    {
        public ProfileResponseModel Profile { get; set; }

        public IEnumerable<TemplateResponseModel> Templates { get; set; }
    }

    public class ProfileController
    {
        public Task<object> GetFeaturedGames()
        {
            return Task.FromResult<object>(null);
        }
    }
}

namespace CommonControls
{
    public static class UpdaterControl
    {
        public static Task<bool> CheckForUpdatesAsync(bool showMessages)
        {
            return Task.FromResult(false);
        }

        public static void UpdateFromEngine()
        {
        }
    }
}

namespace WarmuxConfiguration
{
    public static class Messages
    {
        public enum RequestTypes
        {
            Templates
        }
    }

    public static class ResponseSender
    {
        public static void MessageSender(Messages.RequestTypes requestType, byte[] message)
        {
        }
    }
}
