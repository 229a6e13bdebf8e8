/*
 * Shows and edits the infrared and visible reference images attached to one thermal image, as 140
 * by 120 thumbnails in two bindable lists. The constructor reads the image's existing references
 * into those lists. The add commands then open a file dialog and filter the chosen paths, and a
 * background task turns each kept file into a reference in the container and a thumbnail. The
 * delete commands match the selected thumbnail to a reference by its label and remove it from the
 * container, the list and the image. The irType and vlType flags are set by each add command
 * before any file is read, and the dialog and the background task both branch on them.
 */
using Catel;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using Selmetra.Thermography.SmartView.OpenAccessPlugIn;
using ZenmeRex.Base.Default;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using ThermalImaging.Plugin.Model;
namespace ZenmeRex.Desktop.ViewModels
{
    public class PhotoNotesViewModel : ZenmeRexViewModelBase
    {
        #region Constants
        /// <summary>
        /// Serves both as the count threshold and as the "equal" result that string.Compare returns
        /// when file names are compared.
        /// </summary>
        private const int ZERO = 0;
        /// <summary>
        /// Width and height in pixels of every thumbnail, stored once in _size.
        /// </summary>
        private const int ONE_FOURTY = 140;
        private const int ONE_TWENTY = 120;
        /// <summary>
        /// Placeholder inside localized message text; it is replaced by the file path or the
        /// reference label before the message is shown.
        /// </summary>
        private const string PERCENT_ONE = "%1";
        /// <summary>
        /// Selected files with these extensions are dropped without a message; the comparison
        /// ignores case, so ".is3" is dropped as well.
        /// </summary>
        private const string IS3_EXTENTION = ".IS3";
        private const string AVI_EXTENTION = ".AVI";
        #endregion
        #region Fields

        /// <summary>
        /// The image whose references are edited; its reference lists are only read and updated
        /// when it is an OANemesisImage.
        /// </summary>
        private readonly IsiImage _isiImage;
        private readonly System.Drawing.Size _size;
        private readonly IApplicationMessageService _messageService;
        /// <summary>
        /// The same object as _isiImage seen through the container interface; it is null when the
        /// image does not implement that interface.
        /// </summary>
        private IReferenceImagesContainer referenceImagesContainer;
        /// <summary>
        /// Visible thumbnails; each entry's ImageName is the reference label, which deletion later
        /// uses to find the reference again.
        /// </summary>
        private ObservableCollection<BitmapImageProcess> _photoNotesImages = new ObservableCollection<BitmapImageProcess>();
        /// <summary>
        /// Infrared thumbnails, matched to their references by label in the same way.
        /// </summary>
        private ObservableCollection<BitmapImageProcess> _iRFusionImages = new ObservableCollection<BitmapImageProcess>();
        private BitmapImageProcess _selectedVLItem;
        private BitmapImageProcess _selectedIRItem;

        /// <summary>
        /// 清單的內容是否為空值
        /// </summary>
        private bool _isPhotoNotesImagesNonEmpty;
        /// <summary>
        /// Set to true whenever a display or add leaves the list non-empty, and back to false only
        /// by a delete that empties it.
        /// </summary>
        private bool _isIRFuionImagesNonEmpty;

        /// <summary>
        /// If true: IR是被選取的參考影像類別
        /// </summary>
        private bool irType;
        /// <summary>
        /// If true: VL是被選取的參考影像類別
        /// </summary>
        private bool vlType;
        #endregion
        #region Properties

        /// <summary>
        /// Both add commands wrap async methods: the file dialog runs first, and the thumbnails are
        /// then built on a thread-pool thread.
        /// </summary>
        public AsyncRelayCommand AddIRImage { get; set; }

        public AsyncRelayCommand AddVLImage { get; set; }

        public Command DeleteIRImage { get; set; }

        public Command DeleteVLImage { get; set; }

        /// <summary>
        /// Takes the clicked thumbnail's bitmap as its command parameter.
        /// </summary>
        public System.Windows.Input.ICommand ShowReferenceImage { get; set; }

