/*
 * Turns one asset feed record into display strings and an icon category for a feed entry. The
 * constructor reads the localized "TO" word, resolves the enum mapping service, copies the full
 * name, formats the event time and maps the operation type. DecideMeasurementType then sets
 * ImageType, HeaderText, NewValue and, for alarms, the two middle-row lines, based on the record's
 * attribute or, when that is null, its event type. Lookups go through LanguageLookup and small
 * parsing helpers that fall back to enum zero values instead of throwing. The public properties
 * are notifying wrappers over these fields.
 */
using ZenmeRex.Base;
using ZenmeRex.Base.Default;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.Language;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.Tools;
using ZenmeRex.Utils;
using System;
using System.Text;
using ZenmeRex.Desktop.ViewModels.Assets.Helper;
using System.Globalization;
using Catel.IoC;

namespace ZenmeRex.Desktop.ViewModels.Assets.Default
{
    public class AssetFeedViewModel : ZenmeRexViewModelBase
    {
        // -- for enum mapping group by service --//
        private readonly IEnumMappingService _enumMappingService;

        /// <summary>
        /// Localized word appended after header captions such as asset status; it is set in the
        /// constructor before DecideMeasurementType reads it.
        /// </summary>
        private readonly string TO;
        private string _createdBy;
        private string _createdDate;
        private string _operationType;
        private string _attribute;
        private string _oldValue;
        private string _newValue;
        private AssetFeedType _imageType;
        private string _operationText;
        private string _headerText;
        private string _middleRowUpperText;
        private string _middleRowLowerText;
        private string _fullName;

        /// <summary>
        /// Fills the fields that depend on what changed. An attribute name that parses as an
        /// AssetMeasurementType is used directly, and a null attribute falls back to EventType for
        /// measurement and image events. An attribute that fails to parse, or a null attribute with
        /// any other event type, leaves the enum at its zero value, so the switch takes the case
        /// whose value is zero, if there is one, or leaves the fields unset.
        /// </summary>
        private void DecideMeasurementType(IAssetFeedModel model)
        {
            //check attribute first if missing then use event type
            Enum.TryParse(model.Attribute, out AssetMeasurementType attributeEnum);

            //special case when Attribute is missing but Operation type is defined
            if (model.Attribute == null)
            {
                if (model.EventType == "MEASUREMENT_ASSET")
                {
                    attributeEnum = AssetMeasurementType.AssetMeasurement;
                }
                else if(model.EventType == "IMAGE_ASSET")
                {
                    attributeEnum = AssetMeasurementType.ImageName;
                }
            }
            switch (attributeEnum)
            {
                case AssetMeasurementType.AssetStatus:
                    _imageType = AssetFeedType.FeedAlarms;
                    var assetStatus = LanguageLookup.GetString("ASSET_STATUS");
                    // The header is the localized caption followed by TO: caption "X" and TO "Y"
                    // give "X Y". Type, name and location changes use the same pattern.
                    _headerText = string.Format("{0} {1}", assetStatus, TO);
                    _newValue = ReturnAssetStatusValue(model.NewValue);
                    break;

                case AssetMeasurementType.ImageName:
                    _imageType = AssetFeedType.FeedAssetImage;

                    if (model.OperationType == "SET_DEFAULT")
                    {
                        var isDefault = LanguageLookup.GetString("DEFAULT_IMAGE");
                        _headerText = string.Format("{0} {1}", isDefault, TO);

                        try
                        {
                            // Keeps the text after the last slash, so "a/b/c.png" gives "c.png". A
                            // value with no slash gives an index of -1 + 1 = 0, which keeps the
                            // whole string.
                            _newValue = model.NewValue.Substring(model.NewValue.LastIndexOf("/", StringComparison.InvariantCulture) + 1);
                        }
                        catch (Exception ex)
                        {
                            // A null NewValue is the case that throws here. The exception is
                            // logged, _newValue keeps its previous value (null when called from
                            // the constructor), and the header stays set.
                            ZenmeRexLogger.Logger.LogException("Exception in DecideMeasurementType", ex);
                        }
                    }
                    else
                    {
                        _headerText = LanguageLookup.GetString("AN_IMAGE");
                    }
                    break;

                case AssetMeasurementType.AssetAlarm:
                    _imageType = AssetFeedType.FeedAlarms;
                    _headerText = LanguageLookup.GetString("AN_ALARM");
                    // Enum.GetName returns null for an AlarmType value with no named member, and
                    // concatenation treats that null as empty, so the line then starts with a
                    // space.
                    _middleRowUpperText = Enum.GetName(typeof(AlarmType), model.AlarmType) + " " + model.AlarmDesc + " Alarm";
                    // Builds the condition line. With AlarmDesc "X", AlarmType 3, High 50 and unit
                    // text "U", it reads "if X> 50U"; AlarmType 1 gives "<" instead, and every
                    // other type gives no sign.
                    _middleRowLowerText =
                        "if " + model.AlarmDesc +
                        DecideAboveBelowSignsForAlarms(model.AlarmType) +
                        " " + model.High.ToString() + GetMeasUnitDescription(model.MeasUnitId);
                                   
                    break;

                case AssetMeasurementType.AssetMeasurement:
                    _imageType = AssetFeedType.FeedMeasurement;
                    _headerText = LanguageLookup.GetString("MEASUREMENT");
                    break;

                case AssetMeasurementType.AssetType:
                    _imageType = AssetFeedType.FeedAssetInfo;
                    var type = LanguageLookup.GetString("ASSET_TYPE");
                    _headerText = string.Format("{0} {1}", type, TO);
                    _newValue = ReturnAssetType(model.NewValue);
                    break;

                case AssetMeasurementType.ASSET_DESC:
                    _imageType = AssetFeedType.FeedAssetInfo;
                    var name = LanguageLookup.GetString("ASSET_NAME");
                    _headerText = string.Format("{0} {1}", name, TO);
                    _newValue = model.NewValue;
                    break;
                case AssetMeasurementType.AssetTestPoint:
                    _imageType = AssetFeedType.FeedTestpoint;
                    var TESTPOINT = LanguageLookup.GetString("TEST_POINT");
                    // Unlike the other headers, this one has no TO suffix and begins with a space.
                    _headerText = string.Format(" {0}", TESTPOINT);
                    _newValue = model.NewValue;
                    break;
                case AssetMeasurementType.AssetMove:
                    _imageType = AssetFeedType.FeedAssetInfo;
                    var location = LanguageLookup.GetString("ASSET_LOCATION");
                    _headerText = string.Format("{0} {1}", location, TO);
                    _newValue = model.NewValue;
                    break;
            }
        }

