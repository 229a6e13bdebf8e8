-- Local database of ZenmeRex: the tables and columns that the DAL's SQL reads and writes.
-- Run once as schema step 1 on a new database file (see DataManager._dbVersionToScript).

CREATE TABLE AcousticMeasurementDetail (UploadRetryCount INTEGER DEFAULT 0, AcousticMeasurementDetailId TEXT PRIMARY KEY, IsS3UploadRequired
    INTEGER, ModelName TEXT, ServerFilePath TEXT, FileHash TEXT, captureMode TEXT, ImageOrVideoPath
    TEXT, version TEXT, LocalFilePath TEXT, FcCloudMeasurement INTEGER, Preview BLOB,
    AcousticMeasurementGroupId TEXT, CreatedBy TEXT, Filename, Location TEXT);
CREATE TABLE AcousticMeasurementElectricalTags (ElectricalTagsId PRIMARY KEY, AcousticMeasurementDetailId TEXT, AmbientTemperature REAL,
    DischargeType TEXT, RelativeHumidity REAL, Voltage REAL, WeatherNote TEXT, ManualDischargeType,
    Frequency, TemperatureUnit TEXT);
CREATE TABLE AcousticMeasurementGroup (DataStatusId INTEGER, AcousticMeasurementGroupId TEXT PRIMARY KEY, CreatedDate DATETIME,
    ModifiedDate DATETIME, ObjectStatusId TEXT, MeasurementTypeId TEXT, UserAccountId TEXT, DeviceId
    TEXT, MeasurementHeaderId TEXT, AssetId TEXT, AssetDescription, MeasurementGroupId TEXT, CreatedBy
    TEXT, ModifiedBy TEXT, DeviceType TEXT, Name TEXT, ProcessingStatusId);
CREATE TABLE AcousticMeasurementInstrument (InstrumentId PRIMARY KEY, FirmwareVersion TEXT, sensorHeadChannelCount, sensorHeadSerialNumber REAL,
    sensorHeadType, sensorHeadVersion TEXT, serialNumber, AcousticMeasurementDetailId TEXT,
    InterposerVersion REAL, FpgaVersion, MaxFrequency, MinFrequency, SampleRate, UiVersion, WindowSize);
CREATE TABLE AcousticMeasurementInstrumentCameraRegisters (InstrumentCameraRegistersId PRIMARY KEY, AEC_PK_EXPOSURE_0, AEC_PK_EXPOSURE_1, AEC_PK_EXPOSURE_2,
    AEC_PK_MANUAL, AEC_PK_REAL_GAIN_0, AEC_PK_REAL_GAIN_1, InstrumentId);
CREATE TABLE AcousticMeasurementInstrumentSettings (InstrumentSettingsId PRIMARY KEY, FrontendUnitSystem, InstrumentId);
CREATE TABLE AcousticMeasurementLeaQ (LeaQId PRIMARY KEY, AcousticMeasurementDetailId TEXT, DistanceToSource REAL, NormalisationDistance,
    DistanceVariance, DistanceUnit TEXT, SoundPressurelevelAtSource REAL, SoundPressurelevelAtSensor
    REAL, SoundPressureLevelUnit TEXT, OptimizationFrequencyBand, OptimizationFrequencyUnit,
    LeakqScaleAtSource, ManualDistance, LeakRateAtSource REAL);
CREATE TABLE AcousticMeasurementMecQ (MecQId PRIMARY KEY, AcousticMeasurementDetailId TEXT, DistanceToSource REAL, DistanceUnit TEXT,
    DistanceVariance, FrequencyPeaks, NormalisationDistance, SoundSourcesFrequencyPeakUnit,
    SoundSourcesSoundPressureLevelUnit);
CREATE TABLE AcousticMeasurementMechanicalTags (MechanicalTagsId PRIMARY KEY, AcousticMeasurementDetailId TEXT, BaseRotationalFrequency INTEGER,
    MechanicalComponent INTEGER, Severity INTEGER);
