/*
 * Mutable record of one asset entry, holding four string ids and the IsExpandable and IsSelected
 * flags, each property reading and writing its own private field. It can be built empty and filled
 * through the setters, or filled at once through the six-argument constructor.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class InspectionRoundAssetMapModel : IInspectionRoundAssetMapModel
    {
        private string _id;
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _parentId;
        public string ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }

        private string _assetId;
        public string AssetId
        {
            get { return _assetId; }
            set { _assetId = value; }
        }

        private bool _isExpandable;
        public bool IsExpandable
        {
            get { return _isExpandable; }
            set { _isExpandable = value; }
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        private string _assetContainerId;
        public string AssetContainerId
        {
            get { return _assetContainerId; }
            set { _assetContainerId = value; }
        }

        public InspectionRoundAssetMapModel() { }

        /// <summary>
        /// Assigns each argument to its matching field; nothing is checked, so null or empty ids
        /// are stored exactly as passed.
        /// </summary>
        public InspectionRoundAssetMapModel(string id, string parentId, string assetId, bool isExpandable, bool isSelected, string assetContainerId)
        {
            _id = id;
            _parentId = parentId;
            _assetId = assetId;
            _isExpandable = isExpandable;
            _isSelected = isSelected;
            _assetContainerId = assetContainerId;
        }
    }
}
