/*
 * Builds property dictionaries for Mixpanel analytics events. The constructor resolves its
 * services from the Catel service locator, loads a JSON list of tool descriptors from the
 * application's base directory, and sets the API token. Each Get...Information method returns a
 * new dictionary keyed by event property names, filled from the current user and the enum mapping,
 * membership and asset services. GetSuperSetInformation sends the token from the most recent
 * UpdateApiToken call, so the token follows the feature toggle state at that moment. Tool lookups
 * go through GetToolData, which picks the longest configured tool name found inside the given
 * text.
 */
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.Analytics.Default;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Assets;
using ZenmeRex.Services.FeatureToggle;
using ZenmeRex.Services.Membership;
using ZenmeRex.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ZenmeRex.Services.MixPanelAnalytics.Default
{
    public class MixPanelAnalyticsService : IMixPanelAnalyticsService, System.IDisposable
    {
        private readonly IEnumMappingService _enumService;
        private readonly IFeatureToggleService _featureToggleService;
        private readonly IMembershipService _membershipService;
        private readonly IAssetService _assetService;
        private readonly IApplicationAuthenticationProvider _autherAuthenticationProvider;
        /// <summary>
        /// Tool descriptors deserialized once in the constructor; null when the JSON content
        /// deserializes to null.
        /// </summary>
        private readonly List<ToolData> _toolsList;
        private const string MIX_PANEL_2_FEATURE = "Mixpanel 2.0";
        private const string FILE_PATH = @"/Resource/ToolsInfo.json";

        /// <summary>
        /// A candidate matches when its configured ToolName appears anywhere in toolName, ignoring
        /// case under the current culture. The longest match wins, so for input "MY ABC PRO" an
        /// entry "ABC PRO" beats "ABC". Because the comparison is strict, the first of several
        /// equal-length matches in list order is kept.
        /// </summary>
        private ToolData GetToolData(string toolName)
        {
            // The empty-name starting value has length 0, so any non-empty match replaces it.
            var toolData = new ToolData() { ToolName = string.Empty };
            if (!string.IsNullOrEmpty(toolName))
            {
                foreach (var t in _toolsList?.Where(x => toolName.IndexOf(x.ToolName, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    if (toolData.ToolName.Length < t.ToolName.Length)
                    {
                        toolData = t;
                    }
                }
            }

            // Reached when toolName is null or empty or nothing matched; the result then has an
            // empty ToolName and "Not Supported" as its type, category and display name.
            if (string.IsNullOrEmpty(toolData.ToolName))
            {
                toolData.ToolType = toolData.ToolCategory = toolData.DisplayName = "Not Supported";
            }
            return toolData;
        }

        /// <summary>
        /// Read from app settings during field initialization, before the constructor body runs,
        /// and passed to the token lookup.
        /// </summary>
        private readonly string _zenmeRexBuild = ConfigurationManager.AppSettings["BUILD"];

        /// <summary>
        /// Services are resolved before UpdateApiToken is called because it uses the enum mapping
        /// and feature toggle services. A missing tools file makes StreamReader throw, so
        /// construction fails.
        /// </summary>
        public MixPanelAnalyticsService()
        {
            _enumService = (IEnumMappingService)Catel.IoC.ServiceLocator.Default.ResolveType(typeof(IEnumMappingService));
            _autherAuthenticationProvider = (IApplicationAuthenticationProvider)Catel.IoC.ServiceLocator.Default.ResolveType(typeof(IApplicationAuthenticationProvider));
            _featureToggleService = Catel.IoC.ServiceLocator.Default.ResolveType<IFeatureToggleService>();
            _membershipService = (IMembershipService)Catel.IoC.ServiceLocator.Default.ResolveType(typeof(IMembershipService));
            _assetService = (IAssetService)Catel.IoC.ServiceLocator.Default.ResolveType(typeof(IAssetService));

            string reader = string.Empty;
            using (StreamReader r = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + FILE_PATH))
            {
                reader = r.ReadToEnd();
            }
            _toolsList = JsonConvert.DeserializeObject<ToolsData>(reader)?.ToolsList;

            // Sets ApiToken during construction so it has a value before any event dictionary is
            // built.
            UpdateApiToken();
        }

        public string ApiToken { get; private set; }

        /// <summary>
        /// Returns an empty dictionary when there is no current user or the user has no product id.
        /// </summary>
        public Dictionary<string, object> GetProductInformation()
        {
            var user = _autherAuthenticationProvider.CurrentUser;
            if (user != null && !string.IsNullOrEmpty(user.ProductId))
            {
                return new Dictionary<string, object>
                {
                    {"License Type", _enumService.GetProductLicense(user.ProductId)},
                    {"Subscription Type", _enumService.GetProductSubscription(user.ProductId)}
                };
            }

            return new Dictionary<string, object>();
        }

        public void UpdateApiToken()
        {
            // The flag passed on is the inverse of IsFeatureToBeToggled for the "Mixpanel 2.0"
            // feature. UpdateApiToken can be called again to recompute ApiToken.
            bool isFeatureToggled = !_featureToggleService.IsFeatureToBeToggled(MIX_PANEL_2_FEATURE);
            ApiToken = _enumService.GetMixpanelApiToken(isFeatureToggled, _zenmeRexBuild);
        }

        /// <summary>
        /// Each tuple is looked up by Item1 and falls back to Item2. Each of the three lists keeps
        /// distinct values in first-seen order. For example, two unmatched tools add "Not
        /// Supported" only once to each list.
        /// </summary>
        public Dictionary<string, object> GetToolsInformation(List<Tuple<string, string>> toolNames)
        {
            List<string> nameList = new List<string>();
            List<string> typeList = new List<string>();
            List<string> categoryList = new List<string>();

            foreach (var toolName in toolNames)
            {
                var data = GetToolData(toolName.Item1?.ToUpper());                
                if (data.DisplayName == "Not Supported")//Specific for iProPAC.
                {
                    // The fallback result replaces the first one even when Item2 also misses, so
                    // the outcome stays "Not Supported". A null Item1 or Item2 skips ToUpper and
                    // yields "Not Supported".
                    data = GetToolData(toolName.Item2?.ToUpper());
                }

                if (!nameList.Contains(data.DisplayName)) nameList.Add(data.DisplayName);
                if (!typeList.Contains(data.ToolType)) typeList.Add(data.ToolType);
                if (!categoryList.Contains(data.ToolCategory)) categoryList.Add(data.ToolCategory);
            }

            return new Dictionary<string, object>
            {
                {"Tool Name", nameList},
                {"Tool Type",typeList},
                {"Tool Category",categoryList }
            };
        }

        public Dictionary<string, object> GetAssetInformation(string assetId)
        {
            // The asset type is sent as its string form.
            var assetMixPanelData = _assetService.GetAssetMixPanelData(assetId);

            return new Dictionary<string, object>
            {
                {"Asset Name", assetMixPanelData.AdminDesc},
                {"Asset ID", assetMixPanelData.AssetId},
                {"Serial Number", assetMixPanelData.SerialNumber},
                {"Asset Type", assetMixPanelData.AssetType.ToString()}
            };
        }

        public Dictionary<string, object> GetSuperSetInformation(bool errorStatus = false)
        {
            var user = _autherAuthenticationProvider.CurrentUser;
            string countryCode = null;
            // The country code stays null when the membership service has no country model. A null
            // user leaves the email, name and id properties null.
            if (_membershipService.CountryModel != null)
            {
                countryCode = _membershipService.CountryModel.Name;
            }
            // Whole seconds since the Unix epoch; the long cast truncates, so 1.9 seconds becomes
            // 1.
            long unixTimestamp = (long)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;

            return new Dictionary<string, object>
            {
                {"token", ApiToken},
                {"Error", errorStatus},
                {"Duration", 1},//Currently we don't have need of this data.
                {"$email", user?.Email},
                {"$first_name", user?.FullName},
                {"$last_name", user?.FullName},
                {"time", unixTimestamp},
                {"distinct_id", user?.UserId},
                {"User ID", user?.UserId},
                {"Product ID", "FC Desktop"},
                {"$city", "UnKnown"},
                {"$region", "UnKnown"},
                {"mp_lib", "Windows"},
                {"$os", ApplicationUtils.GetOperatingSystemName()},
                {"mp_country_code", countryCode},
                {"$app_version_string",AssemblyUtilsInstance.Instance.GetVersion()},
                {"$browser","NA"}, //Browser name is not valid for desktop. This value currently we don't have the need of this so added NA
                {"$brand","NA"} //Brand name is not valid for desktop. This value currently we don't have the need of this so added NA
            };
        }

        public Dictionary<string, object> GetReportInformation(string reportType, DateTime? creationTime = null, params string[] reportName)
        {
            var user = _autherAuthenticationProvider.CurrentUser;
            // Formats the date as day/month/year without leading zeros, using invariant culture;
            // when creationTime is null, the current UTC date is used.
            string dateString = creationTime is null ? DateTime.UtcNow.ToString("d/M/yyyy", CultureInfo.InvariantCulture) : creationTime?.ToString("d/M/yyyy", CultureInfo.InvariantCulture);
            // Only the first report name is used, with square brackets removed, so "[Monthly]"
            // becomes "Monthly". The "Report Name" key is left out when no name is passed.
            if (reportName.Length > 0)
            {
                string changedReportName = reportName[0].Replace("[", "");
                changedReportName = changedReportName.Replace("]", "");
                return new Dictionary<string, object>
                {
                    {"Report Type", reportType},
                    {"Date of Creation", dateString},
                    {"Report Name", changedReportName }
                };
            }

            return new Dictionary<string, object>
            {
                { "Report Type", reportType},
                { "Date of Creation", dateString}
            };
        }

        /// <summary>
        /// "Successfully Saved", "Save Error" and "Added Work Order" are fixed values; only the
        /// notes and voice note flags come from the caller.
        /// </summary>
        public Dictionary<string, object> GetMeasurementInformation(bool isNotesAdded, bool isVoiceAdded = false)
        {
            return new Dictionary<string, object>
            {
                { "Successfully Saved", true },
                { "Save Error", string.Empty },
                { "Added Notes", isNotesAdded },
                { "Added Voicenote", isVoiceAdded },
                { "Added Work Order", false }
            };
        }

        public Dictionary<string, object> GetCoachmarkInformation(string name, int displayCount)
        {
            return new Dictionary<string, object>
            {
                { "Coachmark Name", name },
                { "Display Count", displayCount }
            };
        }

        /// <summary>
        /// Does nothing when called.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