CREATE TABLE AcousticMeasurementMiscellaneousData (MiscellaneousDataId PRIMARY KEY, AcousticMeasurementDetailId TEXT, Beams, Heatmap, RawSensorData);
CREATE TABLE AcousticMeasurementPdQ (PdQId PRIMARY KEY, AcousticMeasurementDetailId TEXT, DistanceToSource REAL, NormalisationDistance,
    DistanceVariance, DistanceUnit TEXT, SoundPressurelevelAtSource REAL, SoundPressurelevelAtSensor
    REAL, SoundPressureLevelUnit TEXT, DischargePulsesPerMinute, ManualDistance);
CREATE TABLE AcousticMeasurementPdQDischargeTypeLikelyhood (PdQDischargeTypeLikelyhoodId PRIMARY KEY, PdQId, DischargeTypeExternal INTEGER,
    DischargeTypeInternal INTEGER, DischargeTypeOther INTEGER, DischargeTypeTracking INTEGER,
    DischargeTypeCorona INTEGER, DischargeTypeFloating INTEGER, DischargeTypeSurface INTEGER);
CREATE TABLE AcousticMeasurementPhotoNotes (ModifiedDate DATETIME, ObjectStatusId TEXT, DataStatusId INTEGER, PhotoNoteId TEXT PRIMARY KEY,
    AcousticMeasurementDetailId TEXT, PhotoNoteName TEXT, PhotoNotePath TEXT, CreatedDate DATETIME);
CREATE TABLE AcousticMeasurementPlot (PlotId TEXT PRIMARY KEY, AcousticMeasurementDetailId TEXT, PrpdImageName, PrpdImagePath TEXT,
    PrpdCsvName, PrpdCsvPath);
CREATE TABLE AcousticMeasurementProfile (ProfileId PRIMARY KEY, AcousticMeasurementDetailId TEXT, Name TEXT, Version TEXT, Id);
CREATE TABLE AcousticMeasurementProfileDbSettings (ProfileDbSettingsId PRIMARY KEY, ProfileSettingsId, AutoMaxDB INTEGER, AutoMinDB INTEGER, MaxDB
    REAL, MinDB REAL);
CREATE TABLE AcousticMeasurementProfileMarkerSettings (ProfileMarkerSettingsId PRIMARY KEY, ProfileSettingsId, ShowCenterpoint);
CREATE TABLE AcousticMeasurementProfileMeasurementSettings (ProfileMeasurementSettingsId PRIMARY KEY, ProfileSettingsId, HighFrequency);
CREATE TABLE AcousticMeasurementProfileOpConditionSettings (ProfileOpConditionSettingsId PRIMARY KEY, ProfileSettingsId, CostsOfElectricity REAL, CostsOfGas
    REAL, Currency, OperatingPressure REAL, OperatingPressureUnit TEXT, OperatingConditionsDecimals,
    OperatingFrequencyPDQ TEXT, OperatingHoursPerYear REAL, RatioOfPowerToFlowRate REAL,
    ShowCostsPerYear, ShowLeakQScale, ShowLeakRate);
CREATE TABLE AcousticMeasurementProfileScaleSettings (ProfileScaleSettingsId PRIMARY KEY, ProfileSettingsId, ShowScale);
CREATE TABLE AcousticMeasurementProfileSettings (ProfileSettingsId PRIMARY KEY, ProfileId, FrequencyBands, Palettes, Greyscale, MultipleSources,
    MecQMode TEXT);
CREATE TABLE AcousticMeasurementSurvey (MeasurementName TEXT, AcousticMeasurementDetailId TEXT, SurveyId PRIMARY KEY, SurveyName TEXT,
    SurveyDate DATETIME, SequenceNumber);
CREATE TABLE AcousticMeasurementTags (AssetId TEXT, AssetName TEXT, AssetType TEXT, AcousticMeasurementDetailId TEXT, TagId PRIMARY KEY,
    GasType TEXT, LeakType TEXT, Location TEXT, Pressure REAL, PressureUnit TEXT, ManualLeakType,
    ManualGasType, AssetCalibrationStatus INTEGER, ActionRequired INTEGER, ActionPriority INTEGER,
    ActionNotes TEXT);
