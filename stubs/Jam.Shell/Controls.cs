// Stand-in for Jam.Shell.WPF.Controls.Winforms (ShellBrowser's WPF hosts, not served): the address
// bar, the folder tree and the file list as plain WPF controls; each hosts a "Control" holding its
// state (tree roots, list options), follows the connector's folder and keeps the user's selection.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Jam.Shell.WPF.Controls.Winforms
{
    /// <summary>An item of a shell view, by its file system path.</summary>
    public partial class ShellItemIdList
    {
        public ShellItemIdList(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    public abstract partial class ShellControlHost : UserControl
    {
        private ShellControlConnector _shellControlConnector;

        public ShellControlConnector ShellControlConnector
        {
            get { return _shellControlConnector; }
            set
            {
                if (_shellControlConnector != null)
                {
                    _shellControlConnector.CurrentFolderChanged -= OnCurrentFolderChanged;
                }
                _shellControlConnector = value;
                if (_shellControlConnector != null)
                {
                    _shellControlConnector.CurrentFolderChanged += OnCurrentFolderChanged;
                }
            }
        }

        protected virtual void OnCurrentFolderChanged(object sender, EventArgs e)
        {
        }
    }

    public partial class ShellAddressBar : ShellControlHost
    {
        public string Address { get; private set; }

        protected override void OnCurrentFolderChanged(object sender, EventArgs e)
        {
            Address = ShellControlConnector.CurrentFolder;
        }
    }

    /// <summary>The tree's roots: folder paths or special shell folders, in the order added.</summary>
    public partial class ShellTreeViewControl
    {
        public List<object> Roots { get; } = new List<object>();

        public void ClearRoots()
        {
            Roots.Clear();
        }

        public void AddRoot(string path)
        {
            Roots.Add(path);
        }

        public void AddRoot(ShellFolder folder)
        {
            Roots.Add(folder);
        }
    }

    public partial class ShellTreeView : ShellControlHost
    {
        private string _selectedPath;

        public ShellTreeViewControl Control { get; } = new ShellTreeViewControl();

        /// <summary>The selected folder; selecting it moves the connected controls there.</summary>
        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                if (ShellControlConnector != null && ShellControlConnector.CurrentFolder != value)
                {
                    ShellControlConnector.CurrentFolder = value;
                }
            }
        }

        protected override void OnCurrentFolderChanged(object sender, EventArgs e)
        {
            _selectedPath = ShellControlConnector.CurrentFolder;
        }
    }

    public partial class ShellListViewControl
    {
        public bool AllowColumnReorder { get; set; }

        public bool FullRowSelect { get; set; }
    }

    public partial class ShellListView : ShellControlHost
    {
        public ShellListViewControl Control { get; } = new ShellListViewControl();

        /// <summary>The items the user selected in the list.</summary>
        public List<ShellItemIdList> SelectedItemIdLists { get; } = new List<ShellItemIdList>();

        /// <summary>Raised before the list runs a shell command on its selection; the handler may cancel it.</summary>
        public event EventHandler<BeforeShellCommandEventArgs> BeforeShellCommand;

        protected override void OnCurrentFolderChanged(object sender, EventArgs e)
        {
            SelectedItemIdLists.Clear();
        }
    }
}
