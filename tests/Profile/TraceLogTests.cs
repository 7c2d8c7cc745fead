using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Tests.Profile
{
    /// <summary>
    /// The profile editor's TraceLog runs without WPF. It is internal, and Mono cannot read Profile.exe's assembly
    /// attributes (WPF's ThemeInfo) to grant InternalsVisibleTo, so the test reaches it by reflection.
    /// </summary>
    public class TraceLogTests
    {
        private static readonly string Folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MetaShield Protection Center Logs");

        [Fact]
        public void ErrorsReachTheLogFileOnlyWhenLoggingIsOn()
        {
            var settings = global::Profile.Properties.Settings.Default;
            Type traceLog = settings.GetType().Assembly.GetType("Profile.TraceLog", true);
            object log = traceLog.GetProperty("Instance").GetValue(null);
            MethodInfo traceError = traceLog.GetMethod("TraceError", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(string), typeof(object[]) }, null);
            string on = "on-" + Guid.NewGuid(), off = "off-" + Guid.NewGuid();
            // On Windows the user's application data folder is always there; Mono's listener does
            // not create it.
            Directory.CreateDirectory(Folder);
            try
            {
                settings.WriteLogFileCheckBox = false;
                traceError.Invoke(log, new object[] { off, new object[0] });
                settings.WriteLogFileCheckBox = true;
                traceError.Invoke(log, new object[] { "{0} {1}", new object[] { on, 1 } });

                string text = string.Concat(Directory.GetFiles(Folder, "MPCLog*").Select(File.ReadAllText));
                Assert.Contains("Error: ", text);
                Assert.Contains(on + " 1", text);
                Assert.DoesNotContain(off, text);
            }
            finally
            {
                settings.WriteLogFileCheckBox = false;
            }
        }
    }

    /// <summary>
    /// An extension's icon is shown when Profile.exe holds one by that pack path. Mono cannot build
    /// a ResourceManager over Profile.exe (WPF's ThemeInfo again), so the test gives ExtensionMethods
    /// the keys of its compiled resources as the resource set lists them.
    /// </summary>
    public class ExtensionIconTests
    {
        [Fact]
        public void IconPathsAreFoundAmongTheCompiledResources()
        {
            Type methods = typeof(global::Profile.Controls.ExtensionMethods);
            var keys = new HashSet<string>();
            using (var reader = new ResourceReader(methods.Assembly.GetManifestResourceStream("Profile.g.resources")))
                foreach (DictionaryEntry entry in reader)
                    keys.Add((string)entry.Key);
            methods.GetField("_resources", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, keys);

            Assert.True(global::Profile.Controls.ExtensionMethods.ResourceExists("/Profile;component/Resources/icons/NoExtension.ico"));
            Assert.False(global::Profile.Controls.ExtensionMethods.ResourceExists("/Profile;component/Resources/icons/NoSuchExtension.ico"));
        }
    }
}
