/*
 * Shows and edits the text notes of one measurement group. The group's notes are loaded from
 * IMeasurementService into NotesList on construction. Commands then add a note from
 * NewNoteComments, save an edited note in place, or mark a note inactive; each change goes through
 * the service with the detail id and measurement type. Note selection is coordinated through the
 * static TextNoteData.OnTextNoteChanged event, which the public constructor subscribes to and
 * OnDispose unsubscribes from.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Membership;
using Catel.MVVM;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using Catel.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using ZenmeRex.Services.Measurements;
using ZenmeRex.Utils;
using DevExpress.Xpf.Core;
using ZenmeRex.Services.Messages;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;

namespace ZenmeRex.Desktop.ViewModels
{
    public class NotesViewModel : ZenmeRexViewModelBase
    {

        #region Properties
        #region private properties
        //can't use injection for view model, so I create the services using the catelServiceLocator
        private readonly IMeasurementService _measurementService;
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IEnumMappingService _enumMappingService;
        private IApplicationMessageService _messageService;
        private string _newNoteComments = string.Empty;
        private string _measurementGroupId;
        private string _measurementDetailId;
        private ObservableCollection<ITextNoteData> _notesList;
        private bool _isActionButtonEnable = false;
        /// <summary>
        /// Cleared while any note in the list is selected, and set again after a save or delete.
        /// </summary>
        private bool _isEditEnabled = true;
        /// <summary>
        /// Passed to every create and update call; it stays None when the internal constructor is
        /// used.
        /// </summary>
        private MeasurementTypeVariants _measurementType;
        #endregion

        #region public propeties


        public bool IsActionButtonEnable
        {
            get { return _isActionButtonEnable; }
            set
            {
                _isActionButtonEnable = value;
                RaisePropertyChanged("IsActionButtonEnable");
            }
        }
        public bool IsEditEnabled
        {
            get { return _isEditEnabled; }
            set
            {
                _isEditEnabled = value;
                RaisePropertyChanged("IsEditEnabled");
            }
        }

        public ObservableCollection<ITextNoteData> NotesList
        {
            get
            {                
                return _notesList;
            }
            set
            {
                _notesList = value;
                RaisePropertyChanged("NotesList");
            }
        }

        public string NewNoteComments
        {
            get { return _newNoteComments; }
            set
            {
                _newNoteComments = value;
                if (string.IsNullOrEmpty(_newNoteComments))
                {
                    IsActionButtonEnable = false;
                }
                else
                {
                    IsActionButtonEnable = true;
                }
                RaisePropertyChanged("NewNoteComments");
            }
        }
        /// <summary>
        /// Read from the current user on each access; no change notification is raised for it.
        /// </summary>
        public string CurrentUserName
        {
            get
            {
                return _authProvider.CurrentUser.FullName;
            }
        }
        #endregion
        #endregion

        #region Commands
        public ICommand SaveNoteCommand { get; }
        public ICommand DeleteNoteCommand { get; }
        public ICommand SaveNoteCommentsCommand { get; set; }
        public ICommand CancelNoteCommentsCommand { get; }
        #endregion

        #region
        public NotesViewModel(string measurementGroupId, string measurementDetailId, MeasurementTypeVariants measurementType = MeasurementTypeVariants.None)
        {
            _measurementGroupId = measurementGroupId;
            _measurementType = measurementType;
            // The services are resolved before NewNoteComments is set and before the notes are
            // loaded, because GetDisplayTextNotesByGroup calls the measurement service.
            _measurementService = base.CatelServiceLocator.ResolveType<IMeasurementService>();
            _messageService = base.CatelServiceLocator.ResolveType<IApplicationMessageService>();
            _authProvider = base.CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            _enumMappingService = base.CatelServiceLocator.ResolveType<IEnumMappingService>();
            // Going through the setter disables the action button and raises the change
            // notification.
            NewNoteComments = null;
            _measurementDetailId = measurementDetailId;
            // The event is static, so the handler keeps this instance reachable until OnDispose
            // removes it.
            TextNoteData.OnTextNoteChanged += TextNoteData_OnTextNoteChanged;
            // The command parameter is ignored; the text comes from NewNoteComments.
            SaveNoteCommentsCommand = new RelayCommand((param) => SaveNoteCommentsMethod());
            CancelNoteCommentsCommand = new Command(CancelNoteCommentsMethod);
            DeleteNoteCommand = new RelayCommand(DeleteNoteCommandMethod);
            SaveNoteCommand = new RelayCommand(SaveNoteCommandMethod, CanExecuteSaveNote);

            GetDisplayTextNotesByGroup();
        }

        /// <summary>
        /// Takes its services as arguments instead of resolving them; only the message service,
        /// which a failed save shows its error through, is resolved here.
        /// </summary>
        internal NotesViewModel(string measurementDetailId, IMeasurementService measurementService, IEnumMappingService enumMappingService, IApplicationAuthenticationProvider authenticationProvider) : base(null)
        {
            this._enumMappingService = enumMappingService;
            this._measurementService = measurementService;
            this._authProvider = authenticationProvider;
            this._measurementDetailId = measurementDetailId;
            this._messageService = base.CatelServiceLocator.ResolveType<IApplicationMessageService>();
            NewNoteComments = null;
            SaveNoteCommentsCommand = new Command(SaveNoteCommentsMethod);
            CancelNoteCommentsCommand = new Command(CancelNoteCommentsMethod);
            DeleteNoteCommand = new RelayCommand(DeleteNoteCommandMethod);
            SaveNoteCommand = new RelayCommand(SaveNoteCommandMethod, CanExecuteSaveNote);

            // The group id is looked up from the detail id here. The public constructor receives
            // it instead. This constructor attaches no handler to TextNoteData.OnTextNoteChanged.
            this._measurementGroupId = this._measurementService.RetriveMeasurementGroupIdByDetailId(measurementDetailId);
            GetDisplayTextNotesByGroup();
        }


        /// <summary>
        /// Handles a note's selection change. Editing is disabled while any note in the list is
        /// selected, then every note with a different id from the sender is deselected. Example:
        /// with A selected, B raising the event leaves A cleared and only B can remain selected.
        /// </summary>
        private void TextNoteData_OnTextNoteChanged(object sender, EventArgs e)
        {
            var _selectedTextNote = sender as TextNoteData;
            if (this.NotesList != null)
            {
                if (this.NotesList.Where(x => x.IsSelected).Count() > 0)
                {
                    IsEditEnabled = false;
                }
                else
                {
                    IsEditEnabled = true;
                }
                foreach (var note in NotesList)
                {
                    if (note.TextNoteId != _selectedTextNote.TextNoteId)
                    {
                        note.IsSelected = false;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the stored TextNote with UTC dates, Active status and DataStatus New, and
        /// persists it through the service. It then inserts a display TextNoteData at index 0, so
        /// the newest note shows first.
        /// </summary>
        private void SaveNoteCommentsMethod()
        {
            try
            {
                if (!string.IsNullOrEmpty(NewNoteComments))
                {
                    // One timestamp feeds the created date, the modified date and the display
                    // copy; only the display copy keeps it in local time.
                    DateTime timeStamp = DateTime.Now;
                    string textNoteId = Guid.NewGuid().ToString();

                    var newTextNote = new TextNote();
                    newTextNote.TextNoteId = textNoteId;
                    newTextNote.Note = NewNoteComments;
                    newTextNote.MeasurementGroupId = _measurementGroupId;
                    newTextNote.CreatedBy = _authProvider.CurrentUser.UserId;
                    newTextNote.CreatedDate = timeStamp.ToUniversalTime();
                    newTextNote.ModifiedDate = timeStamp.ToUniversalTime();
                    newTextNote.ObjectStatus = ObjectStatus.Active;
                    newTextNote.ObjectStatusId = this._enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Active);
                    newTextNote.ObjectId = _measurementGroupId;
                    newTextNote.DataStatus = LocalDataStatus.New;

                    this._measurementService.CreateTextNoteAndUpdateMeasurementGroup(newTextNote, _measurementDetailId, _measurementType);

                    var notenote = new TextNoteData();
                    notenote.TextNoteId = textNoteId;
                    notenote.Note = NewNoteComments;
                    notenote.ModifiedDate = timeStamp;
                    notenote.CreatedByName = _authProvider.CurrentUser.FullName;
                    NotesList.Insert(0, notenote);
                    // Reached only on success, so a failed save leaves the typed text in place.
                    NewNoteComments = null;
                }
            }
            catch (Exception ex)
            {
                // A failure while building, storing or inserting the note is logged and shown as a
                // localized message; nothing is rethrown.
                ZenmeRexLogger.Logger.LogException("SaveNoteCommentsMethod", ex);
                _messageService.Show(LanguageLookup.GetString("SAVE_FAILED"), LanguageLookup.GetString("STR_ERROR"), MessageButton.OKCancel);
            }
        }

        /// <summary>
        /// Clears the draft, which also disables the action button through the setter.
        /// </summary>
        private void CancelNoteCommentsMethod()
        {
            NewNoteComments = string.Empty;
        }

        protected override void OnDispose(bool disposing)
        {
            SaveNoteCommentsCommand = null;
            NotesList = null;
            TextNoteData.OnTextNoteChanged -= TextNoteData_OnTextNoteChanged;
            base.OnDispose(disposing);
        }

        /// <summary>
        /// Replaces NotesList with a new collection built from the service's display notes for the
        /// current group, so bindings see one NotesList change.
        /// </summary>
        private void GetDisplayTextNotesByGroup()
        {
            var notesList = _measurementService.GetDisplayTextNotesByGroup(_measurementGroupId);
            NotesList = new ObservableCollection<ITextNoteData>(notesList);
        }

        /// <summary>
        /// Copies the edited text onto the stored note fetched by id, stamps it with UTC time and
        /// DataStatus Clean, and persists it. The display item is then swapped at its original
        /// position, so the collection raises remove and add notifications for it, and editing is
        /// re-enabled.
        /// </summary>
        private void SaveNoteCommandMethod(object note)
        {
            if (note != null)
            {
                var noteData = note as TextNoteData;
                if (!string.IsNullOrEmpty(noteData.Note))
                {
                    var ITextnote = _measurementService.GetTextNoteById(noteData.TextNoteId);
                    ITextnote.Note = noteData.Note;
                    ITextnote.DataStatus = LocalDataStatus.Clean;
                    ITextnote.ModifiedDate = DateTime.UtcNow;
                    _measurementService.UpdateTextNoteAndUpdateMeasurementGroup(ITextnote, _measurementDetailId, _measurementType);
                    // The display date is local time, while the stored one is UTC.
                    noteData.ModifiedDate = DateTime.Now;
                    var compareNotes = NotesList.Where(x => x.TextNoteId == noteData.TextNoteId).FirstOrDefault();
                    // Example: an edited third note gives index 2, so the refreshed item returns
                    // to position 2.
                    int index = NotesList.IndexOf(compareNotes);
                    NotesList.Remove(compareNotes);
                    NotesList.Insert(index, noteData);
                    noteData.IsSelected = false;
                    IsEditEnabled = true;
                }
            }
        }

        /// <summary>
        /// Returns false for null, for a parameter that is not a TextNoteData, and for an empty
        /// note.
        /// </summary>
        private bool CanExecuteSaveNote(object note)
        {
            if (string.IsNullOrEmpty((note as TextNoteData)?.Note))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Removes the note from the list and marks it deleted. The stored note is kept but set to
        /// Inactive with a UTC modified date, then saved through the service.
        /// </summary>
        private void DeleteNoteCommandMethod(object noteId)
        {
            string adjustedNoteId = Convert.ToString(noteId);
            if (adjustedNoteId != null)
            {
                var selectedNote = NotesList.Where(x => x.TextNoteId == adjustedNoteId).FirstOrDefault();
                NotesList.Remove(selectedNote);
                var textNote = _measurementService.GetTextNoteById(adjustedNoteId);
                textNote.ModifiedDate = DateTime.Now.ToUniversalTime();
                textNote.ObjectStatus = ObjectStatus.Inactive;
                textNote.ObjectStatusId = this._enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Inactive);
                textNote.DataStatus = LocalDataStatus.Clean;
                _measurementService.UpdateTextNoteAndUpdateMeasurementGroup(textNote, _measurementDetailId, _measurementType);
                IsEditEnabled = true;
            }
        }
    }
}
