using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.Export;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Utils.Interface;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// The ExportCnxMeasurement view model provides properties and commands for the ExportCnxMeasurement xaml view.
    /// </summary>
    public class ExportCnxMeasurementViewModel : ExportMeasurementViewModelBase
    {
        #region Constants

        /// <summary>
        /// Batch size for one round of retrieval and writing. With 45 selected items the loop runs
        /// three times, taking 20, 20 and 5.
        /// </summary>
        private const int MAX_ROW_EXPORT = 20;
        private const string EEVEE_FEATURE_TOGGLE_STRING = "EeVee";

        #endregion

        #region Fields
        
        private int _selectedIndex;
        private readonly ICnxExportService _exportService;
        private readonly IEnumerable<string> _selectedItems;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IAsyncUtilsSingleton _asyncUtilsSingleton;
        private readonly IFileUtilInstance _fileUtilInstance;
        /// <summary>
        /// Header metadata, written only with the first batch. It is filled once in the
        /// constructor, so the date and time are those of when the dialog was created, not when the
        /// export runs.
        /// </summary>
        private readonly Dictionary<string, object> DICTIONARY = new Dictionary<string, object>();
        /// <summary>
        /// Several labels may map to the same extension, so the export type is taken from the
        /// entry's position (SelectedIndex), never from its value.
        /// </summary>
        protected Dictionary<string, string> _formatItemSource = new Dictionary<string, string>
        {
            { "Comma separated (*.csv)", ".csv" }
        };

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportCnxMeasurementViewModel" /> class.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        /// <param name="asyncUtilsSingleton">The async utils singleton</param>
        public ExportCnxMeasurementViewModel(IEnumerable<string> selectedItems, IAsyncUtilsSingleton asyncUtilsSingleton,
            IFileUtilInstance fileUtilInstance)
            : base(null)
        {
            _asyncUtilsSingleton = asyncUtilsSingleton;
            _fileUtilInstance = fileUtilInstance;

            AddMetadataToDictionary();
            _measurementImagePrefix = "CSV_Data";

            _imageHint = PrepareMeasurementHint();
            //Setup the defaults
            _temperatureFormatSelectedItem = _formatItemSource.Keys.First();
            _exportService = this.GetServiceLocator().ResolveType<ICnxExportService>();

            _featureToggleService = this.GetServiceLocator().ResolveType<IFeatureToggleService>();
            _selectedItems = selectedItems;

            // The tab and semicolon entries are added after the comma entry, so their positions
            // follow CSV as 1 and 2. The cast to CnxExportTypes relies on that order.
            if (!_featureToggleService.IsFeatureToBeToggled(EEVEE_FEATURE_TOGGLE_STRING))
            {
                _formatItemSource.Add("Tab separated (*.txt)", ".txt");
                _formatItemSource.Add("Semicolon separated (*.txt)", ".txt");
            }
        }

        /// <summary>
        /// Overriden from <see cref="ExportMeasurementViewModelBase.GetExportOptions"/>. Used to update the combobox at the view to a correct value.
        /// </summary>
        /// <returns>The contents of the _formatItemSource dictionary</returns>
        protected override ICollection<string> GetExportOptions()
        {
            return _formatItemSource.Keys;
        }

        /// <summary>
        /// Method used to run the export action, run asynchronously.
        /// </summary>
        /// <param name="exportType">The export type.</param>
        /// <returns>
        /// The result of the export action.
        /// </returns>
        private string RunExportAction(CnxExportTypes exportType)
        {
            var processedCount = 0;
            var totalCount = _selectedItems.Count();
            // False only for the first batch. The first Export call then starts the file and
            // receives the header, and later calls append.
            var shouldAppend = false;

            try
            {           
                var export = new StringBuilder();
                export.Clear();
                export.Append(_measurementImagePrefix);
                export.Append("_");
                // Pads the count to three digits, so 7 items gives "CSV_Data_007.csv". Counts over
                // 999 are written in full.
                export.AppendFormat("{0:000}", totalCount);
                // ElementAt follows the dictionary's enumeration order, which is the order the
                // entries were added here.
                export.Append(_formatItemSource.ElementAt(SelectedIndex).Value);

                var path = _fileUtilInstance.Combine(MeasurementExportLocation, export.ToString());
                // Any earlier file with the same name is removed first. Otherwise the appending
                // batches would add onto old content.
                _fileUtilInstance.DeleteFile(path);

                //We need to break down the actions of retrieving all the images,
                // generate the multispectralcsv, write it to file and dispose
                // the accumulated resources on multiple batches in order to
                // avoid out-of-memory errors in the application

                //Will process in batches
                while (totalCount > processedCount)
                {                   
                    //Max number of measurements to asynchronously retrieve their info
                    // in each batch. This value can be changed in the constant
                    // defined in this class

                    //Takes measurements starting from the number already
                    // processed in this flow, with a limit of the max_row_export
                    // constant.
                    var currentBatchItems = _selectedItems.Skip(processedCount).Take(MAX_ROW_EXPORT);

                    //only retrieving the values for the current set of measurements
                    _exportService.RunExportAction(currentBatchItems);

                    //then, export it to a file
                    _exportService.Export(path, () =>
                        {
                            //Only gets the dictionary on the first iteration
                            // avoids writing each header individually for each batch
                            if (shouldAppend)
                            {
                                return null;
                            }
                            return DICTIONARY;

                        }, shouldAppend, exportType);


                    //Add to the count the limit used to retrieve the measurements.
                    processedCount += MAX_ROW_EXPORT;
                    shouldAppend = true;
                }

                _exportService.Dispose();
            }
            catch
            {
                // Any failure in any batch returns the localized error text instead of a count.
                // ShowExportResult shows that text as the list of failed files.
                return LanguageLookup.GetString("ERROR_OCCURRED");
            }

            // Returned as a string so that ShowExportResult can tell success, which parses as an
            // integer, from an error text.
            return totalCount.ToString();
        }

        /// <summary>
        /// Executed when the ok button is pressed.
        /// </summary>
        protected override async void OkCommandExecute()
        {
            // The window is disabled and the cursor set before the background export starts. Both
            // are restored before the result is shown.
            this.WindowEnabled = false;
            _messageService.SetCursor(Cursors.Wait);
            // The index doubles as the enum value, so the enum must follow the order of
            // _formatItemSource.
            var exportType = (CnxExportTypes)SelectedIndex;
            var result = await _asyncUtilsSingleton.ExecuteAsync(() =>
            {
                return RunExportAction(exportType);
            });
            _messageService.SetCursor(null);
            this.WindowEnabled = true;
            ShowExportResult(result);
            // The dialog closes after every export, whether it succeeded or failed.
            await CloseViewModel(true);
        }

        /// <summary>
        /// Adds the metadata to the dictionary.
        /// </summary>
        private void AddMetadataToDictionary()
        {
            DICTIONARY.Add(LanguageLookup.GetString("DATE_TIME"),
                DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            DICTIONARY.Add(LanguageLookup.GetString("DISPLAYED_READINGS_FORM"), "");
            DICTIONARY.Add(LanguageLookup.GetString("REV_3_0"), "");
            DICTIONARY.Add(LanguageLookup.GetString("TEST_DESCRIPTION"), "");
        }

        /// <summary>
        /// Gets or sets the index of the selected item.
        /// </summary>
        /// <value>
        /// The index of the selected item.
        /// </value>
        public int SelectedIndex
        {
            get
            {
                return _selectedIndex;
            }
            set
            {
                // Clamped to the last available format, so an index past the end never reaches
                // ElementAt. Negative values are not clamped.
                _selectedIndex = Math.Min(value, _formatItemSource.Count - 1);
                RaisePropertyChanged(() => SelectedIndex);
            }
        }

        #region Overridden methods
                       
        /// <summary>
        /// Releases all class resources
        /// </summary>
        public override void Dispose()
        {
            
        }
        #endregion
    }
}