CREATE TABLE AcousticMeasurementTextNotes (AcousticMeasurementDetailId TEXT, TextNoteId TEXT PRIMARY KEY, DataStatusId INTEGER, TextNote TEXT,
    CreatedDate DATETIME, CreatedBy TEXT, ModifiedDate DATETIME, ObjectStatusId TEXT);
CREATE TABLE AcousticReportUnitSystem (Content TEXT, ReportId TEXT, Id PRIMARY KEY);
CREATE TABLE AssetCompositeView (CompositeViewId TEXT PRIMARY KEY, AssetId TEXT, ObjectStatusId TEXT, OrganizationId TEXT, ImageFile
    TEXT, ImageDesc TEXT, ImageHeight REAL, ImageWidth REAL, CreatedDate DATETIME, ModifiedDate
    DATETIME, DataStatusId INTEGER, LocalImagePath TEXT);
CREATE TABLE AssetContainerSyncInformation (TotalAssetConatinerCount INTEGER, IfModifiedSince DATETIME, DownloadedAssetConatinerCount INTEGER,
    OrganizationID TEXT, TotalAssetListCount INTEGER, DownloadedAssetListCount INTEGER, DataType
    INTEGER, CreatedTime DATETIME, AssetListIfModifedSince DATETIME, UpdatedAssetConatinerOffset
    INTEGER, ID INTEGER PRIMARY KEY AUTOINCREMENT, UpdatedAssetListOffset INTEGER);
CREATE TABLE AssetContainers (ContainerId TEXT PRIMARY KEY, ParentContainerId TEXT, OrganizationId TEXT, AdminDesc TEXT,
    CompositeViewId TEXT, ObjectStatusId TEXT, CreatedDate DATETIME, ModifiedDate DATETIME, LastModified
    DATETIME, LastLocallyModified DATETIME, TotalAssetCount INTEGER, DownloadedAssetCount INTEGER,
    UpdatedAssetOffset, AssetIfModifiedSince DATETIME, NewAssetAvailability, DataStatusId INTEGER);
CREATE TABLE AssetFeed (AssetActivityLogId TEXT PRIMARY KEY, AssetId TEXT, OperationType TEXT, EventType TEXT,
    OrganizationId TEXT, EventCreatedDate DATETIME, EventCreatedBy TEXT);
CREATE TABLE AssetFeedChange (AssetId TEXT, AssetActivityLogId TEXT, Attribute TEXT, NewValue TEXT, OldValue TEXT, AlarmDesc TEXT,
    AlarmType INTEGER, High INTEGER, Low INTEGER, MeasUnitId TEXT, UNIQUE (AssetId, AssetActivityLogId,
    Attribute));
CREATE TABLE AssetRootContainerOrganizationInformation (OrganizationId TEXT PRIMARY KEY, RootContainerID TEXT, LastModified DATETIME, LastLocallyModified
    DATETIME);
CREATE TABLE AssetSeverity (AssetSeverityId TEXT PRIMARY KEY, SeverityId TEXT, AssetId TEXT, ObjectStatusId TEXT, Note TEXT,
    CreatedDate DATETIME, CreatedBy TEXT, ModifiedDate DATETIME, ModifiedBy TEXT, EntryDate DATETIME,
    DataStatusId INTEGER, OrganizationId TEXT);
CREATE TABLE AssetTag (MeasurementId TEXT PRIMARY KEY, SerialNumber TEXT, ModelName TEXT, OrganizationId TEXT,
    SyncOnDemand, AssetName TEXT, AssetType TEXT);
CREATE TABLE AssetViewMarker (ViewMarkerId PRIMARY KEY, CompositeViewId TEXT, ObjectId TEXT, ObjectType TEXT, ObjectStatusId TEXT,
    XCoordinate, YCoordinate, Width, Height, CreatedDate DATETIME, ModifiedDate DATETIME);
CREATE TABLE AssetVoiceNote (VoiceNoteId PRIMARY KEY, VoiceNoteName, VoiceNoteFile, Duration, ObjectId TEXT, ObjectType TEXT,
    ObjectStatusId TEXT, CreatedDate DATETIME, CreatedBy TEXT, ModifiedDate DATETIME, EntryDate DATETIME);
