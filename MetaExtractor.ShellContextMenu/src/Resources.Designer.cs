using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace MetaExtractor.ShellContextMenu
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
                    ResourceManager temp = new ResourceManager("MetaExtractor.ShellContextMenu.Resources", typeof(Resources).Assembly);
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

        internal static string Accept
        {
            get
            {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }

        internal static string CleanSummary
        {
            get
            {
                return ResourceManager.GetString("CleanSummary", resourceCulture);
            }
        }

        internal static string File
        {
            get
            {
                return ResourceManager.GetString("File", resourceCulture);
            }
        }

        internal static string Status
        {
            get
            {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }

        internal static string Error
        {
            get
            {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        internal static string Success
        {
            get
            {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }

        internal static string Warning
        {
            get
            {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }

        internal static string Unsupported
        {
            get
            {
                return ResourceManager.GetString("Unsupported", resourceCulture);
            }
        }

        internal static string Empty
        {
            get
            {
                return ResourceManager.GetString("Empty", resourceCulture);
            }
        }

        internal static string Exception
        {
            get
            {
                return ResourceManager.GetString("Exception", resourceCulture);
            }
        }

        [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal class Common
        {
            private static ResourceManager resourceMan;
            private static CultureInfo resourceCulture;

            internal Common()
            {
            }

            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static ResourceManager ResourceManager
            {
                get
                {
                    if (ReferenceEquals(resourceMan, null))
                    {
                        ResourceManager temp = new ResourceManager("MetaExtractor.ShellContextMenu.Resources.Common", typeof(Common).Assembly);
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

            internal static string MenuTitle
            {
                get
                {
                    return ResourceManager.GetString("MenuTitle", resourceCulture);
                }
            }

            internal static string Clean
            {
                get
                {
                    return ResourceManager.GetString("Clean", resourceCulture);
                }
            }

            internal static string CleanAll
            {
                get
                {
                    return ResourceManager.GetString("CleanAll", resourceCulture);
                }
            }

            internal static string UnregisteredMessage
            {
                get
                {
                    return ResourceManager.GetString("UnregisteredMessage", resourceCulture);
                }
            }

            internal static string CleanedFileSuffix
            {
                get
                {
                    return ResourceManager.GetString("CleanedFileSuffix", resourceCulture);
                }
            }
        }

        [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
        [DebuggerNonUserCode]
        internal class Menu
        {
            private static ResourceManager resourceMan;
            private static CultureInfo resourceCulture;

            internal Menu()
            {
            }

            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static ResourceManager ResourceManager
            {
                get
                {
                    if (ReferenceEquals(resourceMan, null))
                    {
                        ResourceManager temp = new ResourceManager("MetaExtractor.ShellContextMenu.Resources.Menu", typeof(Menu).Assembly);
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

            internal static Icon Icon_16
            {
                get
                {
                    object obj = ResourceManager.GetObject("Icon_16", resourceCulture);
                    return (Icon)obj;
                }
            }

            internal static Icon Icon_16_2
            {
                get
                {
                    object obj = ResourceManager.GetObject("Icon_16_2", resourceCulture);
                    return (Icon)obj;
                }
            }

            internal static Bitmap Icon_32
            {
                get
                {
                    object obj = ResourceManager.GetObject("Icon_32", resourceCulture);
                    return (Bitmap)obj;
                }
            }
        }
    }
}
