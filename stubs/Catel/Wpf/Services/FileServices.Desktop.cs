// Stand-in for Catel's file and folder pickers (not served): the WPF open dialog; the
// folder picker is an open dialog whose chosen folder is taken.
using System.IO;
using Microsoft.Win32;

namespace Catel.Services
{
    public partial class OpenFileService : IOpenFileService
    {
        public string FileName { get; set; }

        public string Filter { get; set; }

        public string Title { get; set; }

        public bool IsMultiSelect { get; set; }

        public string[] FileNames { get; private set; } = new string[0];

        public bool DetermineFile()
        {
            var dialog = new OpenFileDialog { Filter = Filter ?? string.Empty, Title = Title ?? string.Empty, Multiselect = IsMultiSelect, FileName = FileName ?? string.Empty };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            FileName = dialog.FileName;
            FileNames = dialog.FileNames;
            return true;
        }
    }

    public partial class SelectDirectoryService : ISelectDirectoryService
    {
        public string InitialDirectory { get; set; }

        public string DirectoryName { get; private set; }

        public bool DetermineDirectory()
        {
            // Catel picks a folder with a folder browser dialog, but this stub shows a file-open
            // dialog and takes the directory of the name confirmed in it.
            var dialog = new OpenFileDialog { InitialDirectory = InitialDirectory ?? string.Empty, CheckFileExists = false, ValidateNames = false, FileName = "." };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            DirectoryName = Path.GetDirectoryName(dialog.FileName);
            return true;
        }
    }
}
