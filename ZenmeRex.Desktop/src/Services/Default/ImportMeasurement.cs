/*
 * Lets the user import IS2 files. After a Yes/No confirmation it opens a multi-select file dialog
 * limited to *.is2, shows a progress dialog tied to the import service, and runs the import as a
 * background task. The dialog filter is built once in the constructor.
 */
using System.Linq;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Language;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services.Default
{
    public class ImportMeasurement : IImportMeasurement
    {
        #region private members
        private readonly IApplicationMessageService _applicationMessageService;
        private readonly IImportService _importService;
        private MessageResult _messageResult;
        private string _message;
        private string allFileTypes;
        private string fileTypes;
        private string filter;
        private IDictionary<string, string> _supportedTypes;
        #endregion

        IOpenFileService openFileService;
        
        public ImportMeasurement()
        {
            _applicationMessageService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _importService = this.GetServiceLocator().ResolveType<IImportService>();
            openFileService = this.GetServiceLocator().ResolveType<IOpenFileService>();
            
            _messageResult = MessageResult.None;
            _message = LanguageLookup.GetString("IMPORT_IS2FILES");
            _supportedTypes = new Dictionary<string, string>()
            {
                {"IS2", "*.is2" }
            };
            // With the single IS2 entry, filter becomes "<SUPPORTED_TYPES text>|*.is2|IS2|*.is2":
            // first a pair covering all supported patterns joined by semicolons, then one
            // description|pattern pair per entry.
            allFileTypes = $"{LanguageLookup.GetString("SUPPORTED_TYPES")}|{string.Join(";", _supportedTypes.Values)}";
            fileTypes = $"{string.Join("|", _supportedTypes.Select(x => x.Key + "|" +  x.Value))}";
            filter = $"{allFileTypes}|{fileTypes}";
        }

        /// <summary>
        /// CheckExsistingFiles is async void, so this returns at the first await and the caller
        /// cannot wait for the import to finish.
        /// </summary>
        public void CheckExsistingIS2Files()
        {
            CheckExsistingFiles();
        }

        private async void CheckExsistingFiles()
        {
            _messageResult = await _applicationMessageService.Show(_message, LanguageLookup.GetString("IMPORT"), MessageButton.YesNo);
            if (_messageResult == MessageResult.Yes)
            {
                openFileService.IsMultiSelect = true;
                openFileService.Filter = filter;
                if (openFileService.DetermineFile() && openFileService.FileNames.Any())
                {
                    // The instance is not kept. Its constructor subscribes to the import service's
                    // events and opens the dialog, and it closes itself when DownloadCompleted
                    // fires.
                    new DownloadProgressService(_importService, AsyncUtilsSingleton.Instance);
                    await AsyncUtils.ExecuteAsync(() =>
                    {
                        _importService.ImportFiles(openFileService.FileNames);
                    });
                }
            }
        }
    }
}