        /// <summary>
        /// A null or empty unit id returns empty text without calling the mapping service; any
        /// other id is mapped to its description by the service.
        /// </summary>
        private string GetMeasUnitDescription(string  measUnitId)
        {
            if (string.IsNullOrEmpty(measUnitId))
            {
                return string.Empty;
            }
            return _enumMappingService.GetDescriptionFromMeasUnit(measUnitId);
        }

        /// <summary>
        /// Only types 1 and 3 produce a comparison sign; 2, 4 and any other value give an empty
        /// string.
        /// </summary>
        private string DecideAboveBelowSignsForAlarms(int type)
        {
            switch (type)
            {
                case 1:
                    return "<";

                case 2:
                    return "";

                case 3:
                    return ">";

                case 4:
                    return "";

                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps the feed's operation name to a localized verb. A parse failure leaves the enum at
        /// zero, so the result is empty unless zero is one of the listed members. DELETE and REMOVE
        /// share "REMOVED", and DELETE_IMAGE and ADD show "UPDATED" like UPDATE does.
        /// </summary>
        private string ReturnOperationType(string opType)
        {
            _ = Enum.TryParse(opType, out AssetFeedOperationType opTypeEnum);
            string operationText = string.Empty;
            switch (opTypeEnum)
            {
                case AssetFeedOperationType.UPDATE:
                    operationText = LanguageLookup.GetString("UPDATED");
                    break;

                case AssetFeedOperationType.CREATE:
                    operationText = LanguageLookup.GetString("ADDED");
                    break;

                case AssetFeedOperationType.DELETE:
                case AssetFeedOperationType.REMOVE:
                    operationText = LanguageLookup.GetString("REMOVED");
                    break;
                case AssetFeedOperationType.RENAME:
                    operationText = LanguageLookup.GetString("RENAMED");
                    break;
                case AssetFeedOperationType.DELETE_IMAGE:
                    operationText = LanguageLookup.GetString("UPDATED");
                    break;
                case AssetFeedOperationType.ADD:
                    operationText = LanguageLookup.GetString("UPDATED");
                    break;
            }
            return operationText;
        }

        /// <summary>
        /// Parses the status text to AssetSeverityStatus, which is the zero value on failure, and
        /// lets a new AssetHelper choose the matching resource string.
        /// </summary>
        private string ReturnAssetStatusValue(string status)
        {
            IAssetHelper assetHelper = new AssetHelper();
            Enum.TryParse(status, out AssetSeverityStatus statusType);
            return assetHelper.GetResourceStringForAssetStatus(statusType);
        }

        /// <summary>
        /// Returns the name of the parsed AssetType; text that does not parse yields the enum's
        /// zero value rendered as text.
        /// </summary>
        private string ReturnAssetType(string assetType)
        {
            Enum.TryParse(assetType, out AssetType jobState);
            return jobState.ToString();
        }

        public AssetFeedViewModel(IAssetFeedModel model)
        {
            // TO and the mapping service are set before DecideMeasurementType, because it reads TO
            // for headers and uses the service for alarm unit text.
            TO = LanguageLookup.GetString("TO");
            _enumMappingService = CatelServiceLocator.ResolveType<IEnumMappingService>();
            // FullName is assigned through its property, so it raises PropertyChanged during
            // construction; the other values are written straight to fields.
            FullName = model.FullName;
            var tempTime = model.EventCreatedDate.ToLocalTime();
            // The event time is converted to local time and formatted with the invariant culture
            // as two-digit day/month/year, 24-hour time and an AM/PM designator.
            _createdDate = tempTime.ToString("dd/MM/yy HH:mm:ss tt", CultureInfo.InvariantCulture);
            _operationType = ReturnOperationType(model.OperationType);

            DecideMeasurementType(model);
        }

        #region Binding Properties

       
        public string CreatedBy
        {
            get { return _createdBy; }
            set
            {
                _createdBy = value;
                RaisePropertyChanged(nameof(CreatedBy));
            }
        }

        public string CreatedDate
        {
            get { return _createdDate; }
            set
            {
                _createdDate = value;
                RaisePropertyChanged(nameof(CreatedDate));
            }
        }

        public string OperationType
        {
            get { return _operationType; }
            set
            {
                _operationType = value;
                RaisePropertyChanged(nameof(OperationType));
            }
        }

        public string Attribute
        {
            get { return _attribute; }
            set
            {
                _attribute = value;
                RaisePropertyChanged(nameof(Attribute));
            }
        }

        public string OldValue
        {
            get { return _oldValue; }
            set
            {
                _oldValue = value;
                RaisePropertyChanged(nameof(OldValue));
            }
        }

        public string NewValue
        {
            get { return _newValue; }
            set
            {
                _newValue = value;
                RaisePropertyChanged(nameof(NewValue));
            }
        }

        public AssetFeedType ImageType
        {
            get { return _imageType; }
            set
            {
                _imageType = value;
                RaisePropertyChanged(nameof(ImageType));
            }
        }

        public string OperationText
        {
            get { return _operationText; }
            set
            {
                _operationText = value;
                RaisePropertyChanged(nameof(OperationText));
            }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                _headerText = value;
                RaisePropertyChanged(nameof(HeaderText));
            }
        }

        public string MiddleRowUpperText
        {
            get { return _middleRowUpperText; }
            set
            {
                _middleRowUpperText = value;
                RaisePropertyChanged(nameof(MiddleRowUpperText));
            }
        }

        public string MiddleRowLowerText
        {
            get { return _middleRowLowerText; }
            set
            {
                _middleRowLowerText = value;
                RaisePropertyChanged(nameof(MiddleRowLowerText));
            }
        }

        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                RaisePropertyChanged(nameof(FullName));
            }
        }

        #endregion Binding Properties
    }
}
