// Stand-in for Catel's file and folder picker contracts (not served by the registry): what the
// picker starts with and what the user chose. Catel.MVVM's implementations show the dialogs.
namespace Catel.Services
{
    public partial interface IFileSupport
    {
        string FileName { get; set; }

        string Filter { get; set; }

        string Title { get; set; }
    }

    public partial interface IOpenFileService : IFileSupport
    {
        bool IsMultiSelect { get; set; }

        string[] FileNames { get; }

        /// <summary>Shows the picker; true when the user chose one or more files.</summary>
        bool DetermineFile();
    }

    public partial interface ISelectDirectoryService
    {
        string InitialDirectory { get; set; }

        string DirectoryName { get; }

        /// <summary>Shows the folder picker; true when the user chose a folder.</summary>
        bool DetermineDirectory();
    }
}
