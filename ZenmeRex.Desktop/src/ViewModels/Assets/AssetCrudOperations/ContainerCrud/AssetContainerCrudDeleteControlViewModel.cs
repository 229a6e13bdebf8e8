/*
 * Confirms and deletes a container together with every container beneath it. The constructor
 * builds title and header texts for either a subgroup or a group. On delete, it walks the child
 * containers depth first. For each container it updates the database for that container's assets
 * and then marks the container as deleted. After that it raises a confirmation message and closes.
 */
using ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud.Interface;
using ZenmeRex.ModelEntities;
using System.Collections.Generic;
using System.Windows.Input;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.AssetCrudOperations.ContainerCrud
{
    public class AssetContainerCrudDeleteControlViewModel : AssetContainerCrudBaseViewModel, IAssetContainerCrudDeleteControlViewModel
    {
        #region private members

        private readonly string currentNodeName;

        #endregion private members

        #region Public Members


        /// <summary>
        /// isSubGroup only decides which title and header label to show. The delete logic is the
        /// same for both.
        /// </summary>
        public AssetContainerCrudDeleteControlViewModel(string name, string opId, bool isSubGroup) : base(name, opId)
        {
            currentNodeName = name;
            CancelCommand = new RelayCommand(OnCancelClik);
            DeleteCommand = new RelayCommand(OnDeleteClick);
            prepareHeaderTexts(isSubGroup);
        }

        #endregion Public Members
        
        #region Presentation Members

        public string WindowTitle { get; set; }

        public string HeaderText { get; set; }

        public string SubHeaderText2 { get; set; }
        public string SubHeaderText3 { get; set; }
        public string SubHeaderText1 { get; set; }
        public ICommand CancelCommand { get; }

        public ICommand DeleteCommand { get; }
        #endregion Presentation Members

        #region Private Methods


        /// <summary>
        /// Both modes use the same confirmation prefix and differ only in the label. For a subgroup
        /// named Pumps, the header is the prefix, then the subgroup label, then "Pumps"? in quotes.
        /// The three sub-header lines are the same in both modes.
        /// </summary>
        private void prepareHeaderTexts(bool isSubGroup)
        {
            if (isSubGroup)
            {
                WindowTitle = LanguageLookup.GetString("DELETE_SUBGROUP");
                HeaderText = LanguageLookup.GetString("DELETE_SUBGROUP_CONFIRMATION")
                    + LanguageLookup.GetString("SUBGROUP") + " \"" + currentNodeName + "\"?";

            }
            else
            {
                WindowTitle = LanguageLookup.GetString("DELETE_ASSET_GROUP");
                HeaderText = LanguageLookup.GetString("DELETE_SUBGROUP_CONFIRMATION") +
                    LanguageLookup.GetString("GROUP") + " \"" + currentNodeName + "\"?";
            }
            SubHeaderText1 = LanguageLookup.GetString("DELETE_SUBGROUP_CONFIRMATION_LONGTEXT1");
            SubHeaderText2 = LanguageLookup.GetString("DELETE_SUBGROUP_CONFIRMATION_LONGTEXT2");
            SubHeaderText3 = LanguageLookup.GetString("DELETE_SUBGROUP_CONFIRMATION_LONGTEXT3");
        }
        /// <summary>
        /// The subtree is processed first, then IsSavePerformed is set and the selected container
        /// is handled again, and then the message is raised. Nothing here catches a service
        /// exception, so the dialog would stay open if one were thrown.
        /// </summary>
        private void OnDeleteClick(object obj)
        {
            GetRecursiveContainerChildrens(_currentopId);
            IsSavePerformed = true;
            MarkDeletedForGivenContainer(_currentopId);
            string confirmationText = currentNodeName +" "+ LanguageLookup.GetString("HAS_BEEN_DELETED");
            RaiseConfirmationEvent(confirmationText);
            CloseViewModel(true);
        }

        /// <summary>
        /// Post-order walk: each child subtree is finished before its parent is marked. For
        /// container A with children B and C, where B has child D, the order is D, B, C, A. A
        /// container with no children is marked straight away.
        /// </summary>
        private void GetRecursiveContainerChildrens(string contId)
        {
            List<string> childrenIds = _assetService.GetChildrenContainerIds(contId);

            if (childrenIds.Count == 0)
            {
                MarkDeletedForGivenContainer(contId);
                return;
            }

            foreach (string item in childrenIds)
            {
                GetRecursiveContainerChildrens(item);
            }

            MarkDeletedForGivenContainer(contId);
        }

        /// <summary>
        /// Hands the container's asset ids to UpdateDbOnDeleteAssets first and only then marks the
        /// container itself as deleted.
        /// </summary>
        private void MarkDeletedForGivenContainer(string id)
        {
            List<string> assetIds = _assetService.GetAssetIdListForContainer(id);
            _assetService.UpdateDbOnDeleteAssets(assetIds);
            _assetService.MarkDeletedForContainerIds(new List<string>() { id });
        }

        private void OnCancelClik(object obj)
        {
            CloseViewModel(true);
        }
        #endregion Private Methods
    }
}
