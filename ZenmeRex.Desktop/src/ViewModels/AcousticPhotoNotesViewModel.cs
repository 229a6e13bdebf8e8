/*
 * Manages the photo notes attached to one acoustic measurement detail: it lists them, adds new
 * ones from image files and deletes them. Note files are kept under the application data folder in
 * AcousticMeasurements\<detailId>, each saved as <GUID><original extension>. Each note is also
 * recorded through the acoustic measurement service, along with its measurement group. Adding
 * copies and renames the file, saves a Pending record and puts a preview at the top of PhotoNotes.
 * Deleting removes the preview and the file, then marks the stored record as Deleted. The add
 * command is disabled once MAX_ALLOWED_PHOTO_NOTES previews are shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Factory.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using ObjectStatus = ZenmeRex.ModelEntities.ObjectStatus;

namespace ZenmeRex.Desktop.ViewModels
{
    public class AcousticPhotoNotesViewModel : ZenmeRexViewModelBase
    {
        private readonly IAcousticMeasurementService _acousticMeasurementService;

        private readonly string _measurementDetailId;

        private readonly string _measurementGroupId;

        private readonly IApplicationMessageService _appMsgService;

        private readonly IUIVisualizerService _uiVisualizerService;

        /// <summary>
        /// Placeholder in the localized delete prompt that is replaced with the note's display
        /// name.
        /// </summary>
        private const string PERCENT_ONE = "%1";

        private ObservableCollection<IAcousticPhotoNoteData> _photoNotes;

        private string _initialDirectory;

        private string _photoNoteTitle;

        private string _acousticMeasurementParsePath;

        /// <summary>
        /// Builds the storage folder paths and deletes note files. The static FileUtils helpers
        /// copy, rename and name the files.
        /// </summary>
        private FileUtilInstance _fileUtilsInstance;
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Upper limit on notes shown. It is checked by the add command's can-execute and again
        /// inside the add loop.
        /// </summary>
        private int MAX_ALLOWED_PHOTO_NOTES = 4;

        #region Constructors

        public AcousticPhotoNotesViewModel(string detailId, BitmapSource preview, string fileName, string groupId)
        {
            _acousticMeasurementService = ServiceLocator.Default.ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            _appMsgService = Catel.IoC.ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _uiVisualizerService = ServiceLocator.Default.ResolveType<IUIVisualizerService>();
            _enumMappingService = ServiceLocator.Default.ResolveType<IEnumMappingService>();

            // CanExecute returns false at the limit, so bound buttons are disabled while four
            // notes are listed.
            AddPhotoNoteCommand = new RelayCommand(
                param => { this.AddPhotoNotesMethod(); },
                param => this.CanExecuteAddPhotoNotesMethod());

            // The command parameter is expected to be the note's PhotoNoteId string.
            DeletePhotoNoteCommand = new RelayCommand(
                param =>
                {
                    this.DeletePhotoNotesMethod(param);
                });

            // The parameter is expected to be a BitmapSource. Anything else reaches the reference
            // view as a null list entry.
            ShowReferenceImage = new RelayCommand(this.ShowReferenceImageMethod);

            _measurementDetailId = detailId;
            _measurementGroupId = groupId;
            Preview = preview;
            ImageName = fileName;
            _initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            _photoNoteTitle = LanguageLookup.GetString("PHOTO_NOTES");

            _fileUtilsInstance = FileUtilInstance.Instance;
            // Two Combine calls give <app data>\AcousticMeasurements\<detailId>, the folder for
            // this detail's note files.
            _acousticMeasurementParsePath = _fileUtilsInstance.Combine(@_fileUtilsInstance.GetApplicationDataPath(), "AcousticMeasurements");
            _acousticMeasurementParsePath = _fileUtilsInstance.Combine(@_acousticMeasurementParsePath, detailId);
            // Runs last because it reads _measurementDetailId, which is set above.
            GetPhotoNotes();
        }

        #endregion

        #region Properties

        public string ImageName { get; }

        public ICommand ShowReferenceImage { get; }

        public ICommand AddPhotoNoteCommand { get; }

        public ICommand DeletePhotoNoteCommand { get; }

        public BitmapSource Preview { get; set; }

        public ObservableCollection<IAcousticPhotoNoteData> PhotoNotes
        {
            get => this._photoNotes;
            set
            {
                this._photoNotes = value;
                this.RaisePropertyChanged(nameof(this.PhotoNotes));
            }
        }

        #endregion
        protected override void OnDispose(bool disposing)
        {
            foreach (var photoNote in PhotoNotes)
            {
                //To ensure we won't hold other resources due to a locked image
                photoNote.PhotoNoteImage = null;
            }
            this.PhotoNotes = null;
            base.OnDispose(disposing);
        }

        #region Methods

        /// <summary>
        /// Wraps the single image in a list, because ReferenceViewModel takes a list of images, and
        /// shows it as a modal dialog.
        /// </summary>
        private void ShowReferenceImageMethod(Object image)
        {
            var vm = new ReferenceViewModel(new System.Collections.Generic.List<BitmapSource> { image as BitmapSource });
            _uiVisualizerService.ShowDialog(vm, null);
        }

        private bool CanExecuteAddPhotoNotesMethod()
        {
            // Uses equality, not greater-or-equal. The add loop also stops at the limit, so the
            // count does not rise above it through this view model.
            if (this.PhotoNotes != null && this.PhotoNotes.Count == MAX_ALLOWED_PHOTO_NOTES)
                return false;

            return true;
        }

        private void AddPhotoNotesMethod()
        {
            // Offers JPEG and PNG files. Each returned path is handled in turn.
            var fileNames = _appMsgService.ShowFileDialog(_initialDirectory, "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png", _photoNoteTitle);
            foreach (var fileNamePath in fileNames)
            {
                // Checked for each file, so only enough files to reach the limit are added.
                // Example: with 3 notes listed and 3 files picked, only the first file is added
                // and the loop stops.
                if (this.PhotoNotes.Count == MAX_ALLOWED_PHOTO_NOTES)
                    break;

                var filename = FileUtils.GetFileName(fileNamePath);
                var pathName = _fileUtilsInstance.Combine(_acousticMeasurementParsePath, filename);

                // The file is first copied into the measurement folder under its original name,
                // then renamed to a GUID-based name, so notes that share a file name get separate
                // stored files.
                FileUtils.CopyAndOverwrite(fileNamePath, pathName, true);

                var id = Guid.NewGuid().ToString();
                // The extension comes from the original file, giving for example <guid>.png.
                // DeletePhotoNotesMethod builds the same name again from the id and the extension
                // of PhotoNoteName.
                var photoNoteName = id + Path.GetExtension(fileNamePath);

                var photoNotePath = _fileUtilsInstance.Combine(_acousticMeasurementParsePath, photoNoteName);

                //Rename the file
                FileUtils.RenameFile(pathName, photoNotePath);

                //Call the service to save the photo notes
                IPhotoNote photoNote = new PhotoNote();
                var updatedDate = System.DateTime.UtcNow;
                photoNote.PhotoNoteId = id;
                photoNote.MeasurementDetailId = this._measurementDetailId;
                photoNote.PhotoNotePath = photoNotePath;
                photoNote.CreatedDate = updatedDate;
                photoNote.ModifiedDate = updatedDate;
                // The original file name is kept for display, while PhotoNotePath holds the
                // GUID-based stored path.
                photoNote.PhotoNoteName = filename;
                photoNote.MeasurementGroupId = this._measurementGroupId;
                // A new note is saved as Pending and marked Modified in local data. The numeric
                // status id is looked up from the same enum value so both fields agree.
                photoNote.ObjectStatus = ObjectStatus.Pending;
                photoNote.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Pending);
                photoNote.DataStatus = LocalDataStatus.Modified;
                this._acousticMeasurementService.CreatePhotoNoteAndUpdateMeasurementGroup(photoNote);

                //Create BitmapSource object of the image selected, pass it to PhotoNotes for UI to show it
                IAcousticPhotoNoteData acousticPhotoNote = new AcousticPhotoNoteData();
                acousticPhotoNote.PhotoNoteId = photoNote.PhotoNoteId;
                acousticPhotoNote.PhotoNoteName = filename;

                // The preview is read from the file the user picked, not from the stored copy. The
                // Bitmap is disposed as soon as it has been converted.
                using (var bmp = new Bitmap(fileNamePath))
                {
                    var bitmapSource = Is2Utils.ConvertIsiImageToBitmapImage(bmp);
                    acousticPhotoNote.PhotoNoteImage = bitmapSource;
                }
                // Inserted at index 0, so the newest note is shown first. Notes loaded in
                // GetPhotoNotes keep the service's order.
                this.PhotoNotes.Insert(0, acousticPhotoNote);
            }
        }

        private void DeletePhotoNotesMethod(object param)
        {
            var photoNoteId = param as string;
            // Finds the listed note whose id matches the command parameter.
            var photoNote = this.PhotoNotes.Where(x => x.PhotoNoteId == photoNoteId).FirstOrDefault();

            var result = this._appMsgService.Show(LanguageLookup.GetString("DELETE_CONFIRMATION"),
                LanguageLookup.GetString("DELETE_PERCENT_1").Replace(PERCENT_ONE, photoNote.PhotoNoteName),
                MessageButton.YesNo, MessageImage.None);

            // Any answer other than Yes leaves the list, the file and the stored record unchanged.
            if (result.Result != MessageResult.Yes)
                return;

            //Delete the photo note from the collection
            this.PhotoNotes.Remove(photoNote);

            //Delete the photo note file
            var photoNoteName = photoNote.PhotoNoteId + Path.GetExtension(photoNote.PhotoNoteName);

            var photoNotePath = _fileUtilsInstance.Combine(_acousticMeasurementParsePath, photoNoteName);
            _fileUtilsInstance.DeleteFile(photoNotePath);

            //Call the service to delete the photo note
            IPhotoNote dBPhotoNote = GetPhotoNoteById(photoNoteId);
            dBPhotoNote.MeasurementGroupId = this._measurementGroupId;
            dBPhotoNote.ModifiedDate = System.DateTime.Now.ToUniversalTime();
            dBPhotoNote.ObjectStatus = ObjectStatus.Deleted;
            dBPhotoNote.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Deleted);
            dBPhotoNote.DataStatus = LocalDataStatus.Modified;

            this._acousticMeasurementService.UpdatePhotoNoteAndUpdateMeasurementGroup(dBPhotoNote);
        }

        private void GetPhotoNotes()
        {
            // Starts with an empty collection and raises a change notification before the notes
            // are loaded.
            this.PhotoNotes = new ObservableCollection<IAcousticPhotoNoteData>();
            var photoNotes = this._acousticMeasurementService.GetAcousticPhotoNotes(this._measurementDetailId);
            foreach (var photoNote in photoNotes)
            {
                // Skips records whose file is no longer on disk and records already marked
                // Deleted, so neither gets a preview.
                if (!File.Exists(photoNote.PhotoNotePath) || photoNote.ObjectStatus == ObjectStatus.Deleted)
                {
                    continue;
                }

                var acousticPhotoNote = new AcousticPhotoNoteData();
                acousticPhotoNote.PhotoNoteId = photoNote.PhotoNoteId;

                // Loads the image from the stored path. The Bitmap is disposed as soon as it has
                // been converted to a BitmapSource.
                using (var bmp = new Bitmap(photoNote.PhotoNotePath))
                {
                    var bitmapSource = Is2Utils.ConvertIsiImageToBitmapImage(bmp);
                    acousticPhotoNote.PhotoNoteImage = bitmapSource;
                }
                acousticPhotoNote.PhotoNoteName = photoNote.PhotoNoteName;
                this.PhotoNotes.Add(acousticPhotoNote);
            }
        }

        private IPhotoNote GetPhotoNoteById(string photoNoteId)
        {
            return _acousticMeasurementService.GetAcousticPhotoNoteById(photoNoteId);
        }

        #endregion
    }
}