        public Command SavePhotoNotes { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Expects an image whose existing references should be listed; construction fills both
        /// thumbnail lists before any command exists.
        /// </summary>
        public PhotoNotesViewModel(IsiImage isiImage)
        {
            // Resolved from Catel's default service locator, so the message service must be
            // registered before this view model is created.
            _messageService = ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _isiImage = isiImage;
            _size = new System.Drawing.Size(ONE_FOURTY, ONE_TWENTY);
            // Both display calls read _isiImage directly, so they do not depend on
            // ReferenceImagesContainer, which is assigned only after them.
            DisplayIRReferenceImage();
            DisplayVisibleReferenceImages();
            ReferenceImagesContainer = isiImage as IReferenceImagesContainer;
            #region Relay Commands

            // The lambda ignores the command parameter; each add method picks its own image type
            // and start folder.
            AddIRImage = new AsyncRelayCommand((x) => AddIRImageMethod());

            AddVLImage = new AsyncRelayCommand((x) => AddVLImageMethod());

            DeleteIRImage = new Command(DeleteIRImageMethod);

            DeleteVLImage = new Command(DeleteVLImageMethod);

            ShowReferenceImage = new RelayCommand(ShowReferenceImageMethod);

            SavePhotoNotes = new Command(SavePhotoNotesMethod);
            #endregion

        }


        /// <summary>
        /// Raises the change under a literal name, so renaming the property also needs this string
        /// changed.
        /// </summary>
        public bool IsIRFuionImagesNonEmpty
        {
            get
            {
                return _isIRFuionImagesNonEmpty;
            }
            set
            {
                _isIRFuionImagesNonEmpty = value;
                RaisePropertyChanged("IsIRFuionImagesNonEmpty");
            }

        }

        public bool IsPhotoNotesImagesNonEmpty
        {
            get
            {
                return _isPhotoNotesImagesNonEmpty;
            }
            set
            {
                _isPhotoNotesImagesNonEmpty = value;
                RaisePropertyChanged("IsPhotoNotesImagesNonEmpty");
            }
        }

        /// <summary>
        /// No change notification here: the view writes the selection and the delete method reads
        /// it when the command runs.
        /// </summary>
        public BitmapImageProcess SelectedVLItem
        {
            get
            {
                return _selectedVLItem;
            }
            set
            {
                _selectedVLItem = value;
            }
        }

        public BitmapImageProcess SelectedIRItem
        {
            get
            {
                return _selectedIRItem;
            }
            set
            {
                _selectedIRItem = value;
            }
        }

        /// <summary>
        /// Add and delete both go through this container, so they need _isiImage to implement
        /// IReferenceImagesContainer.
        /// </summary>
        public IReferenceImagesContainer ReferenceImagesContainer
        {
            get
            {
                return referenceImagesContainer;
            }
            set
            {
                referenceImagesContainer = value;
            }

        }

        /// <summary>
        /// Setting a new collection notifies the view; adding or removing items relies on
        /// ObservableCollection's own notifications.
        /// </summary>
        public ObservableCollection<BitmapImageProcess> PhotoNotesImages
        {
            get
            {
                return _photoNotesImages;
            }
            set
            {
                _photoNotesImages = value;
                RaisePropertyChanged("PhotoNotesImages");
            }
        }

        public ObservableCollection<BitmapImageProcess> IRFusionImages
        {
            get
            {
                return _iRFusionImages;
            }
            set
            {
                _iRFusionImages = value;
                RaisePropertyChanged("IRFusionImages");
            }
        }



        /// <summary>
        /// Appends the visible thumbnails of the image to PhotoNotesImages; entries already in the
        /// list stay.
        /// </summary>
        private void DisplayVisibleReferenceImages()
        {
            IList<BitmapImageProcess> values = VLImageConversionMethod();

            foreach (var value in values)
            {
                PhotoNotesImages.Add(value);
            }

            // Only ever sets the flag to true; an empty result leaves it as it was.
            if (PhotoNotesImages?.Count() > 0)
            {
                IsPhotoNotesImagesNonEmpty = true;
            }
        }

        /// <summary>
        /// Does the same as the visible version, for the infrared references into IRFusionImages.
        /// </summary>
        private void DisplayIRReferenceImage()
        {
            IList<BitmapImageProcess> values = IRImageConversionMethod();

            foreach (var value in values)
            {
                IRFusionImages.Add(value);
            }

            if (IRFusionImages?.Count() > 0)
            {
                IsIRFuionImagesNonEmpty = true;
            }
        }

        /// <summary>
        /// Images that fail to convert come back as null and are skipped, so the list holds no
        /// null entries. Any exception ends the loop and keeps the entries converted so far.
        /// </summary>
        private IList<BitmapImageProcess> IRImageConversionMethod()
        {
            IList<BitmapImageProcess> list = new List<BitmapImageProcess>();

            try
            {
                // Any other image type gives a null list here, and the method returns an empty
                // list.
                OANemesisImage oaNemesisImage = _isiImage as OANemesisImage;
                List<IReferenceImage> irReferenceImgs = oaNemesisImage?.InfraredReferenceImages;
                if (irReferenceImgs != null)
                {
                    if (irReferenceImgs.Count > ZERO)
                    {
                        foreach (IReferenceImage referenceImage in irReferenceImgs)
                        {
                            BitmapImageProcess bitmap = ConvertIReferenceImageToBitImageProcess(referenceImage);
                            if (bitmap != null)
                            {
                                list.Add(bitmap);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("IRImageConversionMethod", ex);
            }

            return list;
        }

        /// <summary>
        /// Builds a thumbnail for each visible reference whose main image is a Bitmap; any
        /// exception ends the loop and keeps what was converted so far.
        /// </summary>
        private IList<BitmapImageProcess> VLImageConversionMethod()
        {
            IList<BitmapImageProcess> listVL = new List<BitmapImageProcess>();

            try
            {
                OANemesisImage oaNemesisImage = _isiImage as OANemesisImage;
                List<IReferenceImage> visibleReferenceImgs = oaNemesisImage?.VisibleReferenceImages;
                if (visibleReferenceImgs != null)
                {
                    if (visibleReferenceImgs.Count > 0)
                    {
                        foreach (IReferenceImage referenceImage in visibleReferenceImgs)
                        {
                            // Null-conditional access turns a missing reference or missing image
                            // into null, which goes to the warning branch below.
                            System.Drawing.Bitmap mainImage = referenceImage?.IsiImage?.MainImage as System.Drawing.Bitmap;
                            if (mainImage != null)
                            {
                                // The image is scaled to 140 by 120 here and scaled again to the
                                // same size inside the conversion call, so the second pass copies
                                // pixels one to one.
                                System.Drawing.Bitmap drawBitmap = DrawImageIntoBitmap(mainImage, _size);
                                BitmapImageProcess listOfVLImage = ConvertVLReferenceImageToBitImageProcess(drawBitmap, referenceImage);
                                listVL.Add(listOfVLImage);
                            }
                            else
                            {
                                // Non-bitmap main images are logged and left out of the list.
                                ZenmeRexLogger.Logger.LogWarning("DisplayVisibleReferenceImages Main Image Not Bitmap");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("VLImageConversionMethod", ex);
            }

            return listVL;
        }

        /// <summary>
        /// Returns null when the reference is null, its main image is not a Bitmap, or the bitmap
        /// cannot be turned into a BitmapSource; callers skip null results.
        /// </summary>
        private BitmapImageProcess ConvertIReferenceImageToBitImageProcess(IReferenceImage refImage)
        {
            if (refImage != null)
            {
                System.Drawing.Bitmap bitmap = refImage?.IsiImage?.MainImage as System.Drawing.Bitmap;
                if (bitmap != null)
                {
                    System.Drawing.Bitmap drawBitmap = DrawImageIntoBitmap(bitmap, _size);

                    if (drawBitmap != null)
                    {
                        System.Windows.Media.Imaging.BitmapSource isiImage = ConvertIsiImageToBitMapImage(drawBitmap);

                        if (isiImage != null)
                        {
                            // The label becomes ImageName, which RemoveSelectedReferenceImage
                            // compares with reference labels to find what to delete.
                            return new BitmapImageProcess(refImage)

                            {
                                ImageBitMap = isiImage,
                                ImageName = refImage.Label,
                                Description = refImage.Description
                            };
                        }

                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Used both for existing references and for new files, where the raw main image is passed
        /// in; the reference supplies the label and description.
        /// </summary>
        private BitmapImageProcess ConvertVLReferenceImageToBitImageProcess(System.Drawing.Image fusionImage, IReferenceImage vlRefImage)
        {
            IReferenceImage refImage = vlRefImage;
            System.Drawing.Size size = _size;
            if (fusionImage != null)
            {
                // An image that is not a Bitmap gives null here, and DrawImageIntoBitmap then
                // returns a blank transparent bitmap, so the thumbnail is empty and not null.
                System.Drawing.Bitmap fusionImageBitmap = fusionImage as System.Drawing.Bitmap;

                System.Drawing.Bitmap drawBitmap = DrawImageIntoBitmap(fusionImageBitmap, size);

                if (drawBitmap != null)
                {
                    System.Windows.Media.Imaging.BitmapSource isiImage = ConvertIsiImageToBitMapImage(drawBitmap);
                    if (isiImage != null)
                    {
                        return new BitmapImageProcess(refImage)
                        {
                            ImageBitMap = isiImage,
                            ImageName = refImage.Label,
                            Description = refImage.Description
                        };
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Stretches the whole source into a new 32-bit ARGB bitmap of the given size without
        /// keeping the aspect ratio. For example, a 640 by 480 source drawn into 140 by 120 is
        /// scaled by 140/640 = 0.21875 across and 120/480 = 0.25 down. A null source gives a fully
        /// transparent bitmap.
        /// </summary>
        private System.Drawing.Bitmap DrawImageIntoBitmap(System.Drawing.Bitmap sourceImage, System.Drawing.Size destSize)
        {
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(destSize.Width, destSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            if (sourceImage == null)
            {
                return bitmap;
            }

            System.Drawing.Rectangle rectSource = new System.Drawing.Rectangle(0, 0, sourceImage.Width, sourceImage.Height);
            System.Drawing.Rectangle rectDestination = new System.Drawing.Rectangle(0, 0, destSize.Width, destSize.Height);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(sourceImage, rectDestination, rectSource, System.Drawing.GraphicsUnit.Pixel);
            }
            return bitmap;
        }

        /// <summary>
        /// Hands the conversion to the shared helper; both thumbnail paths check its result for
        /// null.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource ConvertIsiImageToBitMapImage(System.Drawing.Bitmap imageValue)
        {
            return Utils.Is2Utils.ConvertIsiImageToBitmapImage(imageValue);
        }

        /// <summary>
        /// Asks for the files on the calling thread, then creates the references and thumbnails in
        /// a background task. The type and flag arguments only shape the dialog filter; which
        /// container list receives a file is decided by irType.
        /// </summary>
        private Task<IList<BitmapImageProcess>> AddReferenceImage(ImageTypes type, string initialDirectory, bool addingIRReferenceImages)
        {
            //獲取檔案
            IList<string> files = ListOfReferenceImagesToAdd(type, initialDirectory, addingIRReferenceImages);

            // The file list is already fixed here, so the dialog never runs on the thread pool.
            return Task.Run<IList<BitmapImageProcess>>(() =>
            {
                IList<BitmapImageProcess> listOfImage = new List<BitmapImageProcess>();
                try
                {
                    //Add images to the reference image container (infrared and visible).
                    foreach (string fileName in files)
                    {
                        // Read inside the task, so it holds the value set by the add method that
                        // started this call.
                        if (irType == true)
                        {
                            IReferenceImage refImage = new ReferenceImageFromFile(fileName);

                            // The reference is added to the container before its thumbnail is
                            // built, so a file whose thumbnail fails stays in the container
                            // without a list entry.
                            referenceImagesContainer.AddIR(refImage);

                            BitmapImageProcess bitmap = ConvertIReferenceImageToBitImageProcess(refImage);
                            if (null != bitmap)
                            {
                                listOfImage.Add(bitmap);
                            }
                        }
                        else
                        {
                            IReferenceImage refImage = new ReferenceImageFromFile(fileName);

                            referenceImagesContainer.AddVisible(refImage);

                            // The raw main image is passed, so a main image that is not a Bitmap
                            // still gets a blank thumbnail instead of being skipped.
                            BitmapImageProcess bitmap = ConvertVLReferenceImageToBitImageProcess(refImage.IsiImage.MainImage, refImage);


                            if (null != bitmap)
                            {
                                listOfImage.Add(bitmap);
                            }
                        }

                    }
                    // Both flags are cleared only when every file was handled without an
                    // exception.
                    irType = false;
                    vlType = false;
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("ConversionMethod", ex);
                }
                return listOfImage;
            });
        }

        /// <summary>
        /// Returns the upper-cased paths the user picked, minus IS3 and AVI files, the image's own
        /// file and files already used as references of the same kind. An empty dialog result gives
        /// an empty list.
        /// </summary>
        private IList<string> ListOfReferenceImagesToAdd(ImageTypes type, string initialDirectory, bool addingIRReferenceImages)
        {
            IList<string> list = new List<string>();

            var captionTakenFromLanguage = string.Empty;
            // The caption depends on the flags, so it is empty when neither flag is set.
            if (irType)
            {
                captionTakenFromLanguage = Language.LanguageLookup.GetString("SELECT_AN_INFRARED_IMAGE");
            }
            else if (vlType)
            {
                captionTakenFromLanguage = Language.LanguageLookup.GetString("SELECT_AN_IR_PHOTONOTE_IMAGE");
            }
            //Ask the user to select one or more reference image files
            string[] array = _messageService.ShowFileDialog(initialDirectory, ImageLoaderEx.GetFileFilters(type, addingIRReferenceImages), captionTakenFromLanguage);

            //Add images to the reference image container (infrared and visible).
            if (array.Count() > ZERO)
            {
                string loadedFile = string.Empty;

                // The loaded file name is upper-cased once so it can be compared with each
                // upper-cased selection.
                IIsiImageFile ci = ReferenceImagesContainer as IIsiImageFile;
                if (ci != null)
                {
                    loadedFile = ci.FileName;
                    if (!string.IsNullOrEmpty(loadedFile))
                    {
                        loadedFile = loadedFile.ToUpperInvariant();
                    }
                }

                foreach (string currentFile in array)
                {
                    string file = string.Empty;

                    // Null or empty selections are kept as they are, and their extension check
                    // falls through to the duplicate checks.
                    if (!string.IsNullOrEmpty(currentFile))
                    {
                        file = currentFile.ToUpperInvariant();
                    }
                    else
                    {
                        file = currentFile;
                    }

                    if (string.Equals(Path.GetExtension(file), IS3_EXTENTION, StringComparison.CurrentCultureIgnoreCase) ||
                        string.Equals(Path.GetExtension(file), AVI_EXTENTION, StringComparison.CurrentCultureIgnoreCase))
                    {
                        continue;
                    }

                    if (irType)
                    {
                        bool found = false;
                        // For infrared, choosing the image's own file shows an error and stops the
                        // loop; paths already accepted before it are still returned, and later
                        // ones are dropped.
                        if ((!string.IsNullOrEmpty(loadedFile)) && (string.Compare(file, loadedFile) == ZERO))
                        {
                            //The loaded image and the file selected in the dialog are the same.
                            found = true;
                            _messageService.Show(LanguageLookup.GetString("AN_IMAGE_CANNOT_REFER_TO_ITSELF").Replace(PERCENT_ONE, currentFile), "", MessageButton.OKCancel, MessageImage.Error);
                            break;
                        }
                        else
                        {
                            // Compares the upper-cased path with the file name of each existing
                            // infrared reference that is backed by a file; a match drops the path
                            // silently.
                            foreach (IReferenceImage elementImg in ReferenceImagesContainer.InfraredReferenceImages)
                            {
                                IIsiImageFile isiFileName = elementImg.IsiImage as IIsiImageFile;
                                if ((isiFileName != null) && (string.Compare(file, isiFileName.FileName) == ZERO))
                                {
                                    found = true;
                                    break;
                                }
                            }
                        }

                        if (found == false)
                        {
                            list.Add(file);
                        }
                    }
                    else
                    {
                        bool skipFile = false;
                        if (!string.IsNullOrEmpty(loadedFile) && (string.Compare(file, loadedFile) == ZERO))
                        {
                            skipFile = true;
                            // For visible images, the same self-reference shows a Windows Forms
                            // message box and the loop continues with the next file.
                            MessageBox.Show(LanguageLookup.GetString("AN_IMAGE_CANNOT_REFER_TO_ITSELF").Replace(PERCENT_ONE, currentFile), "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        }

                        // Runs even when the file was already flagged as self-referencing; the
                        // result is the same, since skipFile only ever turns true.
                        foreach (IReferenceImage elementImg in ReferenceImagesContainer.VisibleReferenceImages)
                        {
                            IIsiImageFile isiFileName = elementImg.IsiImage as IIsiImageFile;
                            if (isiFileName != null && string.Compare(file, isiFileName.FileName) == ZERO)
                            {
                                skipFile = true;
                                break;
                            }
                        }

                        if (!skipFile)
                        {
                            list.Add(file);
                        }
                    }

                }
            }
            return list;
        }

        /// <summary>
        /// Finds the first reference whose label equals the selected thumbnail's name, refuses
        /// permanent ones, and after a Yes removes it from the container, the thumbnail list and
        /// the OANemesisImage's own list.
        /// </summary>
        private void RemoveSelectedReferenceImage(bool requestConfirmation, bool isIR, List<IReferenceImage> referenceImages)
        {
            bool noConfirmationRequested = false;
            //If SVW does not need to request user confirmation for removing a reference image, just remove it.
            if (!requestConfirmation)
            {
                noConfirmationRequested = true;
            }

            if (referenceImages != null && referenceImages.Count > 0)
            {
                foreach (IReferenceImage elementImg in referenceImages)
                {
                    // Matching is by label, so two references with the same label are offered in
                    // list order; if the user answers No, the loop moves on and asks about the
                    // next match.
                    if ((elementImg.Label == SelectedIRItem?.ImageName && isIR) || (elementImg.Label == SelectedVLItem?.ImageName && !isIR))
                    {
                        //First level protection: in some cases, reference images can't be removed.
                        IReferenceImage selectedImage = elementImg;

                        // A permanent reference ends the whole method after the error message,
                        // even when later references have the same label.
                        if (selectedImage.Permanent == true)
                        {
                            _messageService.Show(LanguageLookup.GetString("THIS_IMAGE_IS_PART_OF_A_FUSION_IMAGE_IT_CANNOT_BE_REMOVED"), "", MessageButton.OKCancel, MessageImage.Error);
                            return;
                        }

                        //If SVW needs to request user confirmation for removing a reference image, then request it.
                        if ((noConfirmationRequested != true) &&
                            (_messageService.Show(LanguageLookup.GetString("DELETE_CONFIRMATION"), LanguageLookup.GetString("DELETE_PERCENT_1").Replace(PERCENT_ONE, selectedImage.Label), MessageButton.YesNo).Result == MessageResult.Yes))
                        {
                            // The .Result on the Show task above makes this branch wait for the
                            // user's answer.
                            if (isIR)//時候為紅外圖片
                            {
                                ReferenceImagesContainer.RemoveIR(selectedImage);
                                // Looks up the thumbnail by label; when none matches,
                                // FirstOrDefault gives null and Remove leaves the list unchanged.
                                BitmapImageProcess vlImg = IRFusionImages.Where(x => x.ImageName == selectedImage.Label).FirstOrDefault();
                                IRFusionImages.Remove(vlImg);
                                OANemesisImage oaNemesisImage = _isiImage as OANemesisImage;
                                // For other image types the container and the list are already
                                // updated, and only the image's own list is left alone.
                                if (oaNemesisImage == null)
                                {
                                    return;
                                }
                                oaNemesisImage.InfraredReferenceImages.Remove(selectedImage);
                            }
                            else
                            {
                                ReferenceImagesContainer.RemoveVisible(selectedImage);

                                BitmapImageProcess vlImg = PhotoNotesImages.Where(x => x.ImageName == selectedImage.Label).FirstOrDefault();
                                PhotoNotesImages.Remove(vlImg);
                                OANemesisImage oaNemesisImage = _isiImage as OANemesisImage;
                                if (oaNemesisImage == null)
                                {
                                    return;
                                }
                                oaNemesisImage.VisibleReferenceImages.Remove(selectedImage);
                            }
                            // At most one reference is removed per call.
                            return;
                        }

                    }
                }
            }

        }

        /// <summary>
        /// Starts in the user's Documents folder and accepts infrared files only.
        /// </summary>
        private async Task AddIRImageMethod()
        {

            string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Sets the flags before the dialog, since both the dialog caption and the background
            // task read them.
            irType = true;
            vlType = false;

            // The await resumes on the calling context, so the new thumbnails are added on the
            // same thread that started the command.
            IList<BitmapImageProcess> values = await AddReferenceImage(ImageTypes.InfraRed, initialDirectory, addingIRReferenceImages: true);

            foreach (var value in values)
            {
                IRFusionImages.Add(value);
            }

            if (IRFusionImages?.Count() > 0)
            {
                IsIRFuionImagesNonEmpty = true;
            }
        }

        private async Task AddVLImageMethod()
        {

            string initialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            irType = false;
            vlType = true;

            // The visible list accepts both visual and infrared files through this filter.
            IList<BitmapImageProcess> values = await AddReferenceImage(ImageTypes.VISUAL_OR_INFRARED, initialDirectory, addingIRReferenceImages: false);

            foreach (var value in values)
            {
                PhotoNotesImages.Add(value);
            }

            if (PhotoNotesImages?.Count() > 0)
            {
                IsPhotoNotesImagesNonEmpty = true;
            }
        }

        /// <summary>
        /// Always asks for confirmation; the flag is cleared only when the removal leaves the
        /// infrared list empty.
        /// </summary>
        private void DeleteIRImageMethod()
        {
            RemoveSelectedReferenceImage(requestConfirmation: true, isIR: true, ReferenceImagesContainer.InfraredReferenceImages);

            if (IRFusionImages?.Count() == 0)
            {
                IsIRFuionImagesNonEmpty = false;
            }
        }

        /// <summary>
        /// Does the same as the infrared delete, for the visible references and PhotoNotesImages.
        /// </summary>
        private void DeleteVLImageMethod()
        {
            RemoveSelectedReferenceImage(requestConfirmation: true, isIR: false, ReferenceImagesContainer.VisibleReferenceImages);

            if (PhotoNotesImages?.Count() == 0)
            {
                IsPhotoNotesImagesNonEmpty = false;
            }
        }



        /// <summary>
        /// Wraps the single command parameter in a one-item list and opens it in a modal reference
        /// viewer.
        /// </summary>
        private void ShowReferenceImageMethod(object image)
        {
            List<System.Windows.Media.Imaging.BitmapSource> listBitMap = new List<System.Windows.Media.Imaging.BitmapSource>();
            List<object> vlList = new List<object>();
            vlList.Add(image);
            foreach (var item in vlList)
            {
                // The parameter must be a BitmapSource; the explicit cast throws for any other
                // type.
                var bitmapDrawing = (System.Windows.Media.Imaging.BitmapSource)item;
                listBitMap.Add(image as System.Windows.Media.Imaging.BitmapSource);
            }
            // Together with the as cast above, this means the dialog opens only for a non-null
            // bitmap parameter.
            if (listBitMap.Count() > 0)
            {
                ReferenceViewModel blendImage = new ReferenceViewModel(listBitMap);
                // Resolved at each call, so the visualizer service must be registered when the
                // command runs.
                var uiService = CatelServiceLocator.ResolveType<IUIVisualizerService>();
                uiService.ShowDialog(blendImage, null);
            }
        }

        /// <summary>
        /// Saves the image through its file interface, which keeps the reference changes made
        /// through the container; nothing happens when no image was given.
        /// </summary>
        private void SavePhotoNotesMethod()
        {
            if (_isiImage != null)
            {
                ((_isiImage as IIsiImageFile)).SaveFile(null, false);
            }

        }
        #endregion
    }
}
