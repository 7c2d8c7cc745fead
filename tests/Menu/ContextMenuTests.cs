using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MetaExtractor.ShellContextMenu;
using MetashieldConfiguration;
using Microsoft.Win32;
using RequestResponseModels.RequestResponseModels;
using Tests.Registrator;
using Xunit;

// The tests share process-wide state (Console.Out, MetaConfig.Instance, the registry, the Windows
// Forms loop): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests.Menu
{
    /// <summary>
    /// The context menu as the shell uses it: registered by the Registrator, asked whether it
    /// shows, its menu built and clicked, its report drawn. Windows Forms: run under xvfb-run.
    /// </summary>
    public class ContextMenuTests
    {
        /// <summary>
        /// Gives the test the host's view of the protected menu.
        /// </summary>
        private class Explorer : CleanContextMenu
        {
            public ContextMenuStrip Build() => CreateMenu();
        }

        [Fact]
        public void RegistratorRegistersAndUnregistersTheMenu()
        {
            string dll = typeof(CleanContextMenu).Assembly.Location;
            string key = @"CLSID\{" + typeof(CleanContextMenu).GUID.ToString().ToUpperInvariant() + @"}\InprocServer32";

            string registered = RegistratorTests.RunRegistrator(dll);
            Assert.Contains("Registering..", registered);
            Assert.EndsWith("True", registered.Trim());
            using (RegistryKey server = Registry.ClassesRoot.OpenSubKey(key))
            {
                Assert.NotNull(server);
                Assert.Equal(typeof(CleanContextMenu).FullName, server.GetValue("Class"));
                Assert.Contains(Path.GetFileName(dll), (string)server.GetValue("CodeBase"));
            }

            Assert.EndsWith("True", RegistratorTests.RunRegistrator("/u", dll).Trim());
            Assert.Null(Registry.ClassesRoot.OpenSubKey(key));
        }

        [Fact]
        public void MenuStaysHiddenWhileTheEngineGivesNoExtensions()
        {
            // The extension list comes by a route whose text is hidden in these sources, so the
            // list is empty and the menu is not shown for any file.
            string file = Path.Combine(Path.GetTempPath(), "menu-hidden.docx");
            File.WriteAllText(file, "x");
            Explorer menu = new Explorer();
            menu.Initialize(new[] { file });
            Assert.Null(menu.QueryContextMenu());
            // It got as far as asking: its configuration was loaded and the machine id saved.
            Assert.EndsWith("ShellContextMenu.config", MetaConfig.Instance.ConfigFilePath);
            Assert.Equal(HardwareId.Value(), MetaConfig.Instance.CommonProperties.Machine.HardwareId);
        }

        [Fact]
        public void MenuAsksTheEngineAgainAfterAnEmptyExtensionList()
        {
            // An empty list is not kept: the next query asks the engine again, and so configures the
            // client first, which saves the machine id back into the configuration.
            string file = Path.Combine(Path.GetTempPath(), "menu-again.docx");
            File.WriteAllText(file, "x");
            Explorer menu = new Explorer();
            menu.Initialize(new[] { file });
            Assert.Null(menu.QueryContextMenu());
            MetaConfig.Instance.CommonProperties.Machine.HardwareId = "";
            MetaConfig.Instance.Save();
            Assert.Null(menu.QueryContextMenu());
            Assert.Equal(HardwareId.Value(), MetaConfig.Instance.CommonProperties.Machine.HardwareId);
        }

        [Fact]
        public void MenuBuildsAndCleanReportsEachFile()
        {
            string file = Path.Combine(Path.GetTempPath(), "menu-clean.docx");
            File.WriteAllText(file, "original");
            Explorer menu = new Explorer();
            menu.Initialize(new[] { file });

            ToolStripMenuItem submenu = (ToolStripMenuItem)menu.Build().Items.Cast<ToolStripItem>().Single();
            Assert.Equal("Clean metadata", submenu.Text);
            Assert.NotNull(submenu.Image);
            Assert.Equal(new[] { "Clean", "Clean all" }, submenu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            Assert.All(submenu.DropDownItems.Cast<ToolStripItem>(), i => Assert.NotNull(i.Image));

            // Clean: the engine's clean route is hidden, so the file ends as an Error row and stays.
            submenu.DropDownItems[0].PerformClick();
            CleanReportForm report = null;
            for (int i = 0; i < 200 && report == null; i++)
            {
                Application.DoEvents();
                report = Application.OpenForms.OfType<CleanReportForm>().FirstOrDefault();
                System.Threading.Thread.Sleep(20);
            }
            Assert.NotNull(report);
            ListViewItem row = report.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().Single();
            Assert.Equal("menu-clean.docx", row.Text);
            Assert.Equal("Error", row.SubItems[1].Text);
            Assert.Equal("original", File.ReadAllText(file));
            report.Close();
        }

        [Fact]
        public void ReportShowsRowsColouredByResultWithIconAndLogo()
        {
            using (CleanReportForm form = new CleanReportForm())
            {
                form.AddFileToReport("a.docx", ResultType.Success, "done");
                form.AddFileToReport("b.docx", ResultType.Error, "failed");
                form.AddFileToReport("c.docx", ResultType.Warning, "partly");
                form.AddFileToReport("d.txt", ResultType.Unsupported, "");
                form.AddFileToReport("e.pdf", ResultType.Empty, "");
                form.AddFileToReport("f.pdf", ResultType.Exception, "thrown");

                ListViewItem[] rows = form.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().ToArray();
                Assert.Equal(new[] { "Success", "Error", "Warning", "Unsupported", "Empty", "Exception" }, rows.Select(r => r.SubItems[1].Text));
                Assert.Equal(new[] { Color.Green, Color.Red, Color.Blue, Color.Orange, Color.Gray, Color.Black }, rows.Select(r => r.ForeColor));
                Assert.Equal(new[] { "a.docx", "done" }, new[] { rows[0].Text, rows[0].SubItems[2].Text });

                form.Show();
                Application.DoEvents();
                Assert.True(form.Visible);
                Assert.NotNull(form.Icon);
                Assert.NotNull(form.Controls.OfType<PictureBox>().Single().Image);
                form.Close();
            }
        }
    }
}
