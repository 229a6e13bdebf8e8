/*
 * Renames an asset image file inside its folder and records the new relative path through the
 * asset service. The constructor seeds ImageName from the image view model's description and
 * resolves its services from the service locator. RenameCommand can run only while ImageName has
 * non-whitespace text. OnRename copies the file to the new name, updates the database, deletes the
 * old file and sets IsRenamePerformed. The finally block then closes the view model, whether the
 * rename finished, returned early or caught an exception.
 */
using System;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.Assets.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.Utils;
using System.IO;
using System.Linq;
using Catel.IoC;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Logger;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.AssetCrud
{
    /// <summary>
    /// ViewModel class for asset image rename.
    /// </summary>
    public class AssetImageRenameViewModel : ZenmeRexCatelViewModelBase
    {
        private readonly IAssetService _assetService;
        private readonly IApplicationAuthenticationProvider _authprovider;
        private readonly AssetImageViewModel _imageVm;

        private void OnCancel(object obj)
        {
            CloseViewModel(true);
        }

        private void OnRename(object obj)
        {
            try
            {
                string sourcePath = Path.Combine(_imageVm.FolderPath, _imageVm.AssetDescription );
                string destinationPath = Path.Combine(_imageVm.FolderPath, ImageName);

                // An unchanged name, or a name already used by another file in the folder, ends
                // the rename without changes. The finally block still closes the dialog, and
                // IsRenamePerformed stays false.
                if (string.Compare(sourcePath, destinationPath, StringComparison.InvariantCulture) == 0)
                {
                    //No change in file name
                    return;
                }

                if (FileUtils.FileExists(destinationPath))
                {
                    //Another file already has the new name
                    return;
                }

                if (FileUtils.FileExists(sourcePath))
                {
                    FileUtils.CopyAndOverwrite(sourcePath, destinationPath, true);
                }

                // The stored path is the part of destinationPath after the Assets folder and the
                // current user's email segment, with backslashes turned into forward slashes. For
                // example, ...\Assets\<email>\site\pic.png becomes site/pic.png.
                string openTag = "Assets" + @"\" + _authprovider.CurrentUser.Email + @"\";
                string newImagePath = destinationPath.Substring(destinationPath.IndexOf(openTag, StringComparison.Ordinal) + openTag.Count());
                newImagePath = newImagePath.Replace(@"\", "/");
                _assetService.UpdateDbChangesOnAssetImageRename(newImagePath, _imageVm.CompositeViewId, _imageVm.AssetId);
                FileUtils.DeleteFile(sourcePath);
                IsRenamePerformed = true;
            }
            catch (Exception ex)
            {
                // Any failure is logged and not rethrown. IsRenamePerformed is set as the last
                // step of the try block, so it stays false whenever an exception occurs.
                ZenmeRexLogger.Logger.LogException("Exception in OnRename", ex);
            }
            finally
            {
                CloseViewModel(true);
            }
        }

        private bool CanRenameExecute(object obj)
        {
            if (string.IsNullOrEmpty(ImageName) || string.IsNullOrWhiteSpace(ImageName))
            {
                return false;
            }

            return true;
        }

        public AssetImageRenameViewModel(AssetImageViewModel imageVm) : base(null)
        {
            _imageVm = imageVm;
            ImageName = imageVm.AssetDescription;
            RenameCommand = new RelayCommand(OnRename, CanRenameExecute);
            CancelCommand = new RelayCommand(OnCancel);
            _assetService = this.GetServiceLocator()?.ResolveType<IAssetService>();
            _authprovider = this.GetServiceLocator()?.ResolveType<IApplicationAuthenticationProvider>();
        }

        #region Properties

        private string _imageName;
        public string ImageName
        {
            get
            {
                return _imageName;
            }
            set
            {
                _imageName = value;
                RaisePropertyChanged("ImageName");
            }
        }

        //Used for property mapping.
        public ICommand RenameCommand { get; }

        public ICommand CancelCommand { get; }

        public bool IsRenamePerformed { get; set; }
        #endregion Properties
    }
}
