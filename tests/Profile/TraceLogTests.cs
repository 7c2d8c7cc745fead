using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Tests.Profile
{
    /// <summary>
    /// 004's TraceLog runs without WPF. It is internal, and Mono cannot read Profile.exe's assembly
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
}
