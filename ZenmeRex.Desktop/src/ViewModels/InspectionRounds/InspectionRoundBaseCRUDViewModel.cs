/*
 * Composes the header, asset and measurement view models of an inspection round into one view
 * model. The header's back-button event is re-raised as this class's InspectionBackButtonEvent.
 * Asset and test point edits are forwarded to the asset child. The forwarding methods need the
 * asset child, and only the three-argument constructor sets it.
 */
using System;
using System.Collections.Generic;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class InspectionRoundBaseCRUDViewModel : ZenmeRexViewModelBase, IInspectionRoundBaseCRUDViewModel, IDisposable
    {
        #region Members

        private IInspectionRoundBaseHeaderInfoViewModel _inspectionRoundHeaderInfoViewModel = null;
        private IInspectionRoundBaseAssetInfoViewModel _inspectionRoundAssetInfoViewModel = null;
        private IInspectionRoundBaseMeasurementInfoViewModel _inspectionRoundMeasurementInfoViewModel = null;

        #endregion

        #region Events
        /// <summary>
        /// Relays the header's back event to whoever subscribed to this view model.
        /// </summary>
        void InspectionRoundBaseHeaderInfoViewModel_InspectionBackButtonEvent()
        {
            InspectionBackButtonEvent?.Invoke();
        }
        #endregion

        /// <summary>
        /// Do not use explicitly. Only for IoC
        /// </summary>
        public InspectionRoundBaseCRUDViewModel()
        {
        }

        /// <summary>
        /// Subscribes to the header's back event, so OnDispose must remove that handler again.
        /// </summary>
        public InspectionRoundBaseCRUDViewModel(
            IInspectionRoundBaseHeaderInfoViewModel inspectionRoundBaseHeaderInfoViewModel, 
            IInspectionRoundBaseAssetInfoViewModel inspectionRoundBaseAssetInfoViewModel, 
            IInspectionRoundBaseMeasurementInfoViewModel inspectionRoundBaseMeasurementInfoViewModel)
        {
            //header
            _inspectionRoundHeaderInfoViewModel = inspectionRoundBaseHeaderInfoViewModel;
            _inspectionRoundHeaderInfoViewModel.InspectionBackButtonEvent += InspectionRoundBaseHeaderInfoViewModel_InspectionBackButtonEvent;

            //asset info
            _inspectionRoundAssetInfoViewModel = inspectionRoundBaseAssetInfoViewModel;

            //measurement info
            _inspectionRoundMeasurementInfoViewModel = inspectionRoundBaseMeasurementInfoViewModel;
        }

        public IInspectionRoundBaseHeaderInfoViewModel InspectionRoundHeaderInfoViewModel => _inspectionRoundHeaderInfoViewModel;

        public IInspectionRoundBaseAssetInfoViewModel InspectionRoundAssetInfoViewModel => _inspectionRoundAssetInfoViewModel;

        public IInspectionRoundBaseMeasurementInfoViewModel InspectionRoundMeasurementInfoViewModel => _inspectionRoundMeasurementInfoViewModel;

        public event InspectionBackButtonClick InspectionBackButtonEvent;

        /// <summary>
        /// Passes the call to the asset view model, whose virtual hook decides what actually
        /// happens.
        /// </summary>
        public void UpdateAssetDetails(string assetId, string assetName)
        {
            this._inspectionRoundAssetInfoViewModel.UpdateAssetDetails(assetId, assetName);
        }
        public void DeleteSelectedAssets(List<string> assetIds)
        {
            this._inspectionRoundAssetInfoViewModel.DeleteSelectedAssets(assetIds);
        }
        public void UpdateTestPointDetails(string assetId, string testPointId, string testPointName)
        {
            this._inspectionRoundAssetInfoViewModel.UpdateTestPointDetails(assetId, testPointId, testPointName);
        }
        public void DeleteSelectedTestPoint(string assetId, string testPointId)
        {
            this._inspectionRoundAssetInfoViewModel.DeleteSelectedTestPoint(assetId, testPointId);
        }

        /// <summary>
        /// Removes the handler added in the constructor; otherwise the header's event would keep a
        /// reference to this instance.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            if (_inspectionRoundHeaderInfoViewModel != null)
            {
                _inspectionRoundHeaderInfoViewModel.InspectionBackButtonEvent -= InspectionRoundBaseHeaderInfoViewModel_InspectionBackButtonEvent;
            }
        }
    }
}
