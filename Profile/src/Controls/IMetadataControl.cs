using RequestResponseModels.RequestResponseModels;

namespace Profile.Controls
{
    /// <summary>
    /// A template metadata row: the metadata name, the action for it and its options.
    /// </summary>
    public interface IMetadataControl
    {
        string MetadataName { get; set; }

        ActionResponseModel ActionInUse { get; set; }

        bool CreateIfNotExist { get; set; }

        string ReplaceValue { get; set; }
    }

    /// <summary>
    /// Names of the metadata that have their own fixed row in the template editor.
    /// </summary>
    public static class KnownMetadataNames
    {
        public const string Title = "Title";
        public const string Author = "Author";
        public const string Company = "Company";
        public const string Subject = "Subject";
        public const string Language = "Language";
        public const string Keywords = "Keywords";
    }
}