CREATE TABLE Assets (ModifiedDate DATETIME, ContainerId TEXT, DataStatusId INTEGER, AssetId TEXT PRIMARY KEY,
    ObjectStatusId TEXT, Cmms_AssetId TEXT, RootAssetId TEXT, ParentAssetId TEXT, OrganizationId TEXT,
    AssetTypeId TEXT, AdminDesc TEXT, AssetNum REAL, PhaseNum REAL, CreatedDate DATETIME,
    DefaultCompositeViewId TEXT, SerialNumber TEXT);
CREATE TABLE AssetsRelatedToMeasurements (AssetId TEXT, MeasurementType, OrganizationId TEXT, PRIMARY KEY (AssetId, MeasurementType));
CREATE TABLE Cache (Key TEXT PRIMARY KEY, Value TEXT, Deployment TEXT, LastUpdate DATETIME DEFAULT CURRENT_TIMESTAMP);
CREATE TABLE ClientServiceChanel (OrganizationID TEXT, OperationID TEXT, OperationType TEXT, IsResponseToBeNotifiedFromService
    INTEGER, PRIMARY KEY (OrganizationID, OperationID));
CREATE TABLE CnxCapacitanceMeasurement (Magnitude TEXT, Unit TEXT, Value REAL, CnxMeasurementDetailId, State INTEGER, DisplayValue,
    MeasurementDetailId TEXT);
CREATE TABLE CnxLiveDataMeasurementDetail (MeasurementDetailId TEXT, CnxMeasurementDetailId, CaptureDate DATETIME, Magnitude TEXT, Unit TEXT,
    Value REAL, DisplayValue, State INTEGER);
CREATE TABLE CnxPrimaryMeasurement (Value REAL, State INTEGER, Magnitude TEXT, Unit TEXT, CnxMeasurementDetailId, DisplayValue,
    MeasurementDetailId TEXT);
CREATE TABLE CnxSecondaryMeasurement (DisplayValue, Magnitude TEXT, Unit TEXT, Value REAL, CnxMeasurementDetailId, State INTEGER,
    MeasurementDetailId TEXT);
CREATE TABLE CnxTertiaryMeasurement (DisplayValue, Magnitude TEXT, Unit TEXT, Value REAL, CnxMeasurementDetailId, State INTEGER,
    MeasurementDetailId TEXT);
CREATE TABLE CoachMarkDetails (ConnectTool INTEGER, ConnectToolAction INTEGER, UserId TEXT PRIMARY KEY, ExplorerView INTEGER,
    ExplorerViewAction INTEGER, GroupActions INTEGER, GroupActionsAction INTEGER, DownloadMeasurement
    INTEGER, DownloadMeasurementAction INTEGER, CreateReport INTEGER, CreateReportAction INTEGER);
CREATE TABLE DataTransferReport (ReportId TEXT, MeasurementGroupId TEXT);
CREATE TABLE DevExpressReports (Id PRIMARY KEY, Name TEXT, ReportType INTEGER, LastModifiedTime DATETIME, LastModifiedBy TEXT,
    CreatedBy TEXT, ObjectStatusId TEXT, IsSystemDefault INTEGER, TemplateContent BLOB, MeasurementData
    TEXT, MetaData TEXT, TempUnit INTEGER, LengthUnit INTEGER, CreationTime DATETIME, ReportContent BLOB);
CREATE TABLE DevExpressTemplates (ID INTEGER, Name TEXT, ReportType INTEGER, LastModifiedTime DATETIME, LastModifiedBy TEXT,
    IsSystemDefault INTEGER, ObjectStatusId TEXT, TemplateContent BLOB, MetaData TEXT, Version TEXT,
    CreatedBy TEXT, CreationTime DATETIME);
CREATE TABLE DeviceTypes (DeviceType TEXT, DisplayDeviceType, ObjectStatusId TEXT);
CREATE TABLE FeatureToggle (Version TEXT, FeatureDesc TEXT, FeatureActiveFlag TEXT, FeatureToggleId INTEGER PRIMARY KEY
    AUTOINCREMENT);
