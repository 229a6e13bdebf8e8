/*
 * Works out an asset's display data (its type, severity color and image source) for the view
 * models that derive from it, using services from the Catel service locator. Both constructors map
 * the type id to an AssetType and ask the asset service for the stored image path of the default
 * composite view. Only the model-based constructor also fetches the asset's severity and maps it
 * to a color. GetImagePath then chooses between two sources. If a composite view id exists, it
 * returns the user's asset folder joined with the stored path. Otherwise it returns the packaged
 * icon for the asset type and selection state.
 */
using Catel.IoC;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;
using System.IO;

namespace ZenmeRex.Services.Assets.Default
{
    public class AssetPropertiesBase : ZenmeRexViewModelBase
    {
        /// <summary>
        /// When this is non-empty, GetImagePath returns a local file path instead of a packaged
        /// icon. Derived classes also read it to choose their own fallback icon.
        /// </summary>
        protected readonly string _defaultCompId;
        private readonly IApplicationAuthenticationProvider _authProvider;
        /// <summary>
        /// Only the model-based constructor sets this. The id-based constructor leaves it, and
        /// therefore _severityColor, at their defaults.
        /// </summary>
        private readonly IAssetSeverity _severity;
        /// <summary>
        /// A path returned by the asset service for the composite view. GetImagePath joins it onto
        /// the current user's asset folder.
        /// </summary>
        private readonly string localDBPath;
        protected AssetType _assetType;
        protected AssetSeverityColor _severityColor;
        /// <summary>
        /// Read only by the Other case of GetDefaultImageIcon, where the test-point icon is chosen
        /// only while this is null or empty.
        /// </summary>
        protected string _assetTypeId;

        /// <summary>
        /// Maps an asset type to a pack URI icon in the ZenmeRex.UserControls assembly. Types with
        /// no case, and None when a type id is set, return an empty string. ImagePath then treats
        /// that string as unset.
        /// </summary>
        protected string GetDefaultImageIcon(AssetType assetType, bool isSelected)
        {
            string imagePath = string.Empty;
            switch (assetType)
            {
                case AssetType.Pump:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_pump_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/pump_small.png";
                    break;
                case AssetType.Switch:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_switch_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/switch_small.png";
                    break;
                case AssetType.Transformer:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_transformer_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/transformer_small.png";
                    break;
                // Both branches give the same file, so selecting a UPS does not change its icon.
                case AssetType.UPS:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/UPS_small.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/UPS_small.png";
                    break;
                case AssetType.Valve:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_valve_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/valve_small.png";
                    break;
                case AssetType.Boiler:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_boiler_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/boiler_small.png";
                    break;
                case AssetType.Breaker:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_breaker_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/breaker_small.png";
                    break;
                case AssetType.Busbar:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_busbar_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/busbar_small.png";
                    break;
                case AssetType.Connector:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_connector_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/connector_small.png";
                    break;
                case AssetType.Controller:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_controller_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/controller_small.png";
                    break;
                case AssetType.Chiller:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_chiller_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/chiller_small.png";
                    break;
                case AssetType.Disconnect:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_disconnect_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/disconnect_small.png";
                    break;
                case AssetType.Fuse:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_fuse_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/fuse_small.png";
                    break;
                case AssetType.ElectricalPanel:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_electricalpanel_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/electricalpanel_small.png";
                    break;
                case AssetType.Generator:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_generator_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/generator_small.png";
                    break;
                case AssetType.Heater:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_heater_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/heater_small.png";
                    break;
                case AssetType.Motor:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/_motor_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/motor_small.png";
                    break;
                // SteamTrap, Fan, Blower and Compressor icons come from the Icons/Assets
                // subfolder, and their unselected icons are @2x files, unlike most types above.
                case AssetType.SteamTrap:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/_steamtrap_small_selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/_steamtrap_small@2x.png";
                    break;

                case AssetType.Fan:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Fan_small_Selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Fan_small@2x.png";
                    break;

                case AssetType.Blower:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Blower_small_Selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Blower_small@2x.png";
                    break;

                case AssetType.Compressor:
                    imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Compressor_small_Selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/Assets/Compressor_small@2x.png";
                    break;

                // Example: with _assetTypeId null and isSelected true, this returns the
                // test-point-selected icon. With _assetTypeId set, Other falls through and returns
                // an empty string.
                case AssetType.Other:
                    if (string.IsNullOrEmpty(_assetTypeId))
                    {
                        imagePath = isSelected
                        ? @"/ZenmeRex.UserControls;component/Themes/Icons/test-point-selected@2x.png"
                        : @"/ZenmeRex.UserControls;component/Themes/Icons/test-point@2x.png";
                    }
                    break;
            }

            return imagePath;
        }

        /// <summary>
        /// The composite-view branch ignores isSelected, so a selected asset that has a stored
        /// image shows the same picture.
        /// </summary>
        protected string GetImagePath(bool isSelected)
        {
            string imagePath = string.Empty;

            // Only use the URI if it is needed
            if (!string.IsNullOrEmpty(_defaultCompId))
            {
                // This branch reads CurrentUser.Email, so it needs an authenticated user whenever
                // a composite view id is present.
                var urlPath = FileUtils.GetAssetLocation(_authProvider.CurrentUser.Email);
                imagePath = Path.Combine(urlPath, localDBPath);
                return imagePath;
            }

            return GetDefaultImageIcon(_assetType, isSelected);

        }

        /// <summary>
        /// A null assetDisplay passes null ids to every lookup below. _assetType must be set here
        /// because derived constructors call GetImagePath straight after this constructor returns.
        /// </summary>
        public AssetPropertiesBase(IAssetDisplayModel assetDisplay)
        {
            var assetService = CatelServiceLocator.ResolveType<IAssetService>();
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            var enumMapping = CatelServiceLocator.ResolveType<IEnumMappingService>();
            _assetType = enumMapping.GetAssetTypeFromId(assetDisplay?.AssetTypeId);
            _severity = assetService.GetAssetSeverityByAssetId(assetDisplay?.AssetId);
            localDBPath = assetService.GetAssetImagePath(assetDisplay?.DefaultCompositeViewId);
            // The color comes from the severity fetched one line earlier. If no severity came
            // back, the mapping service gets a null id.
            _severityColor = enumMapping.GetAssetSeverityColorFromId(_severity?.SeverityId);
            _defaultCompId = assetDisplay?.DefaultCompositeViewId;
        }

        /// <summary>
        /// _defaultCompId is assigned first because the image-path lookup below reads it. This
        /// constructor does no severity lookup.
        /// </summary>
        public AssetPropertiesBase(string defaultCompositeViewId, string assetTypeId)
        {
            _defaultCompId = defaultCompositeViewId;

            var assetService = CatelServiceLocator.ResolveType<IAssetService>();
            _authProvider = CatelServiceLocator.ResolveType<IApplicationAuthenticationProvider>();
            var enumMapping = CatelServiceLocator.ResolveType<IEnumMappingService>();
            _assetType = enumMapping.GetAssetTypeFromId(assetTypeId);
            localDBPath = assetService.GetAssetImagePath(_defaultCompId);
        }

    }
}
