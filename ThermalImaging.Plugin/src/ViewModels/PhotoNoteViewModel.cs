using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using ThermalImaging.Plugin.ViewModels.Interface;
using Image = System.Drawing.Image;
using IsiImageFile =
    Selmetra.Thermography.SmartView.Components.IIsiImageFile;
using Selmetra.Thermography.SmartView.Components;
using System.Windows.Media.Imaging;
using Selmetra.Thermography.IRAccess;
using ThermalImaging.Plugin.Model;

namespace ThermalImaging.Plugin.ViewModels
{
    /// <summary>
    /// Photo Note View Model
    /// </summary>
    public class PhotoNoteViewModel : ZenmeRexCatelViewModelBase, IPendingChanges
    {
        private const int MINUS_ONE = -1;
        private const int ZERO = 0;
        private const int ONE_FOURTY = 140;
        private const int ONE_TWENTY = 120;
        private const string PERCENT_ONE = "%1";
        private const string IS3_EXTENTION = ".IS3";
        private const string AVI_EXTENTION = ".AVI";
        private const string IS2_EXTENTION = ".IS2";

        private readonly IApplicationMessageService _messageService;

        private IOANemesisImageWrapper _oANemesisImageWrapper;
        private IIsiImageWrapper _isiImage;
        private IReferenceImagesContainerWrapper referenceImagesContainer;
        /// <summary>
        /// A folder shortcut path.
        /// </summary>
        private string imagesFolder;
        private BitmapImageProcess _selectedVLItem;
        private BitmapImageProcess _selectedIRItem;
        private BitmapImageProcess _mainPhotoNoteImage;
        private ObservableCollection<BitmapImageProcess> _photoNotesImages = new ObservableCollection<BitmapImageProcess>();
        private ObservableCollection<BitmapImageProcess> _iRFusionImages = new ObservableCollection<BitmapImageProcess>();
        private Size _size;
        Dictionary<BitmapSource, BitmapSource> _fusionImageDict = null;
        private string _mainReferenceImageName;
        private string _imageText;
        private bool _hasPendingChanges;
        private bool _isPhotoNotesImagesNonEmpty = false;
        private bool _isIRFuionImagesNonEmpty = false;
        private bool _isImagePreviouslyEdited = false;

        /// <summary>
        /// Command to open edit window
        /// </summary>
        public ICommand OpenEditWindowCommand { get; }

        /// <summary>
        /// Event which will be raised when the command is invoked to open edit window
        /// </summary>
        public event EventHandler RaiseOpenEditWindow;

        #region Commands

        /// <summary>
        /// This Command is used to Add An Image
        /// </summary>
        public Command AddImage { get; set; }

        /// <summary>
        /// This Command is used to Delete An IR Image
        /// </summary>
        public Command DeleteIRImage { get; set; }

        /// <summary>
        /// This Command is used to Delete An VL Image
        /// </summary>
        public Command DeleteVLImage { get; set; }

        /// <summary>
        /// This Command is used to Show An Image
        /// </summary>
        public ICommand ShowReferenceImage { get; set; }

        /// <summary>
        /// This Command is used to Save Photo Notes
        /// </summary>
        public Command SavePhotoNotes { get; set; }

        #endregion

        /// <summary>
        /// This method is invoked when the Open Edit Window command is triggered
        /// This method will invoke the Edit Window Event which will open the child window.
        /// </summary>
        private void OpenEditWindowCommandMethod()
        {
            RaiseOpenEditWindow?.Invoke(null, null);
        }

        /// <summary>
        /// This method is used to display the Visible Reference Images that has been saved with the IR.
        /// </summary>
        private void DisplayVisibleReferenceImages(ImageTypes imageType)
        {
            ImageText = LanguageLookup.GetString("IR_IMAGE");//IR Image

            if (IsAVideo(imageType))
            {
                // For videos, the first visible reference image's main image is replaced by the
                // current view-settings rendering, so the preview shows that frame rather than the
                // stored picture. This assumes at least one visible reference image exists and
                // that the image implements IFusion.
                _isiImage.OANemesisImageWrapper.VisibleReferenceImages[0].IsiImage.MainImage = (_isiImage.IsiImage as Selmetra.Thermography.SmartView.Components.IFusion).GetViewSettingsImage();
                ImageText = LanguageLookup.GetString("IR_VIDEO");//IR Video
            }

            var vlImages = VLImageConversionMethod();
            
            if (vlImages.Any() && _isiImage != null)
            {
                // The first visible reference image becomes the large preview, named after the
                // image file itself. Only the remaining ones go into the photo notes list, so a
                // single visible image leaves that list empty.
                MainPhotoNoteImage = vlImages.First();
                MainPhotoNoteImage.ImageName = getMainReferenceImageName(_isiImage.IsiImageFileWrapper.FileName);
                foreach (var image in vlImages.Skip(1))
                {
                    PhotoNotesImages.Add(image);
                }
            }
            // This only ever sets the flag to true. Clearing it is left to the delete handlers.
            if (PhotoNotesImages?.Count() > 0)
                IsPhotoNotesImagesNonEmpty = true;

        }

