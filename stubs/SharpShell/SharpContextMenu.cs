// Stand-in for SharpShell.SharpContextMenu.SharpContextMenu, the base class of a shell context-menu
// extension in the SharpShell framework. Only what the context menu uses, plus the two calls Explorer makes.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SharpShell.SharpContextMenu
{
    [ComVisible(true)]
    public abstract class SharpContextMenu
    {
        /// <summary>
        /// The files selected in the shell when the menu was asked for.
        /// </summary>
        protected IEnumerable<string> SelectedItemPaths { get; private set; } = new string[0];

        protected abstract bool CanShowMenu();

        protected abstract ContextMenuStrip CreateMenu();

        /// <summary>
        /// The host's part (IShellExtInit.Initialize): hands in the selected paths.
        /// </summary>
        public void Initialize(IEnumerable<string> selectedItemPaths)
        {
            SelectedItemPaths = selectedItemPaths.ToArray();
        }

        /// <summary>
        /// The host's part (IContextMenu.QueryContextMenu): the menu, or null when the extension
        /// says it is not shown for the selection.
        /// </summary>
        public ContextMenuStrip QueryContextMenu()
        {
            return CanShowMenu() ? CreateMenu() : null;
        }
    }
}
