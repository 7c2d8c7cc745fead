using System.Configuration;
using System.IO;

namespace ProfileInvoker
{
    public static class Utilities
    {
        /// <summary>
        /// Deletes the stored user settings file, so the settings start from their defaults.
        /// </summary>
        public static void RemoveFileConfigSettings()
        {
            try
            {
                string path = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (ConfigurationException)
            {
            }
            catch (IOException)
            {
            }
        }
    }
}
