using System;
using System.IO;
using EngineCommunication;

namespace MetaExtractor.ShellContextMenu
{
    /// <summary>
    /// The context menu's connection settings: where its configuration file lives and the headers
    /// sent to the engine.
    /// </summary>
    internal class ClientSettings
    {
        /// <summary>
        /// The configuration file the menu loads and saves, under the user's application data (the
        /// menu runs inside the shell, which cannot write beside an installed assembly).
        /// </summary>
        public static string ConfigPath
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Metashield", "ShellContextMenu.config");
            }
        }

        public ClientHeaders Headers { get; } = new ClientHeaders();
    }
}