CREATE TABLE FenlaZaPatchTable (UserId TEXT, OrganizationId TEXT, PatchType, Content, Id INTEGER PRIMARY KEY AUTOINCREMENT);
CREATE TABLE FileNameSuffixMapping (DeviceType TEXT, FilenameSuffix TEXT, DisplayName TEXT);
CREATE TABLE FswSkipTable (FilePath TEXT, SyncFilesListType INTEGER);
CREATE TABLE InspectionAssetMapper (InspectionId TEXT, AssetId TEXT, ParentId TEXT, IsExpandable INTEGER, IsSelected INTEGER,
    AssetContainerId TEXT, PRIMARY KEY (InspectionId, AssetId));
CREATE TABLE InspectionDetails (ModifiedDate DATETIME, ObjectStatusId TEXT, DataStatusId INTEGER, Id PRIMARY KEY, Name TEXT,
    ClientName TEXT, SiteName TEXT, Status TEXT, ModifiedBy TEXT, CreatedBy TEXT, CreatedDate DATETIME,
    NumberOfAssetsOrTestPoints INTEGER);
CREATE TABLE InsulationMeasurementDetail (Id TEXT PRIMARY KEY, CaptureDate DATETIME, ReadingTag TEXT, TemperatureCompensation REAL,
    TestDuration TEXT, AssetId TEXT, ObjectStatusId TEXT, UploadRetryCount INTEGER DEFAULT 0,
    DataStatusId INTEGER, MeasurementHeaderId TEXT, CreatedDate DATETIME, ModifiedDate DATETIME,
    Comments TEXT, ReadingNumber INTEGER, TimeLimit TEXT, TestVoltage INTEGER, ReasonForTestEnd TEXT,
    RampOn INTEGER, MeasuredPI TEXT, MeasuredDAR TEXT, ModelName TEXT, AssetDescription,
    AssetContainerDescription, Humidity REAL, CreatedBy TEXT, DeviceType TEXT, OriginalName TEXT,
    Severity INTEGER, UserAccountId TEXT);
CREATE TABLE InsulationReportCoverPage (CoverPage INTEGER, ReportId TEXT, Id PRIMARY KEY);
CREATE TABLE KnownTools (UserAccountId TEXT, SerializedObject TEXT, UNIQUE (UserAccountId, SerializedObject));
CREATE TABLE Languages (LanguageId TEXT PRIMARY KEY, Description TEXT);
-- The languages LanguageLookup has phrase tables for (a profile offers them; a new user has 'en').
INSERT INTO Languages (LanguageId, Description) VALUES ('cs', 'Czech'), ('de', 'German'), ('en', 'English'),
    ('es', 'Spanish'), ('fi', 'Finnish'), ('fr', 'French'), ('it', 'Italian'), ('ja', 'Japanese'), ('ko', 'Korean'),
    ('pl', 'Polish'), ('pt', 'Portuguese'), ('ru', 'Russian'), ('sv', 'Swedish'), ('tr', 'Turkish'),
    ('zh-CHS', 'Simplified Chinese'), ('zh-CHT', 'Traditional Chinese');
CREATE TABLE MeasurementDetails (AssetId TEXT, AssetDescription, AssetContainerDescription, ModifiedDate DATETIME, DataStatusId
    INTEGER, CaptureDate DATETIME, Preview BLOB, MeasurementValue REAL, MaxMeasValue REAL, MinMeasValue
    REAL, MeasurementDetailId TEXT PRIMARY KEY, ObjectStatusId TEXT, UploadRetryCount INTEGER DEFAULT 0,
    OriginalName TEXT, CreatedDate DATETIME, MeasurementFilePath TEXT, IsS3UploadRequired INTEGER,
    MeasurementHeaderId TEXT, MeasurementMagnitudeId TEXT, AggregationTypeId TEXT,
    MeasurementDisplayValue REAL, MetaData TEXT, MeasurementFile TEXT, MeasFileHash TEXT,
    AnnotationMeasurementFile TEXT, Comments TEXT, ModelName TEXT, DeviceType TEXT, Severity INTEGER,
    OriginalFileHash TEXT, FcCloudMeasurement INTEGER, Comment, DetailType, DiskPath, FileHash TEXT,
    Location TEXT, MaxTemp, MinTemp, NameForBearing, NameForMotor, NameForVibration, ProcessingStatusId);
