using System;
using System.IO;

namespace MetaExtractor.ShellContextMenu
{
    /// <summary>
    /// Writes the context menu's errors to a daily log file in the user's local application data,
    /// in the folder where the Profile keeps its trace logs.
    /// </summary>
    internal class ErrorLogger
    {
        private static ErrorLogger instance;

        private readonly string logFolder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "MetaShield Protection Center Logs");

        public static ErrorLogger GetInstance()
        {
            if (instance == null)
            {
                instance = new ErrorLogger();
            }
            return instance;
        }

        /// <summary>
        /// Path of today's log file.
        /// </summary>
        public string LogFile
        {
            get { return Path.Combine(logFolder, string.Format("ShellContextMenu-{0:yyyy-MM-dd}.log", DateTime.Now)); }
        }

        public void LogError(string message)
        {
            try
            {
                Directory.CreateDirectory(logFolder);
                File.AppendAllText(LogFile, string.Format("Error: {0}-{1} {2}{3}",
                    DateTime.Now.Date.ToShortDateString(),
                    DateTime.Now.ToLongTimeString(),
                    message,
                    Environment.NewLine));
            }
            catch (Exception)
            {
                // in case of failure to write the log, the caller (running inside the shell) goes on
            }
        }

        public void LogError(Exception exception)
        {
            LogError(exception.ToString());
        }
    }
}
