using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace RequestResponseModels.RequestResponseModels
{
    /// <summary>
    /// Outcome of a cleaning or analysis request.
    /// </summary>
    public enum ResultType
    {
        /// <summary>
        /// Members take values 0 upward in declaration order; inserting or reordering one shifts
        /// the number of every later member.
        /// </summary>
        Success,
        SuccessWithErrors,
        Warning,
        Error,
        Unregistered,
        Unsupported,
        Empty,
        Exception,
        FileError,
        Undefined,
        Unauthorized,
        NotSupported,
        UsageExceeded
    }

    /// <summary>
    /// Result code of an engine request.
    /// </summary>
    public enum ResponseCode
    {
        /// <summary>
        /// OK is 0, the default of any unset field of this type.
        /// </summary>
        OK,
        Error
    }

    /// <summary>
    /// A file sent to be cleaned and the engine's answer: description, messages and the cleaned
    /// file.
    /// </summary>
    public class CleanFileResponseModel
    {
        public string FileName { get; set; }
        public byte[] FileData { get; set; }
        public ResultType ResultType { get; set; }
        public string Messages { get; set; }
        public string MessageToClient { get; set; }
        public string Error { get; set; }
        /// <summary>
        /// Null means the answer said nothing about tasks, which differs from false.
        /// </summary>
        public bool? HaveTasks { get; set; }
        public string AuthToken { get; set; }
        public string UploadToken { get; set; }
    }

    /// <summary>
    /// Data sent to register an instance with the engine.
    /// </summary>
    public class RegisterInstanceModel
    {
        public string IdRegisterLicense { get; set; }
        public string ComputerId { get; set; }
        public string ComputerName { get; set; }
        public string InstanceId { get; set; }
        public string InstanceName { get; set; }
        public string InstanceVersion { get; set; }
        public string OperatingSystem { get; set; }
        /// <summary>
        /// No attribute renames these two, so their lower-case names are the names serialized.
        /// </summary>
        public string siteName { get; set; }
        public string description { get; set; }
    }

    public class TemplateResponseModel : ICloneable
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public bool Editable { get; set; }
        public bool DeleteComments { get; set; }
        public bool ApplyReviews { get; set; }
        public bool MaintainOtherMetadata { get; set; }
        public DateTime DateCreation { get; set; }
        public DateTime LastModification { get; set; }
        /// <summary>
        /// A new template starts with an empty list rather than null.
        /// </summary>
        public List<MetadataInUseResponseModel> MetadataInUse { get; set; } = new List<MetadataInUseResponseModel>();
        public string Path { get; set; }
        public string TemplateFileName { get; set; }
        public string Version { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Only the list is copied; the clone and the original share the same
        /// MetadataInUseResponseModel items. A null MetadataInUse makes the list copy throw.
        /// </summary>
        public object Clone()
        {
            var clone = (TemplateResponseModel)MemberwiseClone();
            clone.MetadataInUse = new List<MetadataInUseResponseModel>(MetadataInUse);
            return clone;
        }
    }

    public class MetadataInUseResponseModel
    {
        public Guid Id { get; set; }
        public Guid TemplateId { get; set; }
        public string MetadataName { get; set; }
        public List<ActionInUseResponseModel> ActionInUse { get; set; } = new List<ActionInUseResponseModel>();
    }

    public class ActionInUseResponseModel
    {
        public Guid Id { get; set; }
        public Guid MetadataInUseId { get; set; }
        public Guid ActionId { get; set; }
        public bool CreateIfNotExists { get; set; }
        public int ActionPriority { get; set; }
        public string Value { get; set; }
        public ActionResponseModel Action { get; set; }
    }

    public class ActionResponseModel
    {
        public Guid Id { get; set; }
        public string ActionName { get; set; }
        public bool ValueRequired { get; set; }
        public string ConfigurationPendingControlType { get; set; }
        public bool Template { get; set; }
    }

    /// <summary>
    /// What the engine offers a profile: extensions, their group actions, templates and actions.
    /// </summary>
    public class ProfileResourcesResponseModel
    {
        public List<ExtensionResponseModel> Extensions { get; set; } = new List<ExtensionResponseModel>();
        public List<GroupActionsResponseModel> GroupActions { get; set; } = new List<GroupActionsResponseModel>();
        /// <summary>
        /// Templates is typed as ICollection, unlike the other List resources, so callers cannot
        /// rely on indexing it.
        /// </summary>
        public ICollection<TemplateResponseModel> Templates { get; set; } = new List<TemplateResponseModel>();
        public List<ActionResponseModel> Actions { get; set; } = new List<ActionResponseModel>();
    }

    /// <summary>
    /// A profile with the resources it was built from.
    /// </summary>
    public class ProfileResponseModel : ProfileResourcesResponseModel
    {
        public Guid Id { get; set; }
        public DateTime LastModification { get; set; }
        /// <summary>
        /// Configurations are separate from the inherited Extensions list, and each configuration
        /// points to its extension by ExtensionID.
        /// </summary>
        public List<ExtensionConfigurationResponseModel> ExtensionConfigurations { get; set; } = new List<ExtensionConfigurationResponseModel>();
    }

    public class ExtensionConfigurationResponseModel
    {
        public Guid Key { get; set; }
        public int ID { get; set; }
        public int ExtensionID { get; set; }
        public Guid TemplateKey { get; set; }
        public TemplateResponseModel Template { get; set; }
        public List<ExtensionEnabledStateResponseModel> ExtensionEnabledStates { get; set; } = new List<ExtensionEnabledStateResponseModel>();
    }

    public class ExtensionEnabledStateResponseModel
    {
        public Guid Key { get; set; }
    }

    public class ParentExtensionResponseModel
    {
        public string User { get; set; }
    }

    public class ExtensionResponseModel : ParentExtensionResponseModel
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Guid Key { get; set; }
        public Guid EnabledStateKey { get; set; }
        public Guid ConnectorKey { get; set; }
        public string DictionaryName { get; set; }
        public string Title { get; set; }
        public TemplateResponseModel Template { get; set; }
        public bool Active { get; set; }
        public GroupResponseModel Group { get; set; }
        public Guid ConfigurationKey { get; set; }
        public string TemplateRaw { get; set; }
        public bool Checked { get; set; }
        public bool MultipleActions { get; set; }
        public string ExtensionName { get; set; }
        public bool IsKnowExtension { get; set; }
    }

    public class GroupResponseModel : ICloneable
    {
        public Guid Key { get; set; }
        public string Title { get; set; }
        public int Order { get; set; }
        public string GroupId { get; set; }
        public Guid GroupKey { get; set; }
        public List<GroupActionsResponseModel> GroupActions { get; set; } = new List<GroupActionsResponseModel>();
        public bool IsKnown { get; set; }

        /// <summary>
        /// Only the GroupActions list is copied; the action items stay shared with the original
        /// group, and a null list makes the copy throw.
        /// </summary>
        public object Clone()
        {
            var clone = (GroupResponseModel)MemberwiseClone();
            clone.GroupActions = new List<GroupActionsResponseModel>(GroupActions);
            return clone;
        }
    }

    public class GroupActionsResponseModel
    {
        public Guid ID { get; set; }
        public Guid GroupKey { get; set; }
        public int ExtensionID { get; set; }
        public string ActionsURL { get; set; }
        public string GuiLaunchCommand { get; set; }
    }

    public class EngineDiagnosticsResponseModel
    {
        public string EngineHardwareID { get; set; }
        public string ConnectionString { get; set; }
        public string IdRegisterInstance { get; set; }
        /// <summary>
        /// Licenses and EngineSettings start empty, so a fresh model never holds null in these
        /// collections.
        /// </summary>
        public List<string> Licenses { get; set; } = new List<string>();
        public Dictionary<string, string> EngineSettings { get; set; } = new Dictionary<string, string>();
    }

    public class LicenseResponseModel
    {
    }

    public class ComputerInstanceLicenseResponseModel
    {
    }
}