        /// <summary>
        /// This method is used to reset the Is2 image changes
        /// </summary>
        private void ResetIsiImageChanges()
        {
            // Loading the reference images can mark the image dirty. The flag is cleared only if
            // the image was clean before loading, so edits the user made earlier still count as
            // unsaved.
            if (!_isImagePreviouslyEdited && _isiImage.IsiImage.Dirty)
                _isiImage.IsiImage.Dirty = false;
        }


        /// <summary>
        /// This method is used to check whether the image is an AVI or Wave or video file.
        /// </summary>
        /// <param name="imageType"></param>
        /// <returns></returns>
        private bool IsAVideo(ImageTypes imageType)
        {
            return imageType == ImageTypes.AVIThermogram
                       || imageType == ImageTypes.WaveThermogram
                       || imageType == ImageTypes.WaveVideoThermogram;
        }

        /// <summary>
        /// Entry method to display the list of IR images
        /// </summary>
        private void DisplayIRReferenceImage()
        {
            var referenceImages = IRImageConversionMethod();
            foreach (var image in referenceImages)
            {
                IRFusionImages.Add(image);
            }
            if (IRFusionImages?.Count() > 0)
                IsIRFuionImagesNonEmpty = true;
        }

        /// <summary>
        /// This method is used to convert the infrared reference images of the image
        /// into Bitmap Image Processes resized to the preview size.
        /// </summary>
        /// <returns>The List of bitmap image processes</returns>
        private IList<BitmapImageProcess> IRImageConversionMethod()
        {
            IList<BitmapImageProcess> IrImages = new List<BitmapImageProcess>();

            try
            {
                // A null wrapper or list gives an empty result. Any exception is logged and
                // whatever was converted before it is returned.
                List<IReferenceImage> vlReferenceImages = _oANemesisImageWrapper?.InfraredReferenceImages;

                if (vlReferenceImages != null)
                {
                    int vlImagesCount = vlReferenceImages.Count;

                    if (vlImagesCount > 0)
                    {
                        foreach (var irImage in vlReferenceImages)
                        {
                            // Entries whose main image is not a Bitmap convert to null and are
                            // skipped.
                            BitmapImageProcess irImageProcess = ConvertIReferenceImageToBitImageProcess(irImage);

                            if (irImageProcess != null)
                                IrImages.Add(irImageProcess);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("IRImageConversionMethod", e);
            }

            return IrImages;
        }

        /// <summary>
        /// This method is used to convert the visible reference images of the image
        /// into Bitmap Image Processes resized to the preview size.
        /// </summary>
        /// <returns>The List of bitmap image processes</returns>
        private IList<BitmapImageProcess> VLImageConversionMethod()
        {
            IList<BitmapImageProcess> visibleImages = new List<BitmapImageProcess>();
            try
            {
                // Entries whose main image is not a Bitmap are skipped with a warning rather than
                // added as null.
                List<IReferenceImage> vlReferenceImages = _oANemesisImageWrapper?.VisibleReferenceImages;

                if (vlReferenceImages != null)
                {
                    int vlImagesCount = vlReferenceImages.Count;
                    Size originalSize = new Size(MINUS_ONE, MINUS_ONE);
                    if (vlImagesCount > 0)
                    {
                        foreach (var visibleImage in vlReferenceImages)
                        {
                            if (visibleImage?.IsiImage?.MainImage is Bitmap mainVLReferenceBitmapImage)
                            {
                                // Each visible image is scaled down here and then passed in as the
                                // image to scale, so the preview is built from the already reduced
                                // bitmap.
                                Bitmap changedSizedImage = DrawImageIntoBitmap(mainVLReferenceBitmapImage, _size);

                                BitmapImageProcess bitMapImageProcess = ConvertVLReferenceImageToBitImageProcess(changedSizedImage, visibleImage);

                                visibleImages.Add(bitMapImageProcess);
                            }
                            else
                                ZenmeRexLogger.Logger.LogWarning("DisplayVisibleReferenceImages Main Image Not Bitmap");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("VLImageConversionMethod", e);
            }

            return visibleImages;
        }

        /// <summary>
        /// This method is used to convert Reference Image into Bitmap Process Image
        /// </summary>
        /// <param name="refImage"></param>
        /// <returns></returns>
        private BitmapImageProcess ConvertIReferenceImageToBitImageProcess(IReferenceImage refImage)
        {
            if (refImage != null)
            {
                // Previews use the fixed 140 x 120 size set in the constructor.
                var changedSize = _size;

                if (refImage?.IsiImage?.MainImage is Bitmap refImageBitmap)
                {
                    Bitmap changedSizedImage = DrawImageIntoBitmap(refImageBitmap, changedSize);

                    if (changedSizedImage != null)
                    {
                        BitmapSource changedSizedBitmapImage = ConvertIsiImageToBitMapImage(changedSizedImage);

                        BitmapSource OriginalsizedBitmapImage = ConvertIsiImageToBitMapImage(refImageBitmap);

                        if (changedSizedBitmapImage != null)
                        {
                            BitmapImageProcess irImage = new BitmapImageProcess(refImage);
                            irImage.ImageBitMap = changedSizedBitmapImage;
                            irImage.ImageName = refImage.Label;
                            irImage.Description = refImage.Description;
                            // The dictionary maps the preview bitmap to the full-size bitmap. The
                            // full-size image shown later is looked up by the exact preview
                            // instance the list holds. Adding the same preview twice throws.
                            _fusionImageDict.Add(changedSizedBitmapImage, OriginalsizedBitmapImage);
                            return irImage;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method is used to convert Reference Image into Bitmap Process Image
        /// </summary>
        /// <param name="vlRefImage"></param>
        /// <param name="fusionImage"></param>
        /// <returns></returns>
        private BitmapImageProcess ConvertVLReferenceImageToBitImageProcess(Image fusionImage, IReferenceImage vlRefImage)
        {
            IReferenceImage visibleImage = vlRefImage;
            Bitmap mainVLReferenceBitmapImage = visibleImage?.IsiImage?.MainImage as Bitmap;

            if (fusionImage != null)
            {
                Bitmap mainfusionBitmap = fusionImage as Bitmap;
                Bitmap changedSizedImage = DrawImageIntoBitmap(mainfusionBitmap, _size);

                if (changedSizedImage != null)
                {
                    // This is the full-size bitmap of the reference image, despite the variable
                    // name.
                    BitmapSource changedSizedBitmapImage = ConvertIsiImageToBitMapImage(mainVLReferenceBitmapImage);

                    // This is the scaled preview; it is what the list displays and what keys the
                    // dictionary.
                    BitmapSource OriginalsizedBitmapImage = ConvertIsiImageToBitMapImage(changedSizedImage);

                    if (OriginalsizedBitmapImage != null)
                    {
                        BitmapImageProcess refPendingImage = new BitmapImageProcess(visibleImage);
                        refPendingImage.ImageBitMap = OriginalsizedBitmapImage;

                        refPendingImage.ImageName = visibleImage.Label;
                        refPendingImage.Description = visibleImage.Description;
                        // The key is the preview and the value is the full-size image, the same
                        // direction as for infrared images.
                        _fusionImageDict.Add(OriginalsizedBitmapImage, changedSizedBitmapImage);
                        return refPendingImage;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// This method is used to convert the isi image to bitmapImage
        /// </summary>
        /// <param name="imageValue"></param>
        /// <returns></returns>
        private BitmapSource ConvertIsiImageToBitMapImage(Bitmap imageValue)
        {
            return Is2Utils.ConvertIsiImageToBitmapImage(imageValue);
        }

        /// <summary>
        /// Add Image
        /// All the is2 files with proper names and IR and VL images are converted into (BitmapView) Dictionary<Description, ImgSource>, To be added to the photo notes.
        /// </summary>
        /// <param name="type">an Image type of IR and Visible</param>
        /// <param name="initialDirectory">Initial directory to be shown </param>
        private IDictionary<BitmapImageProcess, bool> AddReferenceImage(ImageTypes type, string initialDirectory)
        {
            // The dialog and duplicate filtering happen before anything is added to the container.
            // An empty selection returns an empty dictionary.
            IList<string> referenceImagesToAdd = ListOfReferenceImagesToAdd(type, initialDirectory);

            IDictionary<BitmapImageProcess, bool> pendingIssImages = new Dictionary<BitmapImageProcess, bool>();
            try
            {
                // Each file is added to the container before conversion. A file that fails to
                // convert stays in the container even though it gets no list entry.
                foreach (string stringFilePath in referenceImagesToAdd)
                {

                    if (IsIRImage(stringFilePath))
                    {
                        IReferenceImage irRefImage = new ReferenceImageFromFile(stringFilePath);

                        referenceImagesContainer.AddIR(irRefImage);

                        BitmapImageProcess irImage = ConvertIReferenceImageToBitImageProcess(irRefImage);

                        // True marks an infrared image and false a visible one; AddImageMethod
                        // uses this to pick the target list.
                        if (null != irImage)
                            pendingIssImages.Add(irImage, true);
                    }
                    else
                    {
                        IReferenceImage vlRefImage = new ReferenceImageFromFile(stringFilePath);

                        referenceImagesContainer.AddVisible(vlRefImage);

                        // Visible files pass their own main image as the image to scale, so the
                        // preview and the full-size image come from the same bitmap.
                        BitmapImageProcess vlImage = ConvertVLReferenceImageToBitImageProcess(vlRefImage.IsiImage.MainImage, vlRefImage);

                        if (null != vlImage)
                            pendingIssImages.Add(vlImage, false);
                    }
                }
            }
            catch (Exception e)
            {
                ZenmeRexLogger.Logger.LogException("ConversionMethod", e);
            }
            return pendingIssImages;
        }

        /// <summary>
        /// Checks if the filename extension is .IS2
        /// </summary>
        /// <param name="filename">string of the file names</param>
        /// <returns></returns>
        private bool IsIRImage(string filename) => string.Equals(Path.GetExtension(filename), IS2_EXTENTION, StringComparison.CurrentCultureIgnoreCase);

        /// <summary>
        /// Draws the given image into a new bitmap of the given size.
        /// </summary>
        /// <param name="sourceImage">Image to draw</param>
        /// <param name="destSize">Size of the resulting bitmap</param>
        /// <returns>Bitmap of the given size holding the image.</returns>
        private Bitmap DrawImageIntoBitmap(Bitmap sourceImage, Size destSize)
        {
            // The result is always destSize, 32-bit ARGB. A null source yields a blank,
            // transparent bitmap rather than null.
            var bitMap = new Bitmap(destSize.Width, destSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            if (sourceImage is null)
                return bitMap;

            // The whole source rectangle is drawn into the whole destination rectangle, so the
            // image is scaled to fit and its aspect ratio is not kept. For example, 640 x 480
            // becomes 140 x 120.
            var destRect = new Rectangle(0, 0, sourceImage.Width, sourceImage.Height);
            var srcRect = new Rectangle(0, 0, destSize.Width, destSize.Height);

            using (var g = Graphics.FromImage(bitMap))
            {
                g.DrawImage(sourceImage, srcRect, destRect, GraphicsUnit.Pixel);
            }
            return bitMap;
        }

        /// <summary>
        /// This method is used to Get the file list after selecting an Image from OpenFile dialog.
        /// It' s value is based on the image type selected 
        /// </summary>
        /// <param name="type">an Image type of IR and Visible</param>
        /// <param name="initialDirectory">Initial directory to be shown </param>
        private IList<string> ListOfReferenceImagesToAdd(ImageTypes type, string initialDirectory)
        {
            IList<string> filesToBeAdded = new List<string>();
            string dialogTitle = LanguageLookup.GetString("SELECT_AN_IMAGE");
            string[] files = _messageService.ShowFileDialog(initialDirectory, ImageLoaderEx.GetFileFilters(type, true),
                                                            dialogTitle);

            //check if we have some files
            if (files.Count() > 0)
            {
				// The current file path is uppercased so it can be matched against the uppercased
				// selected paths.
				string currentImagefilePath = string.Empty;
				IIsiImageFileWrapper isiImageFileWrapper = _isiImage.IsiImageFileWrapper;
				if (isiImageFileWrapper != null)
				{
					currentImagefilePath = isiImageFileWrapper.FileName;
					if (!string.IsNullOrEmpty(currentImagefilePath))
					{
						currentImagefilePath = currentImagefilePath.ToUpperInvariant();
					}
				}
                foreach (string selectedFile in files)
                {
					string filePathInCaps = string.Empty;
					if (!string.IsNullOrEmpty(selectedFile))
					{
						filePathInCaps = selectedFile.ToUpperInvariant();
					}
					else
					{
						filePathInCaps = selectedFile;
					}
                    // IS3 and AVI files are never added as reference images and are silently
                    // skipped.
                    if (String.Equals(Path.GetExtension(filePathInCaps), IS3_EXTENTION, StringComparison.CurrentCultureIgnoreCase) ||
                       (String.Equals(Path.GetExtension(filePathInCaps), AVI_EXTENTION, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        continue;
                    }
                    if (IsIRImage(filePathInCaps))
                    {
						bool found = false;
						if (!string.IsNullOrEmpty(currentImagefilePath))
						{
							// Paths are compared as exact strings after uppercasing, so the same
							// file reached by a different path form is not recognised.
							if (filePathInCaps.CompareTo(currentImagefilePath) == 0)
							{
								found = true;
								string refString = LanguageLookup.GetString("AN_IMAGE_CANNOT_REFER_TO_ITSELF").Replace(PERCENT_ONE, selectedFile);
								//According to new design:There is a limitation, that you must not use a filename for a To title or filename that is already used for a present filename
								System.Windows.Forms.MessageBox.Show(refString, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								// For an infrared file that points to the image itself, this
								// leaves the loop, so any files selected after it are not
								// processed. The file already collected is still checked by
								// CompareAndFindFile, where found is true and it is not added.
								break;
							}
						}
						CompareAndFindFile(ReferenceImagesContainer.InfraredReferenceImages, filesToBeAdded, filePathInCaps, found);
                    }
                    else
                    {
						bool found = false;
						if (!string.IsNullOrEmpty(currentImagefilePath))
						{
							if (filePathInCaps.CompareTo(currentImagefilePath) == 0)
							{
								// A visible file that points to the image itself is reported, but
								// the loop continues. found being true keeps that one file out.
								found = true;
								string refString = LanguageLookup.GetString("AN_IMAGE_CANNOT_REFER_TO_ITSELF").Replace(PERCENT_ONE, selectedFile);
								//According to new design:There is a limitation, that you must not use a filename for a To title or filename that is already used for a present filename
								System.Windows.Forms.MessageBox.Show(refString, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
							}
						}
						CompareAndFindFile(ReferenceImagesContainer.VisibleReferenceImages, filesToBeAdded, filePathInCaps, found);
                    }
                }
            }
            return filesToBeAdded;
        }

        /// <summary>
        /// This method is used to find the paths
        /// </summary>
        /// <param name="images"></param>
        /// <param name="filesToBeAdded"></param>
        /// <param name="fn"></param>
        /// <param name="found"></param>
        private void CompareAndFindFile(List<IReferenceImage> images, IList<string> filesToBeAdded, string fn, bool found)
        {
            if (images != null)
            {
                foreach (IReferenceImage image in images)
                {
                    if (image.IsiImage is IsiImageFile existingisiImageFile)
                    {
                        // A file already stored as a reference image is not added a second time.
                        // Reference images that are not IsiImageFile are never counted as
                        // duplicates.
                        if (string.Equals(fn, existingisiImageFile.FileName, StringComparison.OrdinalIgnoreCase))
                        {
                            // found is passed by value, so this change stays inside the method.
                            found = true;
							break;
                        }
                    }
                }
            }
            if (!found)
            {
                filesToBeAdded.Add(fn);
            }
        }

        /// <summary>
        /// This method is used to remove Selected IR , the reference images. based on thrue or false. conditions.
        /// </summary>
        private void RemoveSelectedReferenceImage(bool requestConfirmation, bool isIR, List<IReferenceImage> ctl)
        {
            bool confirmationNotRequested = false;
			
            if (!requestConfirmation)
            {
                confirmationNotRequested = true;
            }
            if ((ctl != null) && (ctl.Count > 0))
            {
                foreach (IReferenceImage RefImage in ctl)
                {
                    // Entries are matched by label against the selected item's name. If several
                    // share a label, only the first is handled, because each branch below returns.
                    if ((((RefImage.Label == SelectedIRItem?.ImageName) & isIR) || ((RefImage.Label == SelectedVLItem?.ImageName) && !isIR)))
                    {
                        IReferenceImage selectedImage = RefImage;

                        // Permanent images are never removed. The warning is shown whichever
                        // button the user picks.
                        if (selectedImage.Permanent)
                        {
                            _messageService.Show(LanguageLookup.GetString("THIS_IMAGE_IS_PART_OF_A_FUSION_IMAGE_IT_CANNOT_BE_REMOVED"), "", MessageButton.OKCancel, MessageImage.Warning);
                        }
                        else
                        {
                            bool requestConfirmationNotRequested = confirmationNotRequested;
                            // When confirmation is not requested, nothing is removed at all;
                            // removal happens only after a Yes answer.
                            if (!confirmationNotRequested)
                            {
                                //Bug Fix 19959 - Photo notes TOOL - Delete CONFIRMATION changes
                                var result = _messageService.Show(LanguageLookup.GetString("DELETE_CONFIRMATION"),
                                LanguageLookup.GetString("DELETE_PERCENT_1").Replace(PERCENT_ONE, selectedImage.Label), MessageButton.YesNo, MessageImage.None);
                                // Bug fix 20958: Delete Confirmation box does not toggle between Text - "Yes" and "No"
                                if (result.Result == MessageResult.Yes)
                                {
                                    if (isIR)
                                    {
                                        ReferenceImagesContainer.RemoveIR(selectedImage);
                                        // Removal depends on the list holding an entry with the
                                        // same label. If it does not, foundImage is null and the
                                        // next line throws.
                                        var foundImage = IRFusionImages.Where(x => x.ImageName == selectedImage.Label).FirstOrDefault<BitmapImageProcess>();
                                        _fusionImageDict?.Remove(foundImage.ImageBitMap);
                                        IRFusionImages.Remove(foundImage);
                                        _oANemesisImageWrapper?.InfraredReferenceImages.Remove(selectedImage);
                                        return;
                                    }
                                    ReferenceImagesContainer.RemoveVisible(selectedImage);
                                    var foundImageInPN = PhotoNotesImages.Where(x => x.ImageName == selectedImage.Label).FirstOrDefault<BitmapImageProcess>();
                                    _fusionImageDict?.Remove(foundImageInPN.ImageBitMap);
                                    PhotoNotesImages.Remove(foundImageInPN);
                                    _oANemesisImageWrapper?.VisibleReferenceImages.Remove(selectedImage);
                                    return;
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// This method is used to perform Action when the AddImage button is clicked
        /// </summary>
        private void AddImageMethod()
        {
            // The dialog always starts in the user's Documents folder.
            imagesFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // The IR type is passed for the dialog filter, but both infrared and visible files
            // come back and are sorted by extension.
            var referenceImages = AddReferenceImage(ImageTypes.IR, imagesFolder);

            foreach (var image in referenceImages)
            {
                if (image.Value)
                    IRFusionImages.Add(image.Key);
                else
                    PhotoNotesImages.Add(image.Key);
                // Pending changes are set only when at least one image was added.
                HasPendingChanges = true;
            }

            if (IRFusionImages?.Count() > 0)
                IsIRFuionImagesNonEmpty = true;
            if (PhotoNotesImages?.Count() > 0)
                IsPhotoNotesImagesNonEmpty = true;
        }

        /// <summary>
        /// This method is used to perform Action when the DeleteIRImage button is clicked
        /// </summary>
        private void DeleteIRImageMethod()
        {
            // Code to delete the selected image.
            RemoveSelectedReferenceImage(true, true, ReferenceImagesContainer.InfraredReferenceImages);
            // Pending changes are set even when the user declined or nothing was selected.
            if (IRFusionImages?.Count() == 0)
                IsIRFuionImagesNonEmpty = false;
            HasPendingChanges = true;
        }

        /// <summary>
        /// This method is used to perform Action when the DeleteVLImage button is clicked
        /// </summary>
        private void DeleteVLImageMethod()
        {
            // Code to delete the selected image.
            RemoveSelectedReferenceImage(true, false, ReferenceImagesContainer.VisibleReferenceImages);
            if (PhotoNotesImages?.Count() == 0)
                IsPhotoNotesImagesNonEmpty = false;
            HasPendingChanges = true;
        }

        /// <summary>
        /// This method is used to perform Action when the ShowReferenceImage button is clicked
        /// </summary>
        private void ShowReferenceImageMethod(object image)
        {
            List<BitmapSource> listOfImages = new List<BitmapSource>();

            // This wraps the single bound parameter in a list, so exactly one image is looked up.
            var convertedImages = new List<object>() { image };

            foreach (BitmapSource convertedImage in convertedImages)
            {
                var source = image as BitmapSource;
                BitmapSource OriginalSizeimage = null;
                // The parameter must be a preview bitmap held as a key, otherwise the lookup
                // throws. When the dictionary is empty, null is added and the window still opens
                // with no image.
                if (_fusionImageDict.Count > 0)
                {
                    OriginalSizeimage= _fusionImageDict[source];
                }

                listOfImages.Add(OriginalSizeimage);
            }

            if (listOfImages.Count() > 0 ) // To Avoid Blank Window Appearance
            {
                ReferenceViewModel vmOject = new ReferenceViewModel(listOfImages)
                    ;
                ServiceLocator.ResolveType<IUIVisualizerService>().ShowDialog(vmOject, null);
            }
        }

        /// <summary>
        /// This method is used to save the photo notes into the image file.
        /// </summary>
        private void SavePhotoNotesMethod()
        {
            if (_isiImage != null)
            {
                // Saves through the file wrapper in place.
                _isiImage.IsiImageFileWrapper.SaveFile(null, false);
            }
        }

        private string getMainReferenceImageName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// This method is used to Load Photo Notes
        /// </summary>
        private void LoadPhotoNotes()
        {
            // check if image is previously edited or not
            _isImagePreviouslyEdited = _isiImage.IsiImage.Dirty;

            // Get Images
            _oANemesisImageWrapper = _isiImage.OANemesisImageWrapper;

            // Visible Images to be added into the Photo Notes List
            DisplayVisibleReferenceImages(_isiImage.ImageType);

            // IR Images to be added into the Fusion List
            DisplayIRReferenceImage();

            // The container is assigned after the lists are filled; the add and delete paths need
            // it, the display paths do not.
            ReferenceImagesContainer = _isiImage.ReferenceImagesContainerWrapper;

            ResetIsiImageChanges();
        }

        /// <summary>
        /// To  clean the data in lists
        /// </summary>
        private void Clean()
        {
            foreach (var image in PhotoNotesImages)
            {
                // Images are disposed before the collections are dropped. After this, the lists
                // are null until RefreshPhotoNotes recreates them.
                image.Dispose();
            }
            foreach (var image in IRFusionImages)
            {
                image.Dispose();
            }
            PhotoNotesImages = null;
            IRFusionImages = null;
            _oANemesisImageWrapper = null;
        }

        /// <summary>
        /// This method is used to refreh the View Model.
        /// </summary>
        public void RefreshPhotoNotes()
        {
            Clean();
            // New collections must exist before LoadPhotoNotes, which adds to them. The
            // preview-to-full-size dictionary is not cleared here and keeps its earlier entries.
            PhotoNotesImages = new ObservableCollection<BitmapImageProcess>();
            IRFusionImages = new ObservableCollection<BitmapImageProcess>();
            LoadPhotoNotes();
        }

        /// <summary>
        /// *Connected*
        /// </summary>
        /// <param name="isiImage"></param>
        public PhotoNoteViewModel(IIsiImageWrapper isiImage) : base(null)
        {
            // The dictionary has to exist before LoadPhotoNotes, because the conversions add to
            // it.
            _fusionImageDict = new Dictionary<BitmapSource, BitmapSource>();
            _messageService = Catel.IoC.ServiceLocator.Default.ResolveType<IApplicationMessageService>();
            _isiImage = isiImage;
            // Preview size for every thumbnail: 140 wide, 120 high.
            _size = new Size(ONE_FOURTY, ONE_TWENTY);
            #region Initialize Command

            AddImage = new Command(new System.Action(AddImageMethod));
            DeleteIRImage = new Command(new System.Action(DeleteIRImageMethod));
            DeleteVLImage = new Command(new System.Action(DeleteVLImageMethod));
            ShowReferenceImage = new RelayCommand(new Action<object>(ShowReferenceImageMethod));
            SavePhotoNotes = new Command(new Action(SavePhotoNotesMethod));
            OpenEditWindowCommand = new RelayCommand((param) => OpenEditWindowCommandMethod());

            #endregion

            // Loading runs in the constructor, so the image wrapper must already hold its image,
            // wrapper and file at construction.
            LoadPhotoNotes();
        }

        /// <summary>
        /// To select the image from VL images grid to load in the right panel
        /// </summary>
        public BitmapImageProcess SelectedVLItem
        {
            get { return _selectedVLItem; }
            set
            {
                _selectedVLItem = value;
            }
        }
        /// <summary>
        /// To get whether the atach image was edited bedore this time.
        /// </summary>
        public bool IisImagePreviouslyEdited
        {
            get { return _isImagePreviouslyEdited; }
        }

        /// <summary>
        /// To select the image from IR images grid to load in the right panel
        /// </summary>
        public BitmapImageProcess SelectedIRItem
        {
            get { return _selectedIRItem; }
            set
            {
                _selectedIRItem = value;
            }
        }
        /// <summary>
        /// Main Image data used to set as the main image in the preview
        /// </summary>
        public BitmapImageProcess MainPhotoNoteImage
        {
            get { return _mainPhotoNoteImage; }
            set
            {
                _mainPhotoNoteImage = value;
                // The selection properties above raise no change notification, so the view is not
                // told when they are set from code.
                RaisePropertyChanged("MainPhotoNoteImage");
            }
        }
        /// <summary>
        ///  Container holding the reference images of the image
        /// </summary>
        public IReferenceImagesContainerWrapper ReferenceImagesContainer
        {
            get { return referenceImagesContainer; }
            set { referenceImagesContainer = value; }
        }
        /// <summary>
        ///  Indicate whether the Fusion Image grid in the Left panel to be enabled or disabled
        ///  The grid is disabled when there are no images in the list
        /// </summary>
        public bool IsIRFuionImagesNonEmpty
        {
            get { return _isIRFuionImagesNonEmpty; }
            set
            {
                _isIRFuionImagesNonEmpty = value;
                RaisePropertyChanged("IsIRFuionImagesNonEmpty");
            }
        }
        /// <summary>
        ///  Indicate whether the Photo Notes Image grid in the Left panel to be enabled or disabled
        ///  The grid is disabled when there are no images in the list
        /// </summary>
        public bool IsPhotoNotesImagesNonEmpty
        {
            get { return _isPhotoNotesImagesNonEmpty; }
            set
            {
                _isPhotoNotesImagesNonEmpty = value;
                RaisePropertyChanged("IsPhotoNotesImagesNonEmpty");
            }
        }

        /// <summary>
        /// The photo notes images
        /// </summary>
        public ObservableCollection<BitmapImageProcess> PhotoNotesImages
        {
            get { return _photoNotesImages; }
            set
            {
                _photoNotesImages = value;
                RaisePropertyChanged("PhotoNotesImages");
            }
        }

        /// <summary>
        /// The Fusion images
        /// </summary>
        public ObservableCollection<BitmapImageProcess> IRFusionImages
        {
            get { return _iRFusionImages; }
            set
            {
                _iRFusionImages = value;
                RaisePropertyChanged("IRFusionImages");
            }
        }

        /// <summary>
        ///  Name of the main reference image
        /// </summary>
        public string MainReferenceImageName
        {
            get
            {
                return _mainReferenceImageName;
            }
            set
            {
                this._mainReferenceImageName = value;
                RaisePropertyChanged("MainReferenceImageName");
            }
        }

        /// <summary>
        ///  Holds the value inside text box
        /// </summary>
        public string ImageText
        {
            get
            {
                return _imageText;
            }
            set
            {
                this._imageText = value;
                RaisePropertyChanged("ImageText");
            }
        }

        /// <summary>
        /// Indicates whether the ViewModel holds pending changes, or not
        /// </summary>
        public bool HasPendingChanges
        {
            get { return _hasPendingChanges; }
            set
            {
                _hasPendingChanges = value;
            }
        }

        /// <summary>
        /// This method is used to Dispose the Pending Changes
        /// </summary>
        public void Dispose()
        {
            Clean();
        }
    }
}
