/*
 * Turns a report's type and field metadata into a checkable field list, lets the view tick
 * sub-fields, and writes the ticked names back onto the report. The constructor parses the
 * metadata into FieldListInfo entries held in an observable collection. The
 * MetadataSelectionChange command rebuilds a dictionary from every entry's checked sub-fields,
 * replaces the report's FieldListMetadata, then raises MetadataSelectionChangedEvent. Dispose
 * drops the report reference, empties and releases the collection, and closes the view model, so
 * the command needs both to be still set when it runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
using ZenmeRex.DevExpressTemplates.Data;
using ZenmeRex.DevExpressTemplates.ParameterParser.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.DevExpressReports.Interface;

namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    public class ReportFieldsSelectionViewModel : ZenmeRexCatelViewModelBase, IReportFieldsSelectionViewModel, IDisposable
    {
        #region Private properties

        /// <summary>
        ///     The field list information for view
        /// </summary>
        private ObservableCollection<FieldListInfo> _fieldListInformation;   

        /// <summary>
        ///     The dev express report
        /// </summary>
        IDevExpressReport _devExpressReport;

        #endregion


        /// <summary>
        /// The base receives the default of an interface type, which is null, so no model is
        /// passed.
        /// </summary>
        public ReportFieldsSelectionViewModel(IDevExpressReport devExpressReport) : base(default(IZenmeRexModel))
        {
            _devExpressReport = devExpressReport;
            
            // The report's metadata is read once here; later changes to FieldListMetadata do not
            // rebuild this list.
            IList<FieldListInfo> fieldListInformation = new TemplateParametersParserCreator()
                .CreateTemplateParametersParser()
                .GetFieldListInfos(devExpressReport.ReportType, devExpressReport.FieldListMetadata);

            _fieldListInformation = new ObservableCollection<FieldListInfo>(fieldListInformation);

            MetadataSelectionChange = new RelayCommand(OnMetadataSelectionChange);
        }

        public event MetadataSelectionChanged MetadataSelectionChangedEvent;


        #region Commands
        public ICommand MetadataSelectionChange { get;  }


        /// <summary>
        /// Called when [metadata selection change].
        /// </summary>
        /// <param name="metadata">The metadata.</param>
        private void OnMetadataSelectionChange(object metadata)
        {
            // The command parameter is ignored, and the whole selection is rebuilt from the
            // current collection on each call.
            IDictionary<string, string[]> newMetadata 
                   = new Dictionary<string, string[]>();

            foreach(var fieldListInfo in _fieldListInformation)
            {
                // Only sub-entries whose IsChecked is true are kept, so sub-fields A (checked) and
                // B (unchecked) yield ["A"].
                string[] testStringArray = fieldListInfo.SubFieldListInformation
                                .Where(x => x.IsChecked == true)
                                .Select(x => x.FieldName)
                                .ToArray();

                // Add throws if two top-level entries share a FieldName, and a parent with nothing
                // checked still gets an empty array.
                newMetadata.Add(fieldListInfo.FieldName, testStringArray);
            }

            // The new dictionary replaces the previous metadata instead of merging with it.
            _devExpressReport.FieldListMetadata 
                = newMetadata;

            // Trigger to the listener(View)
            this.MetadataSelectionChangedEvent?.Invoke();
        }
        #endregion
        /// <summary>
        ///     Gets or sets the field list information.
        /// </summary>
        /// <value>The field list information.</value>
        public ObservableCollection<FieldListInfo> FieldListInformation
        {
            get { return _fieldListInformation; }
            set
            {
                // The command reads whichever collection is assigned here, and the notification
                // lets bindings switch to it.
                _fieldListInformation = value;
                RaisePropertyChanged(nameof(FieldListInformation));
            }
        }

        public void Dispose()
        {
            // ---------------------------------
            // SET NULL TO THE MODELS OBJECTS
            // ---------------------------------
            _devExpressReport = null;
            // Clearing before releasing means views still bound to this collection see it emptied.
            _fieldListInformation?.Clear();
            _fieldListInformation = null;

            //-------------------------
            // CLOSE VIEW MODEL
            //-------------------------
            this.CloseViewModel(true);
        }
    }
}