CREATE TABLE MeasurementGroups (ModifiedDate DATETIME, ObjectStatusId TEXT, DataStatusId INTEGER, MeasurementGroupId TEXT PRIMARY
    KEY, CreatedDate DATETIME, MeasurementHeaderCount, VoiceNotesCount, TextNotesCount, EquipmentId
    TEXT, OrganizationId TEXT, ISSyncedWithCloud, AcousticMeasurementGroupId TEXT, UserAccountId TEXT,
    DeviceType TEXT, Name TEXT, ProcessingStatusId, MeasurementTypeId TEXT);
CREATE TABLE MeasurementHeaders (ModifiedDate DATETIME, ObjectStatusId TEXT, DataStatusId INTEGER, MeasurementHeaderId TEXT PRIMARY
    KEY, MeasurementTypeId TEXT, UserAccountId TEXT, CaptureModeId TEXT, MeasurementTestId TEXT,
    WorkOrderId TEXT, TestPointId TEXT, DeviceId TEXT, MeasurementGroupId TEXT, PhaseNum REAL,
    CreatedDate DATETIME, CaptureDate DATETIME, MeasurementDetailCount INTEGER, CreatedBy TEXT,
    ImpulseCount, ModifiedBy TEXT, SystemCreationDate);
CREATE TABLE MeasurementSeverity (Name TEXT, ObjectStatusId TEXT, SeverityId TEXT, SeverityText, Style);
CREATE TABLE MeasurementTests (MeasurementTestId TEXT PRIMARY KEY, MeasurementGroupId TEXT, SerializedObject TEXT);
CREATE TABLE NonThermalImageDownloadDetails (ImagePath, ModelName TEXT, CaptureDate DATETIME);
CREATE TABLE OfflineLogs (LogId INTEGER PRIMARY KEY AUTOINCREMENT, LogData, LogDate);
CREATE TABLE RefreshTokenData (UserAccountId TEXT PRIMARY KEY, RefreshToken);
CREATE TABLE Report (ReportId TEXT PRIMARY KEY, AdminDesc TEXT, ReportTypeId TEXT, ModifiedDate DATETIME, ModifiedBy
    TEXT, CreatedBy TEXT, ObjectStatusId TEXT, OrganizationId TEXT, PdfDataFilePath, CreatedDate
    DATETIME, DataStatusId INTEGER);
CREATE TABLE ReportSyncStatusInformation (OrganizationId TEXT, TotalDataCount INTEGER, DownloadedDataCount INTEGER, CreatedTime DATETIME,
    ModifiedTime DATETIME, TaskType INTEGER, DataStatusType INTEGER, ID INTEGER PRIMARY KEY
    AUTOINCREMENT, UpdatedDataOffset INTEGER);
CREATE TABLE ReportTypes (ReportTypeId TEXT);
CREATE TABLE Reports (Id PRIMARY KEY, Title TEXT, SubTitle, Type, CreationTime, CreatedBy TEXT, LastModifiedTime TEXT,
    LastModifiedBy TEXT, SyncStatus INTEGER, FilePath TEXT, FileContent, Details, ObjectStatusId TEXT,
    TemplateId, MeasurementDetailIds, DocxContent, DocxFilePath);
CREATE TABLE SavedReports (ReportId TEXT, ReportStatusId, GenerateType, ReportTypeId TEXT);
CREATE TABLE SelectedTargetGroupsForSavedReport (MeasurementGroupId TEXT, ReportId TEXT);
CREATE TABLE Settings (Key TEXT PRIMARY KEY, Value TEXT);
CREATE TABLE SlimUpdateDetails (UpdateStatus, SlimUpdateVersion PRIMARY KEY, RequiredAppVersion);
CREATE TABLE SyncStatusInformation (UserID TEXT, TotalDataCount INTEGER, DownloadedDataCount INTEGER, DataType INTEGER, CreatedTime
    DATETIME, ModifiedTime DATETIME, taskType, dataStatusType, ID INTEGER PRIMARY KEY AUTOINCREMENT,
    UpdatedMeasurementsOffset INTEGER DEFAULT 0, LoadDataToUI INTEGER);
