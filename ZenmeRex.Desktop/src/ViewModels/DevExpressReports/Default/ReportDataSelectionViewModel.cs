/*
 * Combines three child view models for one report (field selection, measurement selection and band
 * reordering) and relays each child's change event as a single ReportDataSelectionChangedEvent.
 * The children come from a creator resolved through the service locator and all receive the same
 * report instance, so they edit shared report state. Subscriptions are made in the constructor and
 * removed in Dispose, which also disposes each child before closing this view model.
 */
namespace ZenmeRex.Desktop.ViewModels.DevExpressReports.Default
{
    using ZenmeRex.Base.Default;

    using ZenmeRex.Desktop.Services;
    using ZenmeRex.Desktop.Services.DevExpressReports.Interface;
    using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;

    using ZenmeRex.Services.DevExpressReports.Interface;
    using System;
    using Catel.IoC;

    public class ReportDataSelectionViewModel : ZenmeRexCatelViewModelBase, IReportDataSelectionViewModel, IDisposable
    {
        private IReportFieldsSelectionViewModel _reportFieldsSelectionViewModelInstance;

        private IReportMeasurementSelectionViewModel _reportMeasurementSelectionViewModelInstance;

        private IReportBandReorderViewModel _reportBandReorderViewModelInstance;

        /// <summary>
        /// Each of the three handlers below raises the same argument-less event, so a subscriber
        /// learns that something changed but not which child raised it.
        /// </summary>
        private void OnMeasurementsChanged()
        {
            ReportDataSelectionChangedEvent?.Invoke();
        }

        private void OnMetadataSelectionChanged()
        {
            ReportDataSelectionChangedEvent?.Invoke();
        }

        private void OnBandOrderChanged()
        {
            ReportDataSelectionChangedEvent?.Invoke();
        }

        public ReportDataSelectionViewModel(IDevExpressReport devExpressReport) : base(null)
        {
            // The creator is fetched by type from the factory and cast with "as"; if the factory
            // returns something else, the null-conditional calls below assign null to all three
            // fields.
            var devExpressReportsViewModelCreator = this.GetServiceLocator().ResolveType<IViewModelCreatorFactory>()
                .GetService(typeof(IDevExpressReportsViewModelCreator)) as IDevExpressReportsViewModelCreator;

            _reportFieldsSelectionViewModelInstance =
                devExpressReportsViewModelCreator?.CreateReportFieldsSelectionViewModel(devExpressReport);
            _reportMeasurementSelectionViewModelInstance =
                devExpressReportsViewModelCreator?.CreateReportMeasurementSelectionViewModel(devExpressReport);
            _reportBandReorderViewModelInstance =
                devExpressReportsViewModelCreator?.CreateBandReorderViewModel(devExpressReport);

            // From here on the children hold a reference back to this instance through these
            // handlers until Dispose unsubscribes them.
            _reportMeasurementSelectionViewModelInstance.MeasurementsChangedEvent += this.OnMeasurementsChanged;
            _reportFieldsSelectionViewModelInstance.MetadataSelectionChangedEvent += this.OnMetadataSelectionChanged;
            _reportBandReorderViewModelInstance.ReportBandsOrderChangedEvent += this.OnBandOrderChanged;
        }

        public event ReportDataSelectionChanged ReportDataSelectionChangedEvent;

        public IReportFieldsSelectionViewModel ReportFieldsSelectionViewModelInstance
        {
            get => _reportFieldsSelectionViewModelInstance;
            set
            {
                _reportFieldsSelectionViewModelInstance = value;
                // The string must match the property name exactly for bindings to pick up the
                // change.
                RaisePropertyChanged("ReportFieldsSelectionViewModelInstance");
            }
        }

        public IReportBandReorderViewModel ReportBandReorderViewModelInstance
        {
            get => _reportBandReorderViewModelInstance;
            set => this._reportBandReorderViewModelInstance = value;
        }

        public IReportMeasurementSelectionViewModel ReportMeasurementSelectionViewModelInstance
        {
            get => _reportMeasurementSelectionViewModelInstance;
            set
            {
                _reportMeasurementSelectionViewModelInstance = value;
                RaisePropertyChanged("ReportMeasurementSelectionViewModelInstance");
            }
        }

        /// <summary>
        /// Each child is unsubscribed before it is disposed, so any event a child raises while
        /// disposing is not forwarded. The null checks let Dispose run even after a setter has
        /// assigned null.
        /// </summary>
        public void Dispose()
        {
            if (_reportMeasurementSelectionViewModelInstance != null)
            {
                _reportMeasurementSelectionViewModelInstance.MeasurementsChangedEvent -= this.OnMeasurementsChanged;
                _reportMeasurementSelectionViewModelInstance.Dispose();
            }

            if (_reportFieldsSelectionViewModelInstance != null)
            {
                _reportFieldsSelectionViewModelInstance.MetadataSelectionChangedEvent -=
                    this.OnMetadataSelectionChanged;
                _reportFieldsSelectionViewModelInstance.Dispose();
            }

            if (_reportBandReorderViewModelInstance != null)
            {
                _reportBandReorderViewModelInstance.ReportBandsOrderChangedEvent -= this.OnBandOrderChanged;
                _reportBandReorderViewModelInstance.Dispose();
            }

            // Clearing the fields means a repeated Dispose call skips these two children in the
            // null checks above.
            _reportMeasurementSelectionViewModelInstance = null;
            _reportFieldsSelectionViewModelInstance = null;
            CloseViewModel(null);
        }
    }
}
