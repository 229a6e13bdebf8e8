using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Assets.Defualt
{
    /// <summary>
    /// Default implementation of <see cref="IAsset"/> asset
    /// Implements the <see cref="ZenmeRex.ModelEntities.Assets.IAsset" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.Assets.IAsset" />
    public class Asset : IAsset
    {
        /// <summary>
        /// All five collections are created here, so the Add methods can append without null
        /// checks. The list properties have public setters. If one is set to null later, the
        /// matching Add method throws on its first item.
        /// </summary>
        public Asset()
        {
            Alarms = new List<IAssetAlarm>();
            CompositeViews = new List<ICompositeView>();
            ViewMarkers = new List<IViewMarker>();
            ToolConfigs = new List<IToolConfig>();
            SubAssets = new List<IAsset>();
        }
        /// <summary>
        /// Gets or sets the administration desc.
        /// </summary>
        /// <value>The administration desc.</value>
        public string AdminDesc { get; set; }

        /// <summary>
        /// Gets or sets the alarms.
        /// </summary>
        /// <value>The alarms.</value>
        public List<IAssetAlarm> Alarms { get; set; }

        /// <summary>
        /// Gets or sets the asset identifier.
        /// </summary>
        /// <value>The asset identifier.</value>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets the asset number.
        /// </summary>
        /// <value>The asset number.</value>
        public long AssetNum { get; set; }

        /// <summary>
        /// Gets or sets the asset severity.
        /// </summary>
        /// <value>The asset severity.</value>
        public IAssetSeverity AssetSeverity { get; set; }

        /// <summary>
        /// Gets or sets the asset severity identifier.
        /// </summary>
        /// <value>The asset severity identifier.</value>
        public string AssetSeverityId { get; set; }

        /// <summary>
        /// Gets or sets the asset type identifier.
        /// </summary>
        /// <value>The asset type identifier.</value>
        public string AssetTypeId { get; set; }

        /// <summary>
        /// Gets or sets the CMMS asset identifier.
        /// </summary>
        /// <value>The CMMS asset identifier.</value>
        public string Cmms_assetId { get; set; }

        /// <summary>
        /// Gets or sets the composite views.
        /// </summary>
        /// <value>The composite views.</value>
        public List<ICompositeView> CompositeViews { get; set; }

        /// <summary>
        /// Gets or sets the container identifier.
        /// </summary>
        /// <value>The container identifier.</value>
        public string ContainerId { get; set; }

        /// <summary>
        /// Gets or sets the crested date.
        /// </summary>
        /// <value>The crested date.</value>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the default composite view identifier.
        /// </summary>
        /// <value>The default composite view identifier.</value>
        public string DefaultCompositeViewId { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>The modified date.</value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the object status.
        /// </summary>
        /// <value>The object status.</value>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Gets or sets the object status identifier.
        /// </summary>
        /// <value>The object status identifier.</value>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>The organization identifier.</value>
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the parent asset identifier.
        /// </summary>
        /// <value>The parent asset identifier.</value>
        public string ParentAssetId { get; set; }

        /// <summary>
        /// Gets or sets the phase number.
        /// </summary>
        /// <value>The phase number.</value>
        public int? PhaseNum { get; set; }

        /// <summary>
        /// Gets or sets the root asset identifier.
        /// </summary>
        /// <value>The root asset identifier.</value>
        public string RootAssetId { get; set; }

        /// <summary>
        /// Gets or sets the sub assets.
        /// </summary>
        /// <value>The sub assets.</value>
        public List<IAsset> SubAssets { get; set; }

        /// <summary>
        /// Gets or sets the tool configs.
        /// </summary>
        /// <value>The tool configs.</value>
        public List<IToolConfig> ToolConfigs { get; set; }

        /// <summary>
        /// Gets or sets the view markers.
        /// </summary>
        /// <value>The view markers.</value>
        public List<IViewMarker> ViewMarkers { get; set; }

        /// <summary>
        /// Gets or sets the image byte array for the asset
        /// </summary>
        /// <value>The preview.</value>
        public byte[] Preview { get; set; }

        /// <summary>
        /// Gets or sets the asset severity color.
        /// </summary>
        /// <value>The asset severity color.</value>
        public AssetSeverityColor AssetSeverityColor { get; set; }

        /// <summary>
        /// Gets or sets the local data status.
        /// </summary>
        /// <value>The data status.</value>
        public LocalDataStatus DataStatus { get; set; }

        /// <summary>
        /// Gets or sets the color ID which was set for the particular asset.
        /// </summary>
        /// <value>The asset severity color identifier.</value>
        public string AssetSeverityColorId { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        /// <value>The serial number.</value>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the search result count.
        /// </summary>
        /// <value>The search result count.</value>
        public long SearchResultCount { get; set; }

        /// <summary>
        /// Gets or sets the last modifed by.
        /// </summary>
        /// <value>The last modifed by.</value>
        public string LastModifiedBy { get; set; }

        /// <summary>
        /// Adds to alarams.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddAlarams(IEnumerable<IAssetAlarm> list)
        {
            // Forwards to AddData, which appends alarms in the order given. Duplicates are kept. A
            // null argument throws when it is enumerated.
            AddData(list);
        }


        /// <summary>
        /// Adds to composite views.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddToCompositeViews(IEnumerable<ICompositeView> list)
        {
            // Appends each view in order and keeps duplicates. It does not check
            // DefaultCompositeViewId against the added ids. A null list throws.
            foreach (var item in list)
            {
                CompositeViews.Add(item);
            }            
        }

        /// <summary>
        /// Adds to view marker.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddToViewMarker(IEnumerable<IViewMarker> list)
        {
            // Appends markers in order and keeps duplicates. Markers are not matched to a
            // composite view here, even though each carries a CompositeViewId.
            foreach(var item in list)
            {
                ViewMarkers.Add(item);
            }
        }

        /// <summary>
        /// Adds to tool configuration.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddToToolConfig(IEnumerable<IToolConfig> list)
        {
            // Appends tool configs in order and keeps duplicates. A null list throws when
            // enumerated.
            foreach (var item in list)
            {
                ToolConfigs.Add(item);
            }
        }

        /// <summary>
        /// Adds to sub assets.
        /// </summary>
        /// <param name="list">The list.</param>
        public void AddToSubAssets(IEnumerable<IAsset> list)
        {
            // Items are added by reference, and no check stops an asset from being added under
            // itself or twice. ParentAssetId and RootAssetId on the children are left as they are.
            foreach (var item in list)
            {
                SubAssets.Add(item);
            }            
        }

        /// <summary>
        /// Used only by AddAlarams. Items are added by reference, so later changes to an alarm
        /// object show through this asset's list.
        /// </summary>
        private void AddData(IEnumerable<IAssetAlarm> source)
        {
            foreach (var item in source)
            {
                Alarms.Add(item);
            }
        }

    }
}
