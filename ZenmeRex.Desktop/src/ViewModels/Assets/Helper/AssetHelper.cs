/*
 * Turns asset severity statuses and asset types into display text by picking one fixed resource
 * key for each enum value and looking it up with LanguageLookup.GetString. The two methods keep no
 * state and do not call each other, so they can be called in any order and as often as needed. A
 * value with no case gets an empty string and no lookup at all.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.Language;

namespace ZenmeRex.Desktop.ViewModels.Assets.Helper
{
    /// <summary>
    /// Maps model enums to localized display text through LanguageLookup.
    /// </summary>
    public class AssetHelper : IAssetHelper
    {
        /// <summary>
        /// Each listed status picks one key with the ASSET_STATUS_SEVERITY_ prefix, and the
        /// localized text is returned unchanged; for example, Good looks up
        /// ASSET_STATUS_SEVERITY_GOOD.
        /// </summary>
        public string GetResourceStringForAssetStatus(AssetSeverityStatus status)
        {
            switch (status)
            {
                // The resource key names differ from the enum names: Crucial uses the UNACCEPTABLE
                // key, Fair SATISFACTORY, and NeedsAttention UNSATISFACTORY.
                case AssetSeverityStatus.Unacceptable:
                    return LanguageLookup.GetString("ASSET_STATUS_SEVERITY_UNACCEPTABLE");
                case AssetSeverityStatus.Satisfactory:
                    return LanguageLookup.GetString("ASSET_STATUS_SEVERITY_SATISFACTORY");
                case AssetSeverityStatus.Good:
                    return LanguageLookup.GetString("ASSET_STATUS_SEVERITY_GOOD");
                case AssetSeverityStatus.Unsatisfactory:
                    return LanguageLookup.GetString("ASSET_STATUS_SEVERITY_UNSATISFACTORY");
                // Unassigned has its own key, so a status that was never set still shows text
                // instead of falling through to the empty default.
                case AssetSeverityStatus.Unassigned:
                    return LanguageLookup.GetString("ASSET_STATUS_SEVERITY_UNASSIGNED");
                // An unlisted status value yields an empty string rather than throwing.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Each key is the enum name in upper case, with words split by underscores. For example,
        /// SteamTrap looks up STEAM_TRAP and ElectricalPanel looks up ELECTRICAL_PANEL, so a new
        /// type should follow the same pattern.
        /// </summary>
        public string GetResourceStringForAssetType(AssetType type)
        {
            // Every listed value has exactly one case and each case returns, so the order of the
            // cases does not change any result.
            switch (type)
            {
                case AssetType.Valve:
                    return LanguageLookup.GetString("VALVE");
                // UPS is already upper case, so its key is the same text as the enum name.
                case AssetType.UPS:
                    return LanguageLookup.GetString("UPS");
                case AssetType.Other:
                    return LanguageLookup.GetString("OTHER");
                case AssetType.Transformer:
                    return LanguageLookup.GetString("TRANSFORMER");
                case AssetType.Switch:
                    return LanguageLookup.GetString("SWITCH");
                case AssetType.SteamTrap:
                    return LanguageLookup.GetString("STEAM_TRAP");
                case AssetType.Pump:
                    return LanguageLookup.GetString("PUMP");
                case AssetType.Motor:
                    return LanguageLookup.GetString("MOTOR");
                case AssetType.Heater:
                    return LanguageLookup.GetString("HEATER");
                case AssetType.Generator:
                    return LanguageLookup.GetString("GENERATOR");
                case AssetType.Fuse:
                    return LanguageLookup.GetString("FUSE");
                // This type has two words, so its key gets an underscore between them, in the same
                // way as STEAM_TRAP.
                case AssetType.ElectricalPanel:
                    return LanguageLookup.GetString("ELECTRICAL_PANEL");
                case AssetType.Disconnect:
                    return LanguageLookup.GetString("DISCONNECT");
                case AssetType.Controller:
                    return LanguageLookup.GetString("CONTROLLER");
                case AssetType.Connector:
                    return LanguageLookup.GetString("CONNECTOR");
                case AssetType.Chiller:
                    return LanguageLookup.GetString("CHILLER");
                case AssetType.Busbar:
                    return LanguageLookup.GetString("BUSBAR");
                case AssetType.Breaker:
                    return LanguageLookup.GetString("BREAKER");
                case AssetType.Boiler:
                    return LanguageLookup.GetString("BOILER");
                case AssetType.Compressor:
                    return LanguageLookup.GetString("COMPRESSOR");
                case AssetType.Fan:
                    return LanguageLookup.GetString("FAN");
                case AssetType.Blower:
                    return LanguageLookup.GetString("BLOWER");
                // An AssetType value without a case here, including any added later, shows as
                // empty text.
                default:
                    return string.Empty;
            }
        }
    }
}
