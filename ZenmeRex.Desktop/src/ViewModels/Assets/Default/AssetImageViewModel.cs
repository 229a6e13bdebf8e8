/*
 * Holds one asset image for display. The constructor turns a stored relative preview path into a
 * full file path under the current user's asset location, then derives the folder path and the
 * displayed description from that full path. The context menu command is enabled only while
 * ContextMenuDotVisibility is true, and the property raises change notification so the dot can be
 * hidden per item.
 */
#region

using System.Windows;
using System.Windows.Input;
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;

#endregion

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetImageViewModel : ZenmeRexViewModelBase
    {
        #region Fields

        private readonly IApplicationAuthenticationProvider _authProvider;
        private string _assetPreview;
        private string _assetDescription;
        /// <summary>
        /// Starts true, so every item has an enabled context menu unless a caller turns it off.
        /// </summary>
        private bool _contextMenudotVisibility = true;

        #endregion

        #region Constructor
        public AssetImageViewModel(string assetDescription, string assetPreview, string compositeViewId, string assetId)
        {
            CompositeViewId = compositeViewId;
            AssetId = assetId;
            // The provider must be resolved before the user's asset location is looked up two
            // lines below, because that lookup reads the current user's email.
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();

            // Separators are normalised to backslashes before combining, so "photos/a.jpg" becomes
            // "photos\a.jpg".
            assetPreview = assetPreview.Replace(@"/", @"\");
            // This requires a signed-in user, since CurrentUser.Email is read directly.
            string userFileLocation = FileUtils.GetAssetLocation(_authProvider.CurrentUser.Email);
            // If the preview path is already absolute, Path.Combine returns it unchanged and the
            // user location is dropped.
            AssetPreview = System.IO.Path.Combine(userFileLocation, assetPreview);
            FolderPath = FileUtils.GetDirectoryName(AssetPreview);
            // The description comes from the file-name part of the full preview path as FileUtils
            // returns it, not from the constructor's first argument.
            AssetDescription = FileUtils.GetFileName(AssetPreview);

            // Whether the command can run is re-evaluated from ContextMenuDotVisibility, so an
            // item created with the dot hidden has a disabled menu.
            ContextMenuCommand = new RelayCommand(ContextMenuExecute, param => CanContextMenuExecute());
        }
        #endregion

        #region Properties
        public string AssetDescription
        {
            get
            {
                return _assetDescription;
            }

            set
            {
                _assetDescription = value;
                RaisePropertyChanged(nameof(AssetDescription));
            }
        }

        public string AssetPreview
        {
            get
            {
                return _assetPreview;
            }
            set
            {
                _assetPreview = value;
                RaisePropertyChanged(nameof(AssetPreview));
            }
        }
        public string CompositeViewId { get; set; }

        public string AssetId { get; set; }
        public string FolderPath { get; set; }
        public bool ContextMenuDotVisibility
        {
            get
            {
                return _contextMenudotVisibility;
            }
            set
            {
                _contextMenudotVisibility = value;
                RaisePropertyChanged(nameof(ContextMenuDotVisibility));
            }
        }
        public ICommand ContextMenuCommand { get; }

        bool CanContextMenuExecute()
        {
            if (ContextMenuDotVisibility)
            {
                return true;
            }
            return false;
        }

        void ContextMenuExecute(object obj)
        {
        }
        #endregion
    }
}
