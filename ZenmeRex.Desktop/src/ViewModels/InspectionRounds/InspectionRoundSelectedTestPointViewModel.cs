/*
 * Wraps a test point model as a tree node for display. The constructor copies the model's
 * selection flag and builds a child view model for each nested test point, each of which builds
 * its own children, so the whole subtree exists once construction ends. The name is read from and
 * written to the model directly.
 */
using System;
using System.Collections.ObjectModel;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class InspectionRoundSelectedTestPointViewModel : ZenmeRexViewModelBase, IInspectionRoundSelectedTestPointViewModel
    {
        #region Private Class members
        private IIRTestPoint _testPoint;
        private ObservableCollection<InspectionRoundSelectedTestPointViewModel> _assetTestPoints;
        /// <summary>
        /// Copied from the model at construction. The setter changes only this field, does not
        /// update the model and raises no change notification.
        /// </summary>
        private bool _isSelected;
        #endregion

        #region Private Methods
        /// <summary>
        /// Populates the Children
        /// </summary>
        void PopulateChildren()
        {
            // Each child builds its own children in turn. The recursion stops at test points whose
            // SelectedTestPoints list is empty.
            foreach (var child in _testPoint.SelectedTestPoints)
            {
                InspectionRoundSelectedTestPointViewModel item = new InspectionRoundSelectedTestPointViewModel(child);
                this.AssetTestPoints.Add(item);
            }
        }
        #endregion

        #region Constructors
        public InspectionRoundSelectedTestPointViewModel(IIRTestPoint testPoint)
        {
            _testPoint = testPoint;
            _isSelected = _testPoint.IsSelected;

            // The collection must exist before PopulateChildren adds to it.
            AssetTestPoints = new ObservableCollection<InspectionRoundSelectedTestPointViewModel>();
            ImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/test-point@2x.png";
            PopulateChildren();
        }

        #endregion

        #region Public Methods
        public bool IsSelected
        {
            get => _isSelected;
            set => _isSelected = value;
        }
        /// <summary>
        /// Gets or Sets the Image Path based on Type
        /// </summary>
        public object ImagePath { get; set; }

        /// <summary>
        /// Provides the SelectedItemId
        /// </summary>
        public string SelectedItemId => _testPoint.Id;

        /// <summary>
        /// Keeps no copy of the name, so the getter shows whatever the model currently holds.
        /// </summary>
        public string TestPointName
        {
            get => _testPoint.Name;
            set
            {
                _testPoint.Name = value;
                OnPropertyChanged("TestPointName");
            }
        }

        /// <summary>
        /// Gets the Asset test points
        /// </summary>
        public ObservableCollection<InspectionRoundSelectedTestPointViewModel> AssetTestPoints
        {
            get => _assetTestPoints;
            set
            {
                _assetTestPoints = value;
                OnPropertyChanged("AssetTestPoints");
            }
        }

        #endregion
    }
}
