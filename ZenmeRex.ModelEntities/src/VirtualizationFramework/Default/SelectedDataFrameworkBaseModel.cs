namespace ZenmeRex.ModelEntities.VirtualizationFramework.Default
{
    /// <summary>
    /// Selected asset row that adds the serial number, default composite view id and asset type id
    /// to the base id and name.
    /// </summary>
    public class InspectionRoundSelectedAssetModel : SelectedDataFrameworkBaseModel, IInspectionRoundSelectedAssetModel
    {
        public InspectionRoundSelectedAssetModel() { }

        public string SerialNumber { get; set; }

        public string DefaultCompositeViewId { get; set; }

        public string AssetTypeId { get; set; }
    }

    /// <summary>
    /// Holds the id and name of a selected item; Dispose does nothing except call the OnDispose
    /// hook.
    /// </summary>
    public class SelectedDataFrameworkBaseModel : ISelectedDataFrameworkBaseModel
    {
        public SelectedDataFrameworkBaseModel() { }

        #region "Pub. Props."

        /// <summary>
        /// Gets or sets the selected asset id.
        /// </summary>
        public string SelectedItemId { get; set; }

        /// <summary>
        /// Gets or sets the selected asset name.
        /// </summary>
        public string SelectedItemName { get; set; }

        #endregion

        #region "Pub. Methods"
        /// <summary>
        /// Disposes the model.
        /// </summary>
        public void Dispose()
        {
            // Derived classes release their own resources by overriding OnDispose; this base keeps
            // no state that needs cleanup.
            this.OnDispose();
        }

        #endregion

        #region "Virtual Methods"

        /// <summary>
        /// OnDispose when called works as a hook to any further function
        /// </summary>
        protected virtual void OnDispose()
        {
        }
        #endregion
    }
}
