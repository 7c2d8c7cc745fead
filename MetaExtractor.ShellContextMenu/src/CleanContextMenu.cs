/*
 * Adds a shell context-menu entry, registered for all files, that cleans the selected files
 * through a local engine when their extensions are ones the engine supports. CanShowMenu loads the
 * configuration and compares each selected path's extension with a cached list fetched over HTTP
 * from the engine on localhost. CreateMenu builds one title item with two sub-items, and both of
 * them run cleanFiles. cleanFiles reads each file, sends its bytes to the engine, writes the
 * returned bytes either beside the original or over it, and lists every outcome in a report
 * window. configurateClient must run before CleanFile, because CleanFile takes the hardware id
 * from the configuration that configurateClient saves.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using EngineCommunication;
using MetashieldConfiguration;
using RequestResponseModels.RequestResponseModels;
using SharpShell.Attributes;
using SharpShell.SharpContextMenu;

namespace MetaExtractor.ShellContextMenu
{
    [ComVisible(true)]
    [Guid("FC259048-08A6-4046-90A8-20305D961E37")]
    [COMServerAssociation(AssociationType.AllFiles)]
    public class CleanContextMenu : SharpContextMenu
    {
        /// <summary>
        /// Rebuilt on every call to configurateClient or CleanFile, so it holds the headers of
        /// whichever of them ran last.
        /// </summary>
        private ClientSettings _clientSettings;

        private string _urlAddress;

        /// <summary>
        /// Static, so the cached list is shared by every instance of the menu in the process.
        /// </summary>
        private static string[] _extensions;

        /// <summary>
        /// Shows the menu as soon as any selected item's extension matches any listed extension,
        /// ignoring case. Path.GetExtension includes the leading dot, so only list entries written
        /// with the dot can match. Any exception is logged and hides the menu.
        /// </summary>
        protected override bool CanShowMenu()
        {
            try
            {
                // The configuration is reloaded on every query, so the port and other settings
                // read later come from the file's current contents.
                MetaConfig.Instance.Load(ClientSettings.ConfigPath);
                // The extension list is fetched from the engine once per process and cached in a
                // static field; an empty result (the engine not reachable yet) is fetched again on
                // the next query, so the menu appears once the engine answers.
                string[] extensions = _extensions?.Length > 0 ? _extensions : (_extensions = GetCleaningExtensions().ToArray());
                foreach (string selectedItemPath in SelectedItemPaths)
                {
                    foreach (string extension in extensions)
                    {
                        if (Path.GetExtension(selectedItemPath).Equals(extension, StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().LogError(string.Concat("CleanContextMenu, EXC:", ex.Message));
            }
            return false;
        }

        /// <summary>
        /// Builds a single top-level item whose drop-down holds the two actions, Clean and
        /// CleanAll.
        /// </summary>
        protected override ContextMenuStrip CreateMenu()
        {
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            ToolStripDropDownMenu toolStripDropDownMenu = new ToolStripDropDownMenu();
            ToolStripMenuItem menuTitleItem = new ToolStripMenuItem
            {
                Text = Resources.Common.MenuTitle,
                Image = new Icon(Resources.Menu.Icon_16, 16, 16).ToBitmap()
            };
            ToolStripMenuItem cleanItem = new ToolStripMenuItem
            {
                Text = Resources.Common.Clean,
                Image = Resources.Menu.Icon_32,
                ImageAlign = ContentAlignment.MiddleCenter
            };
            cleanItem.Click += CleanItem_Click;
            toolStripDropDownMenu.Items.Add(cleanItem);
            ToolStripMenuItem cleanAllItem = new ToolStripMenuItem
            {
                Text = Resources.Common.CleanAll,
                Image = Resources.Menu.Icon_16_2.ToBitmap()
            };
            cleanAllItem.Click += CleanAllItem_Click;
            toolStripDropDownMenu.Items.Add(cleanAllItem);
            menuTitleItem.DropDown = toolStripDropDownMenu;
            contextMenuStrip.Items.Add(menuTitleItem);
            return contextMenuStrip;
        }

        /// <summary>
        /// Works through the files one after another, awaiting each request before reading the next
        /// file. The report window opens only after the loop ends, even when it ends early.
        /// </summary>
        private async void cleanFiles(bool backupFiles)
        {
            // Refreshes the hardware id in the saved configuration, which CleanFile then reads
            // back.
            configurateClient();
            CleanReportForm reportForm = new CleanReportForm();
            foreach (string selectedItemPath in SelectedItemPaths)
            {
                string fileName = Path.GetFileName(selectedItemPath);
                try
                {
                    byte[] data = File.ReadAllBytes(selectedItemPath);
                    CleanFileResponseModel response = await CleanFile(fileName, data);
                    // Output is written for full success and for success with errors; any other
                    // result leaves the file untouched and only adds a report row.
                    if (response.ResultType == ResultType.Success || response.ResultType == ResultType.SuccessWithErrors)
                    {
                        SaveCleanedFile(response, backupFiles, selectedItemPath);
                    }
                    else if (response.ResultType == ResultType.Unregistered)
                    {
                        // Marks the installation as unregistered and stops the loop, so this file
                        // gets no report row and the remaining files are not sent.
                        MetaConfig.Instance.CommonProperties.Instance.isRegisterd = false;
                        MetaConfig.Instance.Save();
                        MessageBox.Show(Resources.Common.UnregisteredMessage);
                        break;
                    }
                    if (response.ResultType == ResultType.Success)
                    {
                        reportForm.AddFileToReport(fileName, response.ResultType, response.MessageToClient);
                        continue;
                    }
                    // Joins the client message and the detailed messages with a line break, and
                    // leaves out the break when the client message is empty.
                    string message = string.IsNullOrEmpty(response.MessageToClient) ? string.Empty : response.MessageToClient + Environment.NewLine;
                    reportForm.AddFileToReport(fileName, response.ResultType, message + response.Messages);
                }
                catch (Exception ex)
                {
                    // A read, send or write failure for one file is reported on its row and does not
                    // stop the others.
                    reportForm.AddFileToReport(fileName, ResultType.Error, ex.Message);
                }
            }
            reportForm.Show();
        }

        /// <summary>
        /// Blocks on the HTTP call until the engine answers. When the client cannot be configured,
        /// or the call fails, it returns an empty set, which makes CanShowMenu hide the menu.
        /// </summary>
        private ICollection<string> GetCleaningExtensions()
        {
            try
            {
                if (configurateClient())
                {
                    using MetashieldHttpClient metashieldHttpClient = new MetashieldHttpClient(_urlAddress, _clientSettings.Headers, null, false);
                    Task<ICollection<string>> task = metashieldHttpClient.CleaningExtensionsNames();
                    return task.Result;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().LogError("GetCleaningExtensions " + ex.Message);
            }
            return new HashSet<string>();
        }

        /// <summary>
        /// Returns true only when a non-empty hardware id was obtained. Along the way it sets the
        /// engine URL from the configured port and saves the id into the configuration. Exceptions
        /// are logged and yield false.
        /// </summary>
        private bool configurateClient()
        {
            try
            {
                _clientSettings = new ClientSettings();
                _urlAddress = string.Format("http://localhost:{0}/", MetaConfig.Instance.CommonProperties.EngineConnection.Port);
                _clientSettings.Headers.ComputerId = MetashieldConfiguration.HardwareId.Value();
                MetaConfig.Instance.CommonProperties.Machine.HardwareId = _clientSettings.Headers.ComputerId;
                MetaConfig.Instance.Save();
                if (!string.IsNullOrEmpty(_clientSettings.Headers.ComputerId))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().LogError(ex);
            }
            return false;
        }

        public CleanContextMenu()
        {
            _urlAddress = string.Empty;
        }

        private void CleanItem_Click(object sender, EventArgs e)
        {
            cleanFiles(backupFiles: true);
        }

        private void CleanAllItem_Click(object sender, EventArgs e)
        {
            cleanFiles(backupFiles: false);
        }

        /// <summary>
        /// The same model object carries the file out and the engine's answer back. A failure
        /// during the request sets ResultType to Error. A failure while building the settings is
        /// only logged, and the model is returned with whatever result it already had.
        /// </summary>
        private async Task<CleanFileResponseModel> CleanFile(string fileName, byte[] data)
        {
            CleanFileResponseModel reqModel = new CleanFileResponseModel();
            reqModel.FileName = fileName;
            reqModel.FileData = data;
            try
            {
                _clientSettings = new ClientSettings();
                _urlAddress = string.Format("http://localhost:{0}/", MetaConfig.Instance.CommonProperties.EngineConnection.Port);
                // Uses the id persisted by configurateClient rather than computing it again.
                _clientSettings.Headers.ComputerId = MetaConfig.Instance.CommonProperties.Machine.HardwareId;
                try
                {
                    using MetashieldHttpClient metashieldHttpClient = new MetashieldHttpClient(_urlAddress, _clientSettings.Headers, null, false);
                    reqModel = await metashieldHttpClient.CleanFile(reqModel);
                }
                catch (Exception)
                {
                    reqModel.ResultType = ResultType.Error;
                    return reqModel;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.GetInstance().LogError("CleanFile " + ex.Message);
            }
            return reqModel;
        }

        /// <summary>
        /// With backup the original is kept: for C:\docs\report.docx the output goes to
        /// C:\docs\report_ followed by the cleaned-file suffix and .docx. Without backup the
        /// original path is overwritten.
        /// </summary>
        private void SaveCleanedFile(CleanFileResponseModel response, bool backupFiles, string selectedItemPath)
        {
            try
            {
                string cleanedFilePath = "";
                if (backupFiles)
                {
                    string directory = Path.GetDirectoryName(selectedItemPath);
                    string fileName = Path.GetFileNameWithoutExtension(selectedItemPath);
                    cleanedFilePath = directory + @"\" + fileName + "_" + Resources.Common.CleanedFileSuffix + Path.GetExtension(selectedItemPath);
                }
                else
                {
                    cleanedFilePath = selectedItemPath;
                }
                // An empty or missing payload writes nothing, yet the caller still reports the
                // file with the engine's result.
                if (response.FileData != null && response.FileData.Length > 0)
                {
                    using FileStream output = new FileStream(cleanedFilePath, FileMode.Create);
                    using BinaryWriter binaryWriter = new BinaryWriter(output);
                    binaryWriter.Write(response.FileData);
                }
            }
            catch (Exception ex)
            {
                // Write failures are logged and passed on, so the file's report row shows the error.
                ErrorLogger.GetInstance().LogError("Backup files: " + ex.Message);
                throw;
            }
        }
    }
}
