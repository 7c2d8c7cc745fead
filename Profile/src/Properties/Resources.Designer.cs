using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Profile.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("Profile.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static Bitmap logo_fileserve
        {
            get
            {
                object obj = ResourceManager.GetObject("logo_fileserve", resourceCulture);
                return (Bitmap)obj;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to SOFTWARE\BeldeNix\Metashield\{0}
        /// </summary>
        internal static string IISConfigFile
        {
            get
            {
                return ResourceManager.GetString("IISConfigFile", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Exception on the UI thread: {0}
        /// </summary>
        internal static string LoggingUIThreadException
        {
            get
            {
                return ResourceManager.GetString("LoggingUIThreadException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Error reading the configuration init file: {0}
        /// </summary>
        internal static string ReadError
        {
            get
            {
                return ResourceManager.GetString("ReadError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ' must be written as settingname~value.
        /// </summary>
        internal static string SettingFormatError
        {
            get
            {
                return ResourceManager.GetString("SettingFormatError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to configureInit.txt: line '
        /// </summary>
        internal static string SettingFormatInitFileError
        {
            get
            {
                return ResourceManager.GetString("SettingFormatInitFileError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ' is not a setting or its value does not fit the setting.
        /// </summary>
        internal static string SettingNameError
        {
            get
            {
                return ResourceManager.GetString("SettingNameError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to There are no profile changes to save.
        /// </summary>
        internal static string WarnNoProfileChange
        {
            get
            {
                return ResourceManager.GetString("WarnNoProfileChange", resourceCulture);
            }
        }
    }
}
