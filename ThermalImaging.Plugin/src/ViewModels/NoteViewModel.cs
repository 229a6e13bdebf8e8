using Catel.Collections;
using Catel.IoC;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.Logger;
using ZenmeRex.Services.Analytics;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Services.MixPanelAnalytics;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MeasurementCategory = ZenmeRex.ModelEntities.MeasurementCategory;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Utils.Interface;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// Notes view model extension.
    /// </summary>
    public class NoteViewModel : ZenmeRexCatelViewModelBase, Interface.IPendingChanges
    {
        #region Private Members
        /// <summary>
        ///     The measurement service
        /// </summary>
        private readonly IMeasurementService _measurementService;

        /// <summary>
        ///     The authentication provider
        /// </summary>
        private readonly IApplicationAuthenticationProvider _authProvider;

        /// <summary>
        ///     The enumeration mapping service
        /// </summary>
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// The analytics service
        /// </summary>
        private readonly IMixPanelAnalytics _analyticsService;

        /// <summary>
        /// The mixpanel analytics service
        /// </summary>
        private readonly IMixPanelAnalyticsService _mixPanelService;

        /// <summary>
        /// The FC services factory
        /// </summary>
        private readonly IFcServicesFactory _fcServicesFactory;

        /// <summary>
        /// The acoustic measurement service
        /// </summary>
        private readonly IAcousticMeasurementService _acousticMeasurementService;

        /// <summary>
        ///     The measurement group identifier
        /// </summary>
        private string _measurementGroupId;

        /// <summary>
        /// The measurement detail ID
        /// </summary>
        private string _measurementDetailId;

        /// <summary>
        ///     The notes list
        /// </summary>
        private ObservableCollection<ITextNoteData> _notesList;

        /// <summary>
        /// The selected text note
        /// </summary>
        private ITextNote _selectedTextNote;

        /// <summary>
        ///     The is action button enable
        /// </summary>
        private bool _isActionButtonEnable;

        /// <summary>
        /// The has pending changes
        /// </summary>
        private bool _hasPendingChanges;

        /// <summary>
        ///     Stores the new note object that is further passed at time of persistence.
        /// </summary>
        private List<ITextNote> _notesListToSave;

        /// <summary>
        ///     The new note comments
        /// </summary>
        private string _newNoteComments = string.Empty;

        /// <summary>
        /// The is edit enabled
        /// </summary>
        private bool _isEditEnabled = true;

        /// <summary>
        /// Variant of measurement type
        /// </summary>
        private MeasurementTypeVariants _measurementType;
        #endregion

        #region  Events 
        /// <summary>
        /// On window open event.
        /// </summary>
        public event EventHandler RaiseOpenEditWindow;
        #endregion

        #region Constructor
        /// <summary>
        /// Base constructor of note view model.
        /// </summary>
        public NoteViewModel() : base(null)
        {
            _measurementService = ServiceLocator.ResolveType<IMeasurementService>();
            _authProvider = ServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = ServiceLocator.ResolveType<IEnumMappingService>();
            _fcServicesFactory = ServiceLocator.ResolveType<IFcServicesFactory>();
            _mixPanelService = _fcServicesFactory.GetFcService<IMixPanelAnalyticsService>();
            _analyticsService = ServiceLocator.ResolveType<IMixPanelAnalytics>();

            // Assigning through the property runs the setter, which sets IsActionButtonEnable to
            // false and raises change notification.
            NewNoteComments = null;
            // TextNoteData.OnTextNoteChanged is a static event, so every live NoteViewModel
            // receives selection changes from every note, not just its own. The handler therefore
            // checks NotesList for null before using it.
            TextNoteData.OnTextNoteChanged += TextNoteData_OnTextNoteChanged;

            EditNoteCommand = new RelayCommand(EditCommandMethod);
            AddNoteCommentsCommand = new Command(AddNoteCommentsMethod);
            CancelNoteCommentsCommand = new Command(CancelNoteCommentsMethod);
            DeleteNoteCommand = new RelayCommand(DeleteNoteCommandMethod);
            UpdateNoteCommand = new RelayCommand(UpdateNoteCommandMethod, CanExecuteSaveNote);
            CancelNoteEditCommand = new RelayCommand(CancelNoteEditCommandMethod, CanExecuteCancelNote);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="NoteViewModel" /> class.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        public NoteViewModel(string measurementDetailId) : this()
        {
            _measurementDetailId = measurementDetailId;
            // This constructor does not set MeasurementCategory, so the category-based branches
            // see its default value.
            _measurementGroupId = _measurementService.RetriveMeasurementGroupIdByDetailId(measurementDetailId);
            OpenEditWindowCommand = new RelayCommand(param => OpenEditWindowCommandMethod());
            GetDisplayTextNotesByGroup();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoteViewModel" /> class.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="measurementGroupId">The measurement group identifier.</param>
        /// <param name="measurementCategory">The measurement type.</param>
        public NoteViewModel(string measurementDetailId, string measurementGroupId,
            MeasurementCategory measurementCategory) : this()
        {
            // The acoustic service is resolved for every category. Acoustic notes are loaded
            // through it, and those of any other category by the measurement group.
            _acousticMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            _measurementDetailId = measurementDetailId;
            _measurementGroupId = measurementGroupId;
            MeasurementCategory = measurementCategory;
            if (measurementCategory == MeasurementCategory.AcousticMeasurement)
            {
                GetDisplayAcousticTextNotes(measurementDetailId);
            }
            else
            {
                GetDisplayTextNotesByGroup();
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="NoteViewModel" /> class.
        /// </summary>
        /// <param name="measurementGroupId">The measurement group identifier.</param>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="measurementType">The measurement type.</param>
        public NoteViewModel(string measurementGroupId, string measurementDetailId,
            MeasurementTypeVariants measurementType = MeasurementTypeVariants.Thermal) : this()
        {
            _measurementGroupId = measurementGroupId;
            _measurementType = measurementType;
            _measurementDetailId = measurementDetailId;
            // ThermalImaging makes create, update and lookup go through the measurement service
            // with _measurementType.
            MeasurementCategory = MeasurementCategory.ThermalImage;

            GetDisplayTextNotesByGroup();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NoteViewModel"/> class.
        /// </summary>
        /// <param name="measurementDetailId">The measurement detail identifier.</param>
        /// <param name="measurementService">The measurement service.</param>
        /// <param name="enumMappingService">The enumeration mapping service.</param>
        /// <param name="authenticationProvider">The authentication provider.</param>
        internal NoteViewModel(string measurementDetailId, IMeasurementService measurementService,
            IEnumMappingService enumMappingService, IApplicationAuthenticationProvider authenticationProvider)
            : base(null)
        {
            _enumMappingService = enumMappingService;
            _measurementService = measurementService;
            _authProvider = authenticationProvider;

            NewNoteComments = null;
            AddNoteCommentsCommand = new Command(AddNoteCommentsMethod);
            CancelNoteCommentsCommand = new Command(CancelNoteCommentsMethod);
            DeleteNoteCommand = new RelayCommand(DeleteNoteCommandMethod);
            UpdateNoteCommand = new RelayCommand(UpdateNoteCommandMethod, CanExecuteSaveNote);
            EditNoteCommand = new RelayCommand(EditCommandMethod);
            CancelNoteEditCommand = new RelayCommand(CancelNoteEditCommandMethod, CanExecuteCancelNote);

            // This constructor takes its services as arguments. It resolves no analytics or
            // acoustic service, does not subscribe to the static note event, and leaves
            // OpenEditWindowCommand null.
            _measurementGroupId = _measurementService.RetriveMeasurementGroupIdByDetailId(measurementDetailId);
            GetDisplayTextNotesByGroup();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether action button enable.
        /// </summary>
        public bool IsActionButtonEnable
        {
            get => _isActionButtonEnable;
            set
            {
                _isActionButtonEnable = value;
                RaisePropertyChanged(nameof(IsActionButtonEnable));
            }
        }

        /// <summary>
        /// Gets or sets Notes List to Display.
        /// </summary>
        public ObservableCollection<ITextNoteData> NotesList
        {
            get => _notesList;
            set
            {
                _notesList = value;
                RaisePropertyChanged(nameof(NotesList));
            }
        }

        /// <summary>
        ///     Gets or sets the notes that are passed at time of persistence.
        /// </summary>
        public List<ITextNote> NotesListToSave
        {
            get => _notesListToSave;
            set
            {
                _notesListToSave = value;
                RaisePropertyChanged(nameof(NotesListToSave));
            }
        }

        /// <summary>
        ///     Gets or sets the new note comments.
        /// </summary>
        /// <value>
        ///     The new note comments.
        /// </value>
        public string NewNoteComments
        {
            get => _newNoteComments;
            set
            {
                _newNoteComments = value;
                // The add button is enabled only while the new note text is non-empty.
                IsActionButtonEnable = string.IsNullOrEmpty(_newNoteComments) ? false : true;
                RaisePropertyChanged(nameof(NewNoteComments));
            }
        }

        /// <summary>
        /// Gets or sets old note.
        /// </summary>
        public string OldNote { get; set; }

        /// <summary>
        /// Gets or sets old note modified date.
        /// </summary>
        /// <value>
        /// The old note modified date.
        /// </value>
        public DateTime OldNoteModifiedDate { get; set; }

        /// <summary>
        /// Gets the current user name.
        /// </summary>
        public string CurrentUserName => _authProvider.CurrentUser.FullName;

        /// <summary>
        /// Gets or sets a value indicating whether edit is enabled or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if edit is enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsEditEnabled
        {
            get => _isEditEnabled;
            set
            {
                _isEditEnabled = value;
                RaisePropertyChanged(nameof(IsEditEnabled));
            }
        }

        /// <summary>
        /// Gets or sets measurement category type.
        /// </summary>
        /// <value>
        /// The measurement category.
        /// </value>
        public MeasurementCategory MeasurementCategory { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has pending changes.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has pending changes; otherwise, <c>false</c>.
        /// </value>
        public bool HasPendingChanges
        {
            get => _hasPendingChanges;
            // No change notification is raised; the flag is read through IPendingChanges.
            set => _hasPendingChanges = value;
        }
        #endregion

        #region Commands properties

        /// <summary>
        ///     Gets the update note command.
        /// </summary>
        public ICommand UpdateNoteCommand { get; }

        /// <summary>
        ///     Gets the delete note command.
        /// </summary>
        public ICommand DeleteNoteCommand { get; }

        /// <summary>
        ///     Gets or sets the add note comments command.
        /// </summary>
        public ICommand AddNoteCommentsCommand { get; set; }

        /// <summary>
        ///     Gets the cancel note comments command.
        /// </summary>
        public ICommand CancelNoteCommentsCommand { get; }

        /// <summary>
        /// Gets the cancel note edit command.
        /// </summary>
        /// <value>
        /// The cancel note edit command.
        /// </value>
        public ICommand CancelNoteEditCommand { get; }

        /// <summary>
        /// Gets note edit command.
        /// </summary>
        /// <value>
        /// The note edit command.
        /// </value>
        public ICommand EditNoteCommand { get; }

        /// <summary>
        /// Gets the open edit window command.
        /// </summary>
        /// <value>
        /// The open edit window command.
        /// </value>
        public ICommand OpenEditWindowCommand { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves the pending text note changes.
        /// </summary>
        public void SavePendingChangesForTextNotes()
        {

            if (NotesListToSave.Any())
            {
                // A note that was added and then deleted before saving exists only locally, so it
                // is dropped instead of being sent to the store as a deletion.
                NotesListToSave.RemoveAll(x => x.DataStatus == LocalDataStatus.New && x.ObjectStatus == ObjectStatus.Deleted);
                _measurementService.AddOrUpdateTextNotesForMeasurementGroup(NotesListToSave, _measurementDetailId,
                    _measurementGroupId, MeasurementTypeVariants.Thermal);
            }
        }

        /// <summary>
        ///     Free resources used.
        /// </summary>
        public void Dispose()
        {
            // Only references are cleared; the static event subscription made in the constructor
            // stays in place.
            AddNoteCommentsCommand = null;
            NotesList = null;
            NotesListToSave = null;
        }
        #endregion

        #region Private Methods
        /// <summary>
        ///     Adds the note comments method.
        /// </summary>
        private void AddNoteCommentsMethod()
        {
            // Empty input does nothing, so no blank note is ever created.
            if (!string.IsNullOrEmpty(NewNoteComments))
            {
                var dateTimeNow = DateTime.Now;
                var uniqueTextNoteId = Guid.NewGuid().ToString();
                HasPendingChanges = true;
             
                // The stored note carries UTC times and is marked New so that save logic can tell
                // it apart from notes loaded from storage.
                ITextNote textNote = new TextNote
                {
                    TextNoteId = uniqueTextNoteId,
                    Note = NewNoteComments,
                    MeasurementGroupId = _measurementGroupId,
                    CreatedBy = _authProvider.CurrentUser.UserId,
                    CreatedDate = dateTimeNow.ToUniversalTime(),
                    ModifiedDate = dateTimeNow.ToUniversalTime(),
                    ObjectStatus = ObjectStatus.Active,
                    ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active),
                    ObjectId = _measurementGroupId,
                    DataStatus = LocalDataStatus.New,
                    MeasurementDetailId = _measurementDetailId
                };

                // Thermography and MobileDevice notes are only queued here; they reach the store
                // when SavePendingChangesForTextNotes runs. Every other category is persisted
                // immediately.
                if (MeasurementCategory == MeasurementCategory.Thermography || MeasurementCategory == MeasurementCategory.MobileDevice)
                    NotesListToSave.Add(textNote);
                else
                    CreateTextNoteAndUpdateMeasurementGroup(textNote);

                // This display item shares its TextNoteId with the stored note, which later
                // lookups by id depend on.
                TextNoteData textNoteData = new TextNoteData
                {
                    TextNoteId = uniqueTextNoteId,
                    Note = NewNoteComments,
                    ModifiedDate = dateTimeNow,
                    CreatedByName = _authProvider.CurrentUser.FullName,
                    DataStatus = LocalDataStatus.New,
                    CreatedDate = dateTimeNow.ToUniversalTime()
                };

                // New notes go to the top of the list.
                NotesList.Insert(0, textNoteData);

                // Clearing the text also disables the add button through the setter.
                NewNoteComments = null;
            }
        }

        /// <summary>
        /// Creates text note and update measurement group.
        /// </summary>
        /// <param name="textNote">The text note.</param>
        private void CreateTextNoteAndUpdateMeasurementGroup(ITextNote textNote)
        {
            if (MeasurementCategory == MeasurementCategory.AllPurposeMeter ||
                MeasurementCategory == MeasurementCategory.VibrationMeter)
            {
                _measurementService.CreateTextNoteAndUpdateMeasurementGroup(textNote, _measurementDetailId,
                    MeasurementTypeVariants.Thermal);
                var filePath =
                    _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(_measurementDetailId);
                IFileUtilInstance fileUtilInstance = FileUtilInstance.Instance;
                // The measurement file's last write time is set to the note's modified time, which
                // is UTC here, so the file reflects the note change.
                fileUtilInstance.SetLastWriteTime(filePath, textNote.ModifiedDate);
            }
            else if (MeasurementCategory == MeasurementCategory.ThermalImage)
                _measurementService.CreateTextNoteAndUpdateMeasurementGroup(textNote, _measurementDetailId,
                    _measurementType);
            else if (MeasurementCategory == MeasurementCategory.AcousticMeasurement)
            {
                _acousticMeasurementService.CreateTextNoteAndUpdateMeasurementGroup(textNote);
            }
            // Creating a note is reported to analytics as an added note.
            LogEditMeasurements(true);
        }

        /// <summary>
        ///     Cancels the note comments method.
        /// </summary>
        private void CancelNoteCommentsMethod()
        {
            NewNoteComments = string.Empty;
        }

        private void GetDisplayAcousticTextNotes(string detailId)
        {
            var textNoteDatas = _acousticMeasurementService.GetTextNotesByMeasurementId(detailId);
            NotesList = new ObservableCollection<ITextNoteData>(textNoteDatas);
            // The save list starts as a copy of the loaded notes, keyed by TextNoteId. CreatedBy
            // receives the display name, not a user id.
            NotesListToSave = new List<ITextNote>();
            foreach (var textNoteData in NotesList)
            {
                var textNote = new TextNote
                {
                    TextNoteId = textNoteData.TextNoteId,
                    Note = textNoteData.Note,
                    CreatedBy = textNoteData.CreatedByName,
                    ModifiedDate = textNoteData.ModifiedDate
                };
                NotesListToSave.Add(textNote);
            }
        }

        /// <summary>
        /// Gets the display text notes by group.
        /// </summary>
        public void GetDisplayTextNotesByGroup()
        {
            var textNoteDatas = _measurementService.GetDisplayTextNotesByGroup(_measurementGroupId);
            NotesList = new ObservableCollection<ITextNoteData>(textNoteDatas);
            // Same rebuild as for acoustic notes. Calling this again replaces both lists and
            // discards any queued changes.
            NotesListToSave = new List<ITextNote>();
            foreach (var textNoteData in NotesList)
            {
                var textNote = new TextNote
                {
                    TextNoteId = textNoteData.TextNoteId,
                    Note = textNoteData.Note,
                    CreatedBy = textNoteData.CreatedByName,
                    ModifiedDate = textNoteData.ModifiedDate
                };
                NotesListToSave.Add(textNote);
            }
        }

        /// <summary>
        ///     Updates the note command method.
        /// </summary>
        /// <param name="note">The note.</param>
        private void UpdateNoteCommandMethod(object note)
        {
            if (note != null)
            {
                var textNoteData = note as TextNoteData;
                if (!string.IsNullOrEmpty(textNoteData.Note))
                {
                    HasPendingChanges = true;
                    ITextNote textNote;
                    // Acoustic updates build a fresh note object holding only the id; the acoustic
                    // branch of the update fills in the group and detail ids.
                    if (MeasurementCategory != MeasurementCategory.AcousticMeasurement)
                        textNote = GetTextNoteById(textNoteData.TextNoteId);
                    else
                    {
                        textNote = new TextNote { TextNoteId = textNoteData.TextNoteId };
                    }
                    textNote.Note = textNoteData.Note;
                    textNote.DataStatus = LocalDataStatus.Modified;
                    textNote.ModifiedDate = DateTime.UtcNow;
                    textNote.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);

                    UpdateTextNoteAndUpdateMeasurementGroup(textNote, true);

                    // The display copy keeps local time while the stored note holds UTC, matching
                    // how new notes are shown.
                    textNoteData.ModifiedDate = DateTime.Now;
                    textNoteData.DataStatus = LocalDataStatus.Modified;
                    // Removing the item and inserting it again at the same index makes the
                    // ObservableCollection raise change notifications, so the bound list redraws
                    // the edited note in place.
                    var oldTextNoteData = NotesList.Where(x => x.TextNoteId == textNoteData.TextNoteId).FirstOrDefault();
                    var index = NotesList.IndexOf(oldTextNoteData);

                    NotesList.Remove(oldTextNoteData);
                    NotesList.Insert(index, textNoteData);
                    textNoteData.IsSelected = false;
                    IsEditEnabled = true;
                }
            }
        }

        /// <summary>
        /// Updates text note and update MeasurementGroup.
        /// </summary>
        /// <param name="textNote">The text note.</param>
        /// <param name="noteAddedEventStatus">if set to <c>true</c> [note added].</param>
        private void UpdateTextNoteAndUpdateMeasurementGroup(ITextNote textNote, bool noteAddedEventStatus)
        {
            if (MeasurementCategory == MeasurementCategory.AllPurposeMeter ||
                MeasurementCategory == MeasurementCategory.VibrationMeter)
            {
                _measurementService.UpdateTextNoteAndUpdateMeasurementGroup(textNote, _measurementDetailId,
                    MeasurementTypeVariants.Thermal);
                var filePath = _measurementService.RetriveMeasurementFilePathByMeasurementDetailId(_measurementDetailId);
                IFileUtilInstance fileUtilInstance = FileUtilInstance.Instance;
                fileUtilInstance.SetLastWriteTime(filePath, textNote.ModifiedDate);
            }
            else if (MeasurementCategory == MeasurementCategory.ThermalImage)
                _measurementService.UpdateTextNoteAndUpdateMeasurementGroup(textNote, _measurementDetailId,
                    _measurementType);
            else if (MeasurementCategory == MeasurementCategory.AcousticMeasurement)
            {
                // The acoustic service receives only the note, so the group and detail ids must be
                // set on it here.
                textNote.MeasurementGroupId = _measurementGroupId;
                textNote.MeasurementDetailId = _measurementDetailId;
                _acousticMeasurementService.UpdateTextNoteAndUpdateMeasurementGroup(textNote);
            }
            // Updates report true and deletes report false, which selects the event properties in
            // GetLogTrack.
            LogEditMeasurements(noteAddedEventStatus);
        }

        private ITextNote GetTextNoteById(string textNoteId)
        {
            if (MeasurementCategory == MeasurementCategory.AllPurposeMeter ||
                MeasurementCategory == MeasurementCategory.VibrationMeter ||
                MeasurementCategory == MeasurementCategory.ThermalImage)
                return _measurementService.GetTextNoteById(textNoteId);

            // For queued categories the note is looked up in NotesListToSave, so edits and deletes
            // change the same object that will later be saved.
            if (MeasurementCategory == MeasurementCategory.Thermography || MeasurementCategory == MeasurementCategory.MobileDevice)
                return NotesListToSave.FirstOrDefault(x => x.TextNoteId.Equals(textNoteId));

            // Any category not matched above returns null.
            return MeasurementCategory == MeasurementCategory.AcousticMeasurement ? _acousticMeasurementService.GetAcousticTextNoteById(textNoteId) : null;
        }

        /// <summary>
        /// Determines whether this instance [can execute save note] the specified note.
        /// </summary>
        /// <param name="note">The note.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute save note] the specified note; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteSaveNote(object note)
        {
            var textNote = note as TextNoteData;
            // Saving is allowed only when the edited text is non-empty, matching the check inside
            // UpdateNoteCommandMethod.
            return string.IsNullOrEmpty(textNote?.Note) ? false : true;
        }

        /// <summary>
        /// Determines whether this instance [can execute cancel note] the specified note.
        /// </summary>
        /// <param name="note">The note.</param>
        /// <returns>
        ///   <c>true</c> if this instance [can execute cancel note] the specified note; otherwise, <c>false</c>.
        /// </returns>
        private bool CanExecuteCancelNote(object note)
        {
            var textNote = note as TextNoteData;
            return !string.IsNullOrEmpty(textNote?.Note);
        }

        /// <summary>
        ///     Deletes the note command method.
        /// </summary>
        /// <param name="noteId">The note identifier.</param>
        private void DeleteNoteCommandMethod(object noteId)
        {
            // Convert.ToString accepts any object and returns its string form as the id.
            var textNoteId = Convert.ToString(noteId);
            if (textNoteId != null)
            {
                HasPendingChanges = true;
                var deleteNote = NotesList.FirstOrDefault(x => x.TextNoteId == textNoteId);
                // The note leaves the display before it is persisted, so the list updates even for
                // queued categories.
                NotesList.Remove(deleteNote);
                var textNote = GetTextNoteById(textNoteId);
                textNote.ModifiedDate = DateTime.Now.ToUniversalTime();
                // The note is marked DELETED rather than removed, so the store receives the
                // deletion as a status change.
                textNote.ObjectStatus = ObjectStatus.Deleted;
                textNote.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
                textNote.DataStatus = LocalDataStatus.Modified;
                // Passing false reports the deletion to analytics as not an added note.
                UpdateTextNoteAndUpdateMeasurementGroup(textNote, false);
                IsEditEnabled = true;
            }
        }

        /// <summary>
        /// Handles the OnTextNoteChanged event of the TextNoteData control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void TextNoteData_OnTextNoteChanged(object sender, EventArgs e)
        {
            var selectedNote = sender as TextNoteData;
            if (NotesList != null)
            {
                // While any note is selected for editing, editing other notes is disabled.
                var selectedNotesCount = NotesList.Where(x => x.IsSelected).Count();
                if (selectedNotesCount > 0)
                    IsEditEnabled = false;
                else
                    IsEditEnabled = true;
                // Clearing every other note's selection keeps at most one note in edit mode.
                foreach (var noteData in NotesList)
                {
                    if (noteData.TextNoteId != selectedNote.TextNoteId)
                        noteData.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Cancels the note edit command method.
        /// </summary>
        /// <param name="note">The note.</param>
        private void CancelNoteEditCommandMethod(object note)
        {
            if (note != null)
            {
                var textNoteData = note as TextNoteData;
                if (!string.IsNullOrEmpty(textNoteData.Note))
                {
                    HasPendingChanges = true;
                    // This restores the snapshot that EditCommandMethod took. It is only correct
                    // for the note whose Edit command ran last.
                    textNoteData.ModifiedDate = OldNoteModifiedDate;
                    textNoteData.Note = OldNote;
                    var oldTextNoteData = NotesList.Where(x => x.TextNoteId == textNoteData.TextNoteId).FirstOrDefault();
                    var index = NotesList.IndexOf(oldTextNoteData);
                    NotesList.Remove(oldTextNoteData);
                    NotesList.Insert(index, textNoteData);
                    textNoteData.IsSelected = false;
                    IsEditEnabled = true;
                }
            }
        }

        /// <summary>
        /// Measurement group edit click command.
        /// </summary>
        /// <param name="note">The note.</param>
        private void EditCommandMethod(object note)
        {
            var selectedNote = note as TextNoteData;
            if (selectedNote != null)
            {
                // Snapshot used by CancelNoteEditCommandMethod to roll back the text and date.
                OldNote = selectedNote.Note;
                OldNoteModifiedDate = selectedNote.ModifiedDate;
            }
        }

        /// <summary>
        /// Logs the edit measurements.
        /// </summary>
        private void LogEditMeasurements(bool isNoteAdded)
        {
            // An analytics failure is logged and swallowed, so a note change that is already
            // persisted is never reported back as failed.
            try
            {
                LogTrack logTrack = GetLogTrack(isNoteAdded);
                _analyticsService.LogAsync(LogTypes.EDIT_MEASUREMENTS, logTrack);
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("LogEditMeasurements", ex);
            }
        }

        /// <summary>
        /// Gets the logtrack.
        /// </summary>
        /// <param name="isNoteAdded">if set to <c>true</c> [is note added].</param>
        /// <returns>Logtrack.</returns>
        private LogTrack GetLogTrack(bool isNoteAdded)
        {
            // All three property sets go into one dictionary. The true flag is passed to Catel's
            // AddRange for keys that appear in more than one set.
            var logTrack = new LogTrack { Event = "Modify Measurement" };
            var properties = new Dictionary<string, object>();
            properties.AddRange(_mixPanelService.GetSuperSetInformation(false), true);
            properties.AddRange(_mixPanelService.GetProductInformation(), true);
            properties.AddRange(_mixPanelService.GetMeasurementInformation(isNoteAdded, false), true);
            logTrack.Properties = properties;
            return logTrack;
        }

        /// <summary>
        /// Opens the edit window command method.
        /// </summary>
        private void OpenEditWindowCommandMethod()
        {
            // Listeners receive a null sender and null event arguments.
            RaiseOpenEditWindow?.Invoke(null, null);
        }
        #endregion
    }
}
