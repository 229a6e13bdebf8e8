// Stand-in for Jam.Shell (ShellBrowser, not served): the shell's folders, the verbs of a shell
// command and the connector that keeps an address bar, a tree and a list on the same folder.
using System;

namespace Jam.Shell
{
    /// <summary>A special shell folder that can be a tree root.</summary>
    public partial class ShellFolder
    {
        public static readonly ShellFolder Drives = new ShellFolder();
    }

    /// <summary>The verb a shell command runs ("open", or the item's default verb).</summary>
    public partial class ShellVerb
    {
        public ShellVerb(string name, bool isDefault)
        {
            Name = name;
            Default = isDefault;
        }

        public string Name { get; }

        private bool Default { get; }

        public bool IsDefault()
        {
            return Default;
        }

        public bool IsOpen()
        {
            return string.Equals(Name, "open", StringComparison.OrdinalIgnoreCase);
        }
    }

    public partial class BeforeShellCommandEventArgs : EventArgs
    {
        public BeforeShellCommandEventArgs(ShellVerb verb)
        {
            Verb = verb;
        }

        public ShellVerb Verb { get; }

        /// <summary>Set to true to keep the shell from running the command itself.</summary>
        public bool Cancel { get; set; }
    }

    /// <summary>Keeps the connected controls on the same folder.</summary>
    public partial class ShellControlConnector
    {
        public event EventHandler CurrentFolderChanged;

        private string _currentFolder;

        public string CurrentFolder
        {
            get { return _currentFolder; }
            set
            {
                _currentFolder = value;
                CurrentFolderChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
