/*
 * Represents the asset hierarchy as a tree of nodes, each with a properties view model for its
 * icon and description, a parent link and an observable list of children. PopulateChildren builds
 * the whole tree at once from a flat asset list by matching each ParentAssetId to a node's
 * AssetId, recursing down every level. Add and AddChildren later merge further assets into the
 * existing tree and replace any node with the same AssetId, making each collection change through
 * the application dispatcher.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Catel.MVVM;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;
using System.Xml.Serialization;
using Catel.IoC;
using Catel.IO;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetTestPointViewModel : ZenmeRexViewModelBase, IAssetTestPointViewModel
    {
        #region Fields
        bool _isSelected;
        /// <summary>
        /// Exposed unchanged through Children; AddChildren also edits another node's list through
        /// this field directly.
        /// </summary>
        private readonly ObservableCollection<AssetTestPointViewModel> _children = new ObservableCollection<AssetTestPointViewModel>();

        bool _isRootNode;
        private double _disabledMenuHeight;
        #endregion
        #region Constructors
        /// <summary>
        /// Only a null ParentAssetId marks a root, which gets a DisabledMenuHeight of 0; any other
        /// value, including an empty string, gives 28.
        /// </summary>
        public AssetTestPointViewModel(IAsset asset, AssetTestPointViewModel parent)
        {
            Parent = parent;
            AssetTestPointPropertiesViewModelInstance = new AssetTestPointPropertiesViewModel(asset.AssetTypeId, asset.AdminDesc);
            if (asset.ParentAssetId == null)
            {
                IsRootNode = true;
                DisabledMenuHeight = 0;
            }
            else
            {
                DisabledMenuHeight = 28;
            }
            AssetId = asset.AssetId;
        }
        /// <summary>
        /// Leaves AssetTestPointPropertiesViewModelInstance null, so setting IsSelected on such a
        /// node skips the icon update.
        /// </summary>
        public AssetTestPointViewModel()
        {

        }
        #endregion
        #region IAssetTestPointViewModel Interface

        public AssetTestPointPropertiesViewModel AssetTestPointPropertiesViewModelInstance { get; set; }

        public ObservableCollection<AssetTestPointViewModel> Children { get { return _children; } }

        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; if (AssetTestPointPropertiesViewModelInstance != null)UpdateImagePath(); } }

        public string ParentAssetId { get; set; }
        public string AssetId { get; set; }

        public AssetTestPointViewModel Parent { get; set; }

        public bool IsRootNode
        {
            get { return _isRootNode; }
            set
            {
                _isRootNode = value;
                RaisePropertyChanged("IsRootNode");
            }
        }

        public double DisabledMenuHeight
        {
            get
            {
                return _disabledMenuHeight;
            }
            set
            {
                _disabledMenuHeight = value;
                RaisePropertyChanged("DisabledMenuHeight");
            }
        }

        #endregion

        #region methods

        protected virtual void UpdateImagePath()
        {
            // If ReadImagePath returns null, the ImagePath setter ignores it and the previous icon
            // stays.
            AssetTestPointPropertiesViewModelInstance.ImagePath = (AssetTestPointPropertiesViewModelInstance)?.ReadImagePath(_isSelected);
        }

        /// <summary>
        /// A null or empty id collects the top-level assets, meaning those with a null or empty
        /// ParentAssetId; any other id collects its direct children. Each new node fills its own
        /// subtree from the full list before it is added. For example, with A having no parent, B
        /// under A and C under B, a call with null adds A, A adds B, and B adds C. Every level
        /// scans the whole list once.
        /// </summary>
        public void PopulateChildren(IList<IAsset> assets, string AssetId)
        {


            IList<IAsset> childrenAsset = null;
            if(!string.IsNullOrEmpty(AssetId))
            {
                childrenAsset = assets.Where(item => !string.IsNullOrEmpty(item.ParentAssetId) && item.ParentAssetId.Equals(AssetId)).ToList();
            }
            else
            {
                childrenAsset = assets.Where(item => string.IsNullOrEmpty(item.ParentAssetId)).ToList();
            }

            if (childrenAsset != null && childrenAsset.Any())
            {
                foreach (IAsset asset in childrenAsset)
                {
                    AssetTestPointViewModel modelAssetTestPoint = new AssetTestPointViewModel(asset, this);
                    modelAssetTestPoint.PopulateChildren(assets, asset.AssetId);
                    _children.Add(modelAssetTestPoint);
                }
            }
        }

        /// <summary>
        /// Assets are handled in list order, so a parent must come before its children. With an
        /// empty tree and the batch B (under A) then A, the call for B finds no children and
        /// returns, so B never appears. A replacing top-level node starts without children, so the
        /// old subtree under that id is dropped.
        /// </summary>
        public async Task Add(IList<IAsset> assetTestPoints)
        {
            foreach (IAsset assetTestPoint in assetTestPoints)
            {
                if (string.IsNullOrEmpty(assetTestPoint.ParentAssetId))
                {
                    AssetTestPointViewModel topViewModel = new AssetTestPointViewModel(assetTestPoint, this);
                    // Invoke runs synchronously on the UI thread, which WPF requires for changes
                    // to a bound ObservableCollection.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        foreach (AssetTestPointViewModel existing in _children.Where(item => item.AssetId == topViewModel.AssetId).ToList())
                        {
                            _children.Remove(existing);
                        }
                        _children.Add(topViewModel);
                    });
                    continue;
                }
                await AddChildren(_children, assetTestPoint, assetTestPoint.DataStatus);
            }
        }

        /// <summary>
        /// Searches depth first for the node whose AssetId equals the asset's ParentAssetId; a
        /// matching node is not searched further. An empty list returns at once, which ends the
        /// recursion at leaves. Exceptions are logged and swallowed, so Add goes on with the next
        /// asset.
        /// </summary>
        public async Task AddChildren(ObservableCollection<AssetTestPointViewModel> children, IAsset asset, LocalDataStatus dataStatus)
        {
            try
            {
                if (children.Count == 0)
                {
                    return;
                }

                // Iterates over a copy so the loop is unaffected by changes to the live
                // collection.
                List<AssetTestPointViewModel> assetTestPoints = new List<AssetTestPointViewModel>(children);
                foreach (AssetTestPointViewModel child in assetTestPoints)
                {
                    if (child.AssetId == asset.ParentAssetId)
                    {
                        AssetTestPointViewModel assetViewModel = new AssetTestPointViewModel(asset, this);
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // Removes every existing child with the same id, then appends the new
                            // node at the end.
                            foreach (AssetTestPointViewModel predicateAsset in new ObservableCollection<AssetTestPointViewModel>(child._children))
                            {
                                if (predicateAsset.AssetId == assetViewModel.AssetId)
                                {
                                    child._children.Remove(predicateAsset);
                                }
                            }
                            child._children.Add(assetViewModel);
                        });

                    }
                    else
                    {
                        await child.AddChildren(child.Children, asset, dataStatus);
                    }
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogException("Exception in AddChildren", ex);
            }
        }

        #endregion
    }
}
