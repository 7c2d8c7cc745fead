using System.Collections.Generic;
using System.Linq;
using ProfileInvoker;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows;
using Profile.Model;

namespace Profile
{
    /// <summary>
    /// Lógica de interacción para App.xaml
    /// </summary>
    public partial class App : Application
    {
        public string InstanceId { get; set; }

        /// <summary>
        /// The extension groups last saved on the engine.
        /// </summary>
        public static ObservableCollection<ObservableGroup> Katalog { get; set; }

        public static Profile.Properties.Settings Settings { get; set; } = Profile.Properties.Settings.Default;

        /// <summary>
        /// Stored configuration is cleared before the single-instance check, so even a duplicate
        /// launch that exits still clears it.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            Utilities.RemoveFileConfigSettings();

            // The current process is counted too, so more than one process named "Profile" means
            // another copy is running.
            if (1 < Process.GetProcessesByName("Profile").Count())
            {
                MessageBox.Show(LenguageResources.Language.Another_instance_open);
                // Ends the process immediately, so base.OnStartup never runs and no window is
                // opened.
                Environment.Exit(0);
                return;
            }

            // The path is relative, so it resolves against the current working directory, not the
            // executable's folder.
            if (File.Exists("configureInit.txt"))
            {
                ReadAndDeleteConfigureInitFile();
            }
            base.OnStartup(e);
        }

        /// <summary>
        /// Reads the configure initialize file.<br />
        /// The Initialize File is an application config setting in a text file, each line can be:
        /// 'settingname~value', settingname must be the name of the exists setting (case sensitive).
        /// value must match the type of the setting. The strings set in the file will be overwrite all
        /// the default settigs.
        /// </summary>
        public static bool ReadAndDeleteConfigureInitFile()
        {
            List<string> strings = new List<string>();
            try
            {
                using(StreamReader sr = new System.IO.StreamReader(@"configureInit.txt"))
                {
                    String line = string.Empty;
                    while((line = sr.ReadLine()) != null)
                    {
                        strings.Add(line);
                    }
                }


                // The file is deleted only when every line applied cleanly, so a bad line leaves
                // it in place to be read again on the next launch.
                if (ProcessSettingsParameters(strings))
                {
                    //Delete the file if the lines are valid
                    File.Delete(@"configureInit.txt");
                    return true;
                }
                else
                    return false;
            }
            catch(Exception ex)
            {
                TraceLog.Instance.TraceError(String.Format(Profile.Properties.Resources.ReadError, ex.Message));
                return false;
            }
        }

        /// <summary>
        /// Processes the settings parameters. <br />
        /// Return true if the configuration file is well formatted.
        /// </summary>
        /// <param name="settingStrings">The setting strings.</param>
        private static bool ProcessSettingsParameters(List<string> settingStrings)
        {
            Boolean valid = true;
            Profile.Properties.Settings setting = Profile.Properties.Settings.Default;
            System.Reflection.PropertyInfo[] settingList = typeof(Profile.Properties.Settings).GetProperties();
            foreach(String s in settingStrings)
            {
                // A line must split into exactly two parts; an empty line or a value containing
                // the separator again fails this check.
                String[] parts = s.Split(new string[] { TraceLog.ParamsSeparator  }, System.StringSplitOptions.None);
                if (parts.Length != 2)
                {
                    TraceLog.Instance.TraceError(Profile.Properties.Resources.SettingFormatInitFileError + s + Profile.Properties.Resources.SettingFormatError);
                    valid = false;
                    continue;
                }

                String paramName = parts[0];
                String paramValue = parts[1];

                // Name matching is case sensitive; SingleOrDefault throws if more than one
                // property has the same name.
                PropertyInfo pi = settingList.Where(x => x.Name.Equals(paramName)).SingleOrDefault();
                if(pi == null)
                {
                    TraceLog.Instance.TraceError(Profile.Properties.Resources.SettingFormatInitFileError + s + paramName + Profile.Properties.Resources.SettingNameError);
                    valid = false;
                    continue;
                }

                try
                {
                    var type = pi.PropertyType;
                    // Conversion uses the current culture, so numbers and dates in the file must
                    // follow its format.
                    var convertedValue = Convert.ChangeType(paramValue, type);

                    pi.SetValue(setting, convertedValue);
                }
                catch (Exception)
                {
                    TraceLog.Instance.TraceError(Profile.Properties.Resources.SettingFormatInitFileError + s + paramValue + Profile.Properties.Resources.SettingNameError);
                    valid = false;
                    // Unlike the other checks, a bad value stops processing, so the remaining
                    // lines are not applied.
                    throw;
                }
            }
            return valid;
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            Utilities.RemoveFileConfigSettings();
        }
    }
}
