/*
 * Runs a fixed six-step tour of the assets tab, stepped with Previous and Next and closed with
 * Done, or with Enter on the last step. The constructor builds the localized steps and selects the
 * first one. Every change of CoachMarkSelectedItem recomputes IsFirstItemSelected and
 * IsLastItemSelected from the item's index. The Previous, Next and Enter commands check those
 * flags before acting. The selected item is the only navigation state, so the list must exist
 * before anything is selected.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// Asset Coach Mark ViewModel used for navigating the asset coach marks
    /// </summary>
    public class AssetTabCoachMarkControlViewModel : ZenmeRexCatelViewModelBase
    {
        #region properties
        /// <summary>
        /// Property used to Bind list to coach mark Control
        /// </summary>
        public ObservableCollection<IAssetCoachMarkInfo> CoachMarksList { get; set; }

        /// <summary>
        /// Backing field for the current step. Set it only through CoachMarkSelectedItem so that
        /// the first/last flags stay in step with it.
        /// </summary>
        private IAssetCoachMarkInfo coachMarkSelectedItem;

        /// <summary>
        /// Bound to the Enter key. Unlike Done, it only closes the tour from the final step.
        /// </summary>
        public ICommand EnterCommand { get; }

        /// <summary>
        /// property used for get selected Coach mark Marks item
        /// </summary>
        public IAssetCoachMarkInfo CoachMarkSelectedItem
        {
            get
            {
                return coachMarkSelectedItem;
            }
            set
            {
                // The field is assigned before the flags are updated, because
                // UpdatePreviousNextButtonBasedOnIndex looks up the index of CoachMarkSelectedItem
                // and must see the new item.
                coachMarkSelectedItem = value;
                UpdatePreviousNextButtonBasedOnIndex();
                RaisePropertyChanged("CoachMarkSelectedItem");
            }
        }
        /// <summary>
        /// Property used for Previous Command
        /// </summary>
        public ICommand PreviousCommand { get; }
        /// <summary>
        /// property used for NextCoomand View Model.
        /// </summary>
        public ICommand NextCommand { get; }
        /// <summary>
        /// Property used for Done command
        /// </summary>
        public ICommand DoneCommand { get; }

        /// <summary>
        /// Starts true to match the first step, which the constructor selects.
        /// </summary>
        private bool isFirstItemSelected = true;
        // If First Item is seleted
        public bool IsFirstItemSelected
        {
            get
            {
                return isFirstItemSelected;
            }
            set
            {
                isFirstItemSelected = value;
                RaisePropertyChanged("IsFirstItemSelected");
            }
        }
        //  If last item is selected
        private bool isLastItemSelected = false;
        public bool IsLastItemSelected
        {
            get
            {
                return isLastItemSelected;
            }
            set
            {
                isLastItemSelected = value;
                RaisePropertyChanged("IsLastItemSelected");
            }
        }

        #endregion

        #region Constructor

        public AssetTabCoachMarkControlViewModel() : base()
        {
            PreviousCommand = new RelayCommand(PreviousCommandMethod);
            NextCommand = new RelayCommand(NextCommandMethod);
            DoneCommand = new RelayCommand(DoneCommandMethod);
            EnterCommand = new RelayCommand(EnterCommandMethod);
            // Runs after the commands exist. It fills CoachMarksList and selects index 0, and that
            // selection sets IsFirstItemSelected true and IsLastItemSelected false through the
            // setter.
            GetCoachMarksDetails();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// used to Update Previous and Next buttons based on Index
        /// </summary>
        private void UpdatePreviousNextButtonBasedOnIndex()
        {
            // IndexOf returns -1 for null or for an item that is not in the list. That case falls
            // to the last branch and clears both flags. With the six built-in steps, index 0 marks
            // the first step and index 5 (Count 6 minus 1) marks the last.
            var currentIndex = CoachMarksList.IndexOf(CoachMarkSelectedItem);
            if (currentIndex == 0)
            {
                IsFirstItemSelected = true;
                IsLastItemSelected = false;
            }
            else if (currentIndex == CoachMarksList.Count - 1)
            {
                IsFirstItemSelected = false;
                IsLastItemSelected = true;
            }
            else
            {
                IsLastItemSelected = false;
                IsFirstItemSelected = false;
            }
        }

        /// <summary>
        /// Used to Add Coach Marks
        /// </summary>
        private void GetCoachMarksDetails()
        {
            // The steps are collected in order; their order here is the order of the tour. Each
            // step pairs a localized header and detail with an image pack URI from the
            // user-controls assembly.
            List<IAssetCoachMarkInfo> _coachMarksList = new List<IAssetCoachMarkInfo>();
            _coachMarksList.Add(new AssetCoachMarkInfo()
            {
                CoachMarkHeader = LanguageLookup.GetString("WELCOME_ASSETS"),
                CoachMarkDetail = LanguageLookup.GetString("WELCOME_ASSETS_COACHMARK"),
                CoachMarkImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/AssetWelcomeCoachMark.png"
            });
            _coachMarksList.Add(new AssetCoachMarkInfo()
            {
                CoachMarkHeader = LanguageLookup.GetString("ASSETS_TREE"),
                CoachMarkDetail = LanguageLookup.GetString("ASSETS_TREE_COACHMARK"),
                CoachMarkImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/AssetsTreeCoachMark.png"
            });
            _coachMarksList.Add(new AssetCoachMarkInfo()
            {
                CoachMarkHeader = LanguageLookup.GetString("ADD_ASSET_GROUP"),
                CoachMarkDetail = LanguageLookup.GetString("ADD_ASSET_GROUP_COACHMARK"),
                CoachMarkImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/AssetAddGroupCoachMark.png"
            });
            _coachMarksList.Add(new AssetCoachMarkInfo()
            {
                CoachMarkHeader = LanguageLookup.GetString("ASSET_LIST"),
                CoachMarkDetail = LanguageLookup.GetString("ASSET_LIST_COACHMARK"),
                CoachMarkImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/AssetsListCoachMark.png"
            });
            _coachMarksList.Add(new AssetCoachMarkInfo()
            {
                CoachMarkHeader = LanguageLookup.GetString("ASSETS_DETAILS"),
                CoachMarkDetail = LanguageLookup.GetString("ASSETS_DETAILS_COACHMARK"),
                CoachMarkImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/AssetDetailCoachMark.png"
            });
            _coachMarksList.Add(new AssetCoachMarkInfo()
            {
                CoachMarkHeader = LanguageLookup.GetString("ADD_ASSET"),
                CoachMarkDetail = LanguageLookup.GetString("ADD_ASSET_COACHMARK"),
                CoachMarkImagePath = "/ZenmeRex.UserControls;component/Themes/Icons/Assets/AssetAddCoachMark.png"
            });
            // The collection has to be assigned before the selection below. The selection setter
            // calls IndexOf on CoachMarksList and would fail on a null list.
            CoachMarksList = new ObservableCollection<IAssetCoachMarkInfo>(_coachMarksList);
            // Selecting through the property, not the field, raises change notification and sets
            // the first/last flags.
            CoachMarkSelectedItem = CoachMarksList[0];
        }
        /// <summary>
        /// Used to perform Previous operation on View Model
        /// </summary>
        private void PreviousCommandMethod(object obj)
        {
            // The flag blocks the move on step one. The index check also stops a move when the
            // selection is not found (-1). For example, from index 3 the selection moves to index
            // 2.
            if (!IsFirstItemSelected)
            {
                var currentIndex = CoachMarksList.IndexOf(CoachMarkSelectedItem);
                if (currentIndex > 0)
                {
                    CoachMarkSelectedItem = CoachMarksList[currentIndex - 1];
                }
            }
        }
        /// <summary>
        ///  Used to Perform operation on ViewModel For Next Button
        /// </summary>
        private void NextCommandMethod(object obj)
        {
            // Mirrors Previous. On the last step (index 5 of 6) the flag blocks the move;
            // otherwise, for example, index 2 moves to index 3, and the setter refreshes the
            // flags.
            if (!IsLastItemSelected)
            {
                var currentIndex = CoachMarksList.IndexOf(CoachMarkSelectedItem);
                if (currentIndex < CoachMarksList.Count - 1)
                {
                    CoachMarkSelectedItem = CoachMarksList[currentIndex + 1];
                }
            }
        }
        /// <summary>
        ///  DoneCommandMethod is used as End Button View Model
        /// </summary>
        private void DoneCommandMethod(object obj)
        {
            //Used to close the coach marks
            CloseViewModel(true);
        }

        /// <summary>
        /// Enter on any earlier step is ignored. It closes with the same result as Done only once
        /// the last step is showing.
        /// </summary>
        private void EnterCommandMethod(object obj)
        {
            if(IsLastItemSelected)
                CloseViewModel(true);
        }

        #endregion
    }
}
