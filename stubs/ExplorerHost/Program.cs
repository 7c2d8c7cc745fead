// Stand-in for Explorer's part (the shell host) in showing the context menu: it hands the
// selected files to the extension, asks whether the menu shows, and clicks one of its items.
// Usage: ExplorerHost.exe [clean|cleanall] FILE...
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using MetaExtractor.ShellContextMenu;

namespace ExplorerHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int item = args.Length > 1 ? Array.IndexOf(new[] { "clean", "cleanall" }, args[0].ToLowerInvariant()) : -1;
            if (item < 0)
            {
                Console.WriteLine("Usage: ExplorerHost.exe [clean|cleanall] FILE...");
                return 2;
            }
            string[] paths = args.Skip(1).Select(Path.GetFullPath).ToArray();

            CleanContextMenu menu = new CleanContextMenu();
            menu.Initialize(paths);
            ContextMenuStrip strip = menu.QueryContextMenu();
            if (strip == null)
            {
                Console.WriteLine("CanShowMenu: no. The menu is not shown for: " + string.Join(", ", paths));
                return 1;
            }

            ToolStripMenuItem submenu = (ToolStripMenuItem)strip.Items[0];
            ToolStripItem clicked = submenu.DropDownItems[item];
            Console.WriteLine("CanShowMenu: yes. Menu \"{0}\": {1}", submenu.Text,
                string.Join(" | ", submenu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text)));
            Console.WriteLine("Clicking \"{0}\"", clicked.Text);

            // The report form opens when the files are done; the loop ends when it is closed.
            Application.Idle += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Tag == null))
                {
                    form.Tag = "watched";
                    form.FormClosed += (f, c) => Application.ExitThread();
                }
            };
            clicked.PerformClick();
            Application.Run();
            return 0;
        }
    }
}
