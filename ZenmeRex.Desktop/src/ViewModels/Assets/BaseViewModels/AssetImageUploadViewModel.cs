/*
 * Drives the dialog that picks a local image file and stores it as an asset's composite view.
 * Picking a file sets ImagePath and enables the upload command. Uploading copies the file into a
 * new GUID-named folder under the user's asset location, then builds a composite view record
 * holding the relative path and the image's pixel size. The record goes to the database through
 * the asset service, either as a new record or, when an existing view id was passed in, as an
 * update. The dialog then closes, and the record stays readable through CompositeModel.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Input;
using Catel.Data;
using Catel.IoC;
using Catel.Services;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Assets.Defualt;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Utils;
using GalaSoft.MvvmLight;
using ZenmeRex.Services.Messages;
using ZenmeRex.Language;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels.Assets.BaseViewModels
{
    /// <summary>
    /// view model to represent composite views for a asset
    /// </summary>
    public class AssetImageUploadViewModel : ZenmeRexCatelViewModelBase
    {
        #region Members

        private readonly IOpenFileService _openFileService;
        /// <summary>
        /// The preview shows this bundled placeholder resource until a file is picked.
        /// </summary>
        private string _image = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/image-placeholder(80x60)@2x.png";

        private const string IMAGES = "IMAGES";
        /// <summary>
        /// Windows file-dialog filter: the text before the bar is the label, and the text after it
        /// lists the patterns offered.
        /// </summary>
        private const string ExtensionFilter = "Image Files(*.BMP;*.JPG;*.jpeg)|*.BMP;*.JPG;*.jpeg";
        private readonly IApplicationAuthenticationProvider _authProvider;
        private readonly IEnumMappingService _enumMappingService;
        protected readonly IAssetService _assetService;
        protected readonly IApplicationMessageService _appMsgService;
        private readonly string _assetId;
        private readonly IUser _currentUser;
        /// <summary>
        /// Empty means a new image is being uploaded; a value selects the update path, the reused
        /// id and the update window title.
        /// </summary>
        private string _currentCompositeViewId = string.Empty;
        /// <summary>
        /// Relative path written into the record; OnUpload sets it before CreateCompositeViewModel
        /// reads it.
        /// </summary>
        private string _dbImagePath;
        protected ICompositeView _compositeModel;
        private string _imagePath;

        #endregion

        #region Constructor

        /// <summary>
        /// The base gets null. Services are resolved from the Catel service locator, and the
        /// current user captured here later supplies the asset folder and the organization id.
        /// </summary>
        public AssetImageUploadViewModel(string assetId) : base(null)
        {
            _assetId = assetId;

            AddImageCommand = new RelayCommand(OnAddImageCommand);
            _openFileService = this.GetServiceLocator().ResolveType<IOpenFileService>();
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            _assetService = this.GetServiceLocator().ResolveType<IAssetService>();
            _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
            _appMsgService = this.GetServiceLocator().ResolveType<IApplicationMessageService>();
            _currentUser = _authProvider.CurrentUser;

            UploadCommand = new RelayCommand(OnUpload, CanUploadExecute);
            CancelCommand = new RelayCommand(OnCancel);
        }

        /// <summary>
        /// When not null, obj must be an AssetImageViewModel, or the cast throws; its
        /// CompositeViewId turns the dialog into an update of that view.
        /// </summary>
        public AssetImageUploadViewModel(string assetId, object obj) : this(assetId)
        {
            if (obj != null)
            {
                _currentCompositeViewId = ((AssetImageViewModel)obj).CompositeViewId;
            }
        }

        #endregion

        #region Properties

        public string ImagePath
        {
            get
            {
                return _imagePath;
            }
            set
            {
                _imagePath = value;
                RaisePropertyChanged(nameof(ImagePath));
            }
        }

        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                _image = value;
                RaisePropertyChanged(nameof(Image));
            }
        }
        #endregion

        #region Commands

        public ICommand AddImageCommand { get; }
        public ICommand UploadCommand { get; }
        public ICommand CancelCommand { get; }

        #endregion

        #region Methods

        private void OnAddImageCommand(object obj)
        {
            // An empty or null result means nothing was picked, and the current image stays.
            var imagePath = _appMsgService.OpenFileDialog(ExtensionFilter);

            // Image and ImagePath get the same path, so the preview shows the picked file and
            // CanUploadExecute starts returning true.
            if (!string.IsNullOrEmpty(imagePath))
            {
                // reset existing local image path
                // In this case it doesn't matter as we are not saving it in DB
                // here, OnUpload method saves firt copy image to file dir and then
                // saves updated entry in DB
                Image = ImagePath = imagePath;
                
            }
        }

        /// <summary>
        /// create and Fill CompositeModel
        /// </summary>
        /// <returns></returns>
        private ICompositeView CreateCompositeViewModel()
        {
            try
            {
                // Loading the bitmap gives the pixel size; a missing or unreadable file throws
                // into the catch, which returns null.
                Bitmap _localImage = new Bitmap(ImagePath);

                ICompositeView _compositeView = new CompositeView();

                // New uploads get a fresh GUID id, while updates keep the id of the view being
                // replaced.
                if (string.IsNullOrEmpty(_currentCompositeViewId))
                {
                    _compositeView.CompositeViewId = Guid.NewGuid().ToString();
                }
                else
                {
                    _compositeView.CompositeViewId = _currentCompositeViewId;
                }

                _compositeView.CreatedDate = DateTime.UtcNow;
                _compositeView.ModifiedDate = DateTime.UtcNow;
                _compositeView.ImageFile = _dbImagePath;
                _compositeView.ImageHeight = _localImage.Height;
                _compositeView.ImageWidth = _localImage.Width;
                _compositeView.ModifiedDate = DateTime.UtcNow;
                // New and updated records are both marked with the Pending object status id.
                _compositeView.ObjectStatusId = _enumMappingService.GuessObjectStatusIdFromEnum(ObjectStatus.Pending);
                _compositeView.OrganizationId =
                                   _currentUser.OrganizationId;
                _localImage.Dispose();
                return _compositeView;
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in CreateCompositeViewModel", ex);
                // Null tells OnUpload to show the failure message and close.
                return null;
            }
        }

        /// <summary>
        /// Order matters here: _dbImagePath must be set before CreateCompositeViewModel runs,
        /// because the record copies it, and ImagePath must still point at the picked file for the
        /// size read.
        /// </summary>
        protected virtual void OnUpload(object obj)
        {
            try
            {
                // in event of valid input into image configurenfo modle and on file
                // open, upload file to filedirectory then perform database ops
                IsImageAdded = true;
                // A new GUID folder per upload keeps files with the same name from overwriting one
                // another.
                var directoryName = Guid.NewGuid().ToString();
                var fileName = FileUtils.GetFileName(ImagePath);

                var clientUploadImageFileDirectory = Path.Combine(FileUtils.GetAssetLocation(_currentUser.Email), directoryName);
                FileUtils.CreateDirectory(clientUploadImageFileDirectory);

                // this should be a relative path to be saved into db
                _dbImagePath = Path.Combine(directoryName, fileName);
                // Stored with forward slashes, so a combined Windows path such as <guid>\pump.jpg
                // is saved as <guid>/pump.jpg.
                _dbImagePath = _dbImagePath.Replace("\\", "/");

                // join full image file path
                string fullClientUploadImageFilePath = Path.Combine(clientUploadImageFileDirectory, Path.GetFileName(ImagePath));

                // Copies the picked file into the new folder, overwriting any file of the same
                // name there.
                FileUtils.CopyAndOverwrite(ImagePath, fullClientUploadImageFilePath,true);

                // Clears a read-only flag the copy may carry over from the source file.
                FileUtils.RemoveReadOnlyAttribute(fullClientUploadImageFilePath);

                // save copy to the image file in local image
                _compositeModel = CreateCompositeViewModel();

                // On failure the user sees a message and the dialog closes with no database write;
                // the copied file stays in its folder.
                if(_compositeModel == null)
                {
                    _appMsgService.Show(LanguageLookup.GetString("ASSET_IMAGE_UPLOAD_FAILURE_MESSAGE"), LanguageLookup.GetString("STR_ERROR"), MessageButton.OKCancel, MessageImage.None);
                    // close assoc. window and return
                    OnCancel(null);
                    return;
                }
                // set local filed path
                _compositeModel.LocalImagePath = fullClientUploadImageFilePath;

                // With no asset id nothing is saved here, but the caller can still read the built
                // record through CompositeModel.
                if (!string.IsNullOrEmpty(_assetId))
                {                    
                    //save to the DB
                    if (string.IsNullOrEmpty(_currentCompositeViewId))
                    {
                        _assetService.AddDbChangesOnAssetImageUpload(_compositeModel, _assetId);
                    }
                    else
                    {
                        _assetService.UpdateDbChangesOnAssetImageUpload(_compositeModel, _assetId);
                    }
                }

                // Closes after the save, or right after building the record when there is no asset
                // id.
                CloseViewModel(true);
            }
            catch (Exception ex)
            {
                // Any exception from the file or database steps is logged and swallowed, and the
                // dialog stays open.
                ZenmeRexLogger.Logger.LogException("Exception in AssetImageUploadViewModel:OnUpload", ex);
            }
        }

        private void OnCancel(object obj)
        {
            // Passes true just as a successful upload does, so the close result alone does not
            // show whether anything was uploaded.
            CloseViewModel(true);
        }

        /// <summary>
        /// Upload is allowed only once a file path has been picked.
        /// </summary>
        private bool CanUploadExecute(object obj)
        {
            if (string.IsNullOrEmpty(ImagePath))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// The title follows the mode: the upload-new text when no view id was given, the update
        /// text otherwise.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                if (string.IsNullOrEmpty(_currentCompositeViewId))
                {
                    return LanguageLookup.GetString("UPLOAD_NEW_IMAGE");
                }
                else
                {
                    return LanguageLookup.GetString("UPDATE_IMAGE");
                }
            }
        }

        public ICompositeView CompositeModel
        {
            get
            {
                return _compositeModel;
            }
        }

        /// <summary>
        /// OnUpload sets this to true before any file or database step, so it stays true even when
        /// that upload fails.
        /// </summary>
        public bool IsImageAdded { get; set; }

        public string AssetId => _assetId;
        #endregion
    }
}