CREATE TABLE Templates (Type INTEGER, Id PRIMARY KEY, Title TEXT, FileContent, IsDefaultTemplate, SubTitle, CreationTime,
    CreatedBy TEXT, LastModifiedTime TEXT, LastModifiedBy TEXT, SyncStatus INTEGER, ObjectStatusId TEXT);
CREATE TABLE TextNotes (MeasurementGroupId TEXT, TextNoteId TEXT PRIMARY KEY, TextTitle TEXT, Note TEXT, ObjectId TEXT,
    ObjectType TEXT, CreatedDate DATETIME, CreatedBy TEXT, ModifiedDate DATETIME, ObjectStatusId TEXT,
    DataStatusId INTEGER);
CREATE TABLE ThermalImageDetails (ImageDetailId PRIMARY KEY, MeasurementDetailId TEXT, CelsiusMarkerDetails, FahrenheitMarkerDetails,
    KelvinMarkerDetails, CelsiusImageInfoDetails, FahrenheitImageInfoDetails, KelvinImageInfoDetails,
    Annotations TEXT, SecondaryReadings TEXT);
CREATE TABLE ThermalImageIRPhotoNotes (PhotoNoteId TEXT PRIMARY KEY, MeasurementDetailId TEXT, PhotoNoteName TEXT, PhotoNotePreview BLOB);
CREATE TABLE ThermalImagePhotoNotes (PhotoNoteId TEXT PRIMARY KEY, MeasurementDetailId TEXT, PhotoNoteName TEXT, PhotoNotePreview BLOB);
CREATE TABLE ThermalImagePreviewDetails (CelsiusPreview BLOB, FahrenheitPreview BLOB, KelvinPreview BLOB, MeasurementDetailId TEXT,
    PreviewDetailId PRIMARY KEY, CelsiusPreviewWithScale, KelvinPreviewWithScale,
    FahrenheitPreviewWithScale, VisibleLightImage BLOB);
CREATE TABLE ToolAuthentication (SerialNumber TEXT, UserAccountId TEXT, Token TEXT, TokenValidity TEXT, PIN TEXT, PRIMARY KEY
    (SerialNumber, UserAccountId));
CREATE TABLE UserFolder (UserAccountId TEXT PRIMARY KEY, MailIdFolder, ParentFolder DEFAULT 'ZenmeRex', CloudFolder DEFAULT 'FC Cloud');
CREATE TABLE Users (CoachMarkCount INTEGER, UserAccountId TEXT PRIMARY KEY, AssetCoachMarkCount INTEGER, IsAppIdle
    INTEGER, Username TEXT, RoleId TEXT, JobRoleId TEXT, MeasurementsFolder, SyncLastRunTime TEXT,
    Password TEXT, FullName TEXT, PhoneNumber TEXT, CountryId TEXT, Deployment INTEGER, OrganizationID
    TEXT, TemperatureUnit TEXT DEFAULT 1, ServicePassword TEXT, AssetLicensed INTEGER, Token TEXT, TokenTime
    DATETIME, SubscriptionId, ProductId, AssetFreeTrailExp DATETIME, IsAuthorized INTEGER, UserType
    INTEGER, FirstName TEXT, LastName TEXT, LanguageId TEXT DEFAULT 'en', SYNCDATAOFFSET, ServiceLastModifiedTime,
    LengthUnit INTEGER, SyncStatus INTEGER DEFAULT 0, MoveRequested, UserSettings, SyncInProgress INTEGER,
    AssetsLicenseNotificationCount INTEGER, AcousticMeasurementGroupId TEXT);
CREATE TABLE VoiceNotes (VoiceNoteId PRIMARY KEY, MeasurementGroupId TEXT, SerializedObject TEXT);
