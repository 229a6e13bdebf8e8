/*
 * Base view model for a measurement's info panel. It owns the measurement detail shown, a notes
 * view model, edit, export and toolbar flags, and the email, edit, export and delete commands
 * whose can-execute checks read those flags. The parameterless constructor only resolves the
 * dialog and authentication services and builds the commands. The measurement constructor chains
 * to it, then loads the detail by id, copies the preview and capability flags and creates the
 * notes view model. Delete removes nothing itself; it raises OnDeleteMeasurements with the detail
 * id. Subclasses supply export and edit through virtual hooks.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Catel;
using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Helpers;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.Tools;
using GalaSoft.MvvmLight;
using ThermalImaging.Plugin.ViewModels;

namespace ZenmeRex.Desktop.ViewModels.MeasurementInfoViewModels.MeasurementInfoBaseViewModel
{
    public class MeasurementInfoControlBaseViewModel : ZenmeRexCatelViewModelBase
    {
        #region Members

        /// <summary>
        /// Set only by the measurement constructor; it is null when the parameterless constructor
        /// is used, as by the acoustic panel.
        /// </summary>
        protected readonly MeasurementViewModel _selectedMeasurement;
        protected readonly IUIVisualizerService _uiVisualizerService;
        private readonly IMeasurementService _measurementService;
        private readonly IApplicationAuthenticationProvider _authProvider;

        private bool _isNotesTabSelected = true;
        private readonly string _measurementGroupId;
        private readonly string _detailId;
        private readonly IToolManager _toolManager;

        private bool _canExport;
        private string _measurementHeading;
        protected IMeasurementDetail _previewMeasurementDetail;
        protected bool _photoNotesLoaded;
        private bool _canEdit;
        private NoteViewModel _notesViewModelInstance;
        private bool _isToolBarApplicable;
        #endregion Members

        /// <summary>
        /// Clears the preview detail and disposes the notes view model if one exists; subclasses
        /// call this after releasing their own children.
        /// </summary>
        protected virtual void Dispose()
        {
            _previewMeasurementDetail = null;

            NotesViewModelInstance?.Dispose();
            NotesViewModelInstance = null;
        }

        #region Constructors

        public MeasurementInfoControlBaseViewModel() : base(null)
        {
            _isToolBarApplicable = true;
            _uiVisualizerService = ServiceLocator.ResolveType<IUIVisualizerService>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();

            // Email can run only when a selected measurement allows it. It therefore stays
            // disabled for instances built with the parameterless constructor, which also leave
            // _measurementService unset.
            EmailMeasurement = new RelayCommand(
                param => OnEmailMeasurementExecute(),
                param => OnEmailMeasurementCanExecute());
            DeleteMeasurement = new RelayCommand(param => OnDeleteMeasurementExecute());

            EditMeasurement = new RelayCommand(param => OnEditMeasurementExecute(), param => CanEditMeasurementExecute());

            ExportOneMeasurements = new RelayCommand(param => OnExportOneMeasurements(), param => CanExportOneMeasurement());
        }

        public MeasurementInfoControlBaseViewModel(MeasurementViewModel measurementViewModel)
            : this()
        {
            _isToolBarApplicable = true;
            // Catel throws an ArgumentNullException for null here; by then the chained constructor
            // has already built the commands.
            Argument.IsNotNull(() => measurementViewModel);
            _selectedMeasurement = measurementViewModel;

            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _toolManager = ServiceLocator.ResolveType<IToolManager>();

            _detailId = measurementViewModel.MeasurementDetailId;
            _measurementGroupId = measurementViewModel.MeasurementGroupId;

            // Expects the service to find a detail for this id, since the next line writes the
            // preview onto it.
            _previewMeasurementDetail = _measurementService.GetMeasurementDetailById(_detailId);
            _previewMeasurementDetail.Preview = measurementViewModel.Preview;
            // The capability flags are copied once; later changes on the measurement view model
            // are not reflected until something sets them again.
            CanExport = measurementViewModel.CanExportMeasurement;
            CanEdit = measurementViewModel.CanEditMeasurement;

            NotesViewModelInstance = new NoteViewModel(measurementViewModel.MeasurementDetailId);
            NotesViewModelInstance.MeasurementCategory = measurementViewModel.MeasurementCategory;
        }
        #endregion Constructors

        #region Properties

        public ICommand EmailMeasurement { get; }
        public ICommand EditMeasurement { get; }
        public ICommand ExportOneMeasurements { get; }
        public ICommand DeleteMeasurement { get; }

        public event EventHandler<List<string>> OnDeleteMeasurements;

        public bool IsNotesTabSelected
        {
            get
            {
                return _isNotesTabSelected;
            }
            set
            {
                _isNotesTabSelected = value;
                RaisePropertyChanged(() => IsNotesTabSelected);
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// As an async void handler, exceptions raised after the await are not returned to the
        /// command caller. Builds one-element header and detail arrays for the email helper.
        /// </summary>
        public async void OnEmailMeasurementExecute()
        {
            IMeasurementHeader header = _measurementService.RetriveMeasurementHeaderByDetailId(_detailId);
            var measurementList = new[] { header };
            var detailList = new[] { _previewMeasurementDetail };
            var emailStatsViewHelper = new EmailViewModelHelper(measurementList, detailList);
            await emailStatsViewHelper.InvokeEmailStatsDialogAsync();
        }

        /// <summary>
        /// Reloads the detail only if Dispose or a subclass cleared it, then re-copies the selected
        /// measurement's preview, notifies Preview and reloads the notes by group. It needs a
        /// selected measurement, so it fits only the measurement constructor.
        /// </summary>
        protected virtual void RefreshMeasurementDetails()
        {
            if (_previewMeasurementDetail == null)
            {
                _previewMeasurementDetail = _measurementService.GetMeasurementDetailById(_detailId);
            }

            _previewMeasurementDetail.Preview = _selectedMeasurement.Preview;
            RaisePropertyChanged(() => Preview);

            NotesViewModelInstance.GetDisplayTextNotesByGroup();

            NotesViewModelInstance.MeasurementCategory = _selectedMeasurement.MeasurementCategory;
        }

        private bool CanEditMeasurementExecute()
        {
            return CanEdit;
        }

        private bool CanExportOneMeasurement()
        {
            return CanExport;
        }

        public void OnDeleteMeasurementExecute()
        {
            // Raises the event with a single-id list; with no subscriber, nothing happens.
            var detailIds = new List<string> { _previewMeasurementDetail.MeasDetailId };
            OnDeleteMeasurements?.Invoke(this, detailIds);
        }

        private bool OnEmailMeasurementCanExecute()
        {
            return _selectedMeasurement?.CanEmailMeasurement ?? false;
        }

        /// <summary>
        /// Empty hooks; the export and edit commands do nothing unless a subclass overrides them.
        /// </summary>
        public virtual void OnExportOneMeasurements() { }

        protected virtual void OnEditMeasurementExecute() { }

        public bool IsToolBarApplicable
        {
            get { return _isToolBarApplicable; }
            set
            {
                _isToolBarApplicable = value;
                RaisePropertyChanged(() => IsToolBarApplicable);
            }
        }

        public bool CanExport
        {
            get { return _canExport; }
            set
            {
                _canExport = value;
                RaisePropertyChanged(() => CanExport);
            }
        }

        public string MeasurementHeading
        {
            get
            {
                return _measurementHeading;
            }
            set
            {
                _measurementHeading = value;
                RaisePropertyChanged(() => MeasurementHeading);
            }
        }

        public virtual string OriginalName
        {
            get
            {
                return _previewMeasurementDetail.OriginalFileName;
            }
        }

        public virtual DateTime? CaptureDate
        {
            get
            {
                // ToLocalTime treats a stored value of unspecified kind as UTC before converting.
                return _previewMeasurementDetail.CaptureDate.ToLocalTime();
            }
        }

        public string CurrentUserName
        {
            get
            {
                // Read on every access from the authentication provider's current user.
                return _authProvider.CurrentUser.FullName;
            }
        }

        public NoteViewModel NotesViewModelInstance
        {
            get
            {
                return _notesViewModelInstance;
            }

            set
            {
                _notesViewModelInstance = value;
                RaisePropertyChanged(() => NotesViewModelInstance);
            }
        }

        public virtual void HandleClose()
        {
        }

        public virtual BitmapSource Preview
        {
            get
            {
                return _previewMeasurementDetail.Preview;
            }
        }

        public bool CanEdit
        {
            get
            {
                return _canEdit;
            }

            set
            {
                _canEdit = value;
                RaisePropertyChanged(() => CanEdit);
            }
        }

        public string ModelName
        {
            // Null when the panel has no selected measurement, which collapses
            // ModelNameVisibility.
            get { return _selectedMeasurement?.ModelName; }
        }

        public Visibility ModelNameVisibility
        {
            get
            {
                // Computed on each read and never raised as changed, so it follows ModelName only
                // when the binding re-reads it.
                if (string.IsNullOrEmpty(ModelName))
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }
        #endregion Methods
    }
}
