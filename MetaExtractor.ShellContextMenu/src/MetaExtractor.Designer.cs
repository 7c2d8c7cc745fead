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
    internal class MetaExtractor
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal MetaExtractor()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("MetaExtractor.ShellContextMenu.MetaExtractor", typeof(MetaExtractor).Assembly);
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

        internal static Bitmap Metashield_Logo
        {
            get
            {
                object obj = ResourceManager.GetObject("Metashield_Logo", resourceCulture);
                return (Bitmap)obj;
            }
        }
    }
}
