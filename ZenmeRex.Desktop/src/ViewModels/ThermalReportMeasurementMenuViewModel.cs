namespace ZenmeRex.Desktop.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Catel.Data;
    using ZenmeRex.ModelEntities;

    /// <summary>
    /// Defines the <see cref="ThermalReportMeasurementMenuViewModel" />
    /// </summary>
    public class ThermalReportMeasurementMenuViewModel : ThermalReportMenuViewModel
    {
        /// <summary>
        /// Defines the _isMeasurementExpanded
        /// </summary>
        private bool _isMeasurementExpanded = true;

        /// <summary>
        /// Defines the _collapseButtonVisibility
        /// </summary>
        private bool _collapseButtonVisibility = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ThermalReportMeasurementMenuViewModel"/> class.
        /// </summary>
        /// <param name="id">The id<see cref="string"/></param>
        /// <param name="title">The title<see cref="string"/></param>
        public ThermalReportMeasurementMenuViewModel(string id, string title)
            : base(id, title)
        {
            // CanExecute reads IsVisible, so the command can run only while the menu is visible.
            CollapseCommand = new RelayCommand(OnCollapseCommand, CanExecute);
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsMeasurementExpanded
        /// </summary>
        public bool IsMeasurementExpanded
        {
            get
            {
                return _isMeasurementExpanded;
            }

            set
            {
                _isMeasurementExpanded = value;
                // Bindings use the string name, so renaming the property also requires changing
                // this string.
                RaisePropertyChanged("IsMeasurementExpanded");
            }
        }

        /// <summary>
        /// Gets or sets the CollapseCommand
        /// </summary>
        public ICommand CollapseCommand { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether CollapseButtonVisibility
        /// </summary>
        public bool CollapseButtonVisibility
        {
            get
            {
                return _collapseButtonVisibility;
            }

            set
            {
                _collapseButtonVisibility = value;
                RaisePropertyChanged("CollapseButtonVisibility");
            }
        }

        /// <summary>
        /// Defines the CollapseSelected
        /// </summary>
        public event EventHandler CollapseSelected;

        /// <summary>
        /// The OnCollapseCommand
        /// </summary>
        /// <param name="data">The data<see cref="object"/></param>
        private void OnCollapseCommand(object data)
        {
            // Flips the expanded state, so each run toggles between expanded and collapsed.
            if (IsMeasurementExpanded)
            {
                IsMeasurementExpanded = false;
            }
            else
            {
                IsMeasurementExpanded = true;
            }

            // Raised after the state has flipped, so handlers see the new IsMeasurementExpanded
            // value. The command parameter is passed as the sender, and the event args are null.
            CollapseSelected?.Invoke(data, null);
        }

        /// <summary>
        /// The CanExecute
        /// </summary>
        /// <param name="b">The b<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool CanExecute(object b)
        {
            // The parameter is ignored; the answer depends only on IsVisible.
            return IsVisible;
        }

        /// <summary>
        /// The OnDispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected override void OnDispose(bool disposing)
        {
            // Drops the command before base disposal, so bindings no longer reach
            // OnCollapseCommand after disposal.
            CollapseCommand = null;
            base.OnDispose(disposing);
        }
    } //// End class
} //// End namespace
