namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Struct for creating json object.
    /// <param name="compositeViewId">composite view id</param>
    /// <param name="organizationId">organization id</param>
    /// <param name="objectStatusId">object status id</param>
    /// <param name="imageFile">image file</param>
    /// <param name="imageDesc">image description</param>
    /// <param name="imageHeight">imgae Height</param>
    /// <param name="imageWidth">image width</param>
    /// <param name="createdDate">created date</param>
    /// <param name="modifiedDate">modified date</param>
    /// </summary>
    public class CompositeViewDto
    {
        /// <summary>
        /// composite view id
        /// </summary>
        public string compositeViewId { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// organization id
        /// </summary>
        public string organizationId { get; set; }

        /// <summary>
        /// image file
        /// </summary>
        public string imageFile { get; set; }

        /// <summary>
        /// image description
        /// </summary>
        public string imageDesc { get; set; }

        /// <summary>
        /// image height
        /// </summary>
        public double imageHeight { get; set; }

        /// <summary>
        /// image width
        /// </summary>
        public double imageWidth { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long? createdDate { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long? modifiedDate { get; set; }
    }

    /// <summary>
    /// Struct for creating json object.
    /// <param name="ViewMarkerId">View Marker Id</param>
    /// <param name="compositeViewId">composite View Id</param>
    /// <param name="objectId">object id</param>
    /// <param name="objectType">object type</param>
    /// <param name="objectStatusId">object status Id</param>
    /// <param name="XCoordinate">x coordinate</param>
    /// <param name="YCoordinate">Y coordinate</param>
    /// <param name="Width">width</param>
    /// <param name="Height">height</param>
    /// <param name="createdDate">created date</param>
    /// <param name="modifiedDate">modified date</param>
    /// </summary>
    public class ViewMarkerDto
    {
        /// <summary>
        /// ViewMarker Id
        /// </summary>
        public string ViewMarkerId { get; set; }

        /// <summary>
        /// Composite View Id
        /// </summary>
        public string CompositeViewId { get; set; }

        /// <summary>
        /// Object Id
        /// </summary>
        public string ObjectId { get; set; }

        /// <summary>
        /// Object Type
        /// </summary>
        public string ObjectType { get; set; }

        /// <summary>
        /// Object Status Id
        /// </summary>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// X Coordinate
        /// </summary>
        public long? XCoordinate { get; set; }

        /// <summary>
        /// Y Coordinate
        /// </summary>
        public long? YCoordinate { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        public double? Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public double? Height { get; set; }

        /// <summary>
        /// Created Date
        /// </summary>
        public long? CreatedDate { get; set; }

        /// <summary>
        /// Modified Date
        /// </summary>
        public long? ModifiedDate { get; set; }
    }

    /// <summary>
    /// Struct for creating json object.
    /// <param name="AlarmTypeId">alarm type id</param>
    /// <param name="AlarmId">alarm id</param>
    /// <param name="AlarmType">alarm type</param>
    /// <param name="AlertType">Type of alarm alert</param>
    /// <param name="AdminDesc">alarm description</param>
    /// <param name="AlertDesc">alarm alert description</param>
    /// <param name="ParentAssetId">parent asset id</param>
    /// <param name="TriggeredDate">Triggered date</param>
    /// <param name="MeasUnitId">measure unit id</param>
    /// <param name="High">High value</param>
    /// <param name="Low">low value</param>
    /// <param name="TriggeredValue">Triggered value</param>
    /// <param name="ObjectStatusId">object status id</param>
    /// <param name="ChannelId">Channel Id's list</param>
    /// <param name="AssetIds">assets id's list</param>
    /// <param name="RequestorId">Requestor id</param>
    /// <param name="RequestorNotified">Requestor Notified</param>
    /// <param name="AdminNotified">admin Notified</param>
    /// <param name="TeamMemberUserIds">Team member userids</param>
    /// <param name="CreatedDate">Created date</param>
    /// <param name="ModifiedDate">Modified date</param>
    /// <param name="Notifications">Alarm user Notification</param>
    /// </summary>
    public class AssetAlarmDto
    {
        /// <summary>
        /// Gets or sets AlarmTypeId
        /// </summary>
        public string AlarmTypeId { get; set; }

        /// <summary>
        /// Gets or sets AlarmId
        /// </summary>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets AlarmType
        /// </summary>
        public long? AlarmType { get; set; }

        /// <summary>
        /// Gets or sets AlertType
        /// </summary>
        public long? AlertType { get; set; }

        /// <summary>
        /// Gets or sets AdminDesc
        /// </summary>
        public string AdminDesc { get; set; }

        /// <summary>
        /// Gets or sets AlertDesc
        /// </summary>
        public string AlertDesc { get; set; }

        /// <summary>
        /// Gets or sets ParentAssetId
        /// </summary>
        public string ParentAssetId { get; set; }

        /// <summary>
        /// Gets or sets TriggeredDate
        /// </summary>
        public long? TriggeredDate { get; set; }

        /// <summary>
        /// Gets or sets MeasUnitId
        /// </summary>
        public string MeasUnitId { get; set; }

        /// <summary>
        /// Gets or sets High
        /// </summary>
        public double? High { get; set; }

        /// <summary>
        /// Gets or sets Low
        /// </summary>
        public double? Low { get; set; }

        /// <summary>
        /// Gets or sets TriggeredValue
        /// </summary>
        public double? TriggeredValue { get; set; }

        /// <summary>
        /// Gets or sets ObjectStatusId
        /// </summary>
        public string ObjectStatusId { get; set; }

        /// <summary>
        /// Gets or sets ChannelId
        /// </summary>
        public List<string> ChannelId { get; set; }

        /// <summary>
        /// Gets or sets AssetIds
        /// </summary>
        public List<string> AssetIds { get; set; }

        /// <summary>
        /// Gets or sets RequestorId
        /// </summary>
        public string RequestorId { get; set; }

        /// <summary>
        /// Gets or sets RequestorNotified
        /// </summary>
        public bool? RequestorNotified { get; set; }

        /// <summary>
        /// Gets or sets AdminNotified
        /// </summary>
        public bool? AdminNotified { get; set; }

        /// <summary>
        /// Gets or sets TeamMemberUserIds
        /// </summary>
        public List<string> TeamMemberUserIds { get; set; }

        /// <summary>
        /// Gets or sets CreatedDate
        /// </summary>
        public long? CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets ModifiedDate
        /// </summary>
        public long? ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets Notifications
        /// </summary>
        public List<AlarmNotificationDto> Notifications { get; set; }
    }

    /// <summary>
    /// Struct for creating json object.
    /// <param name="AlarmId">alarm id</param>
    /// <param name="SessionId">session id</param>
    /// <param name="UserAccountId">user account id</param>
    /// <param name="AssetId">asset id</param>
    /// <param name="FullName">full name</param>
    /// <param name="Read">is alarm read</param>
    /// </summary>
    public class AlarmNotificationDto
    {
        /// <summary>
        /// Gets or sets AlarmId
        /// </summary>
        public string AlarmId { get; set; }

        /// <summary>
        /// Gets or sets SessionId
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// Gets or sets UserAccountId
        /// </summary>
        public string UserAccountId { get; set; }

        /// <summary>
        /// Gets or sets AssetId
        /// </summary>
        public string AssetId { get; set; }

        /// <summary>
        /// Gets or sets FullName
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets Read
        /// </summary>
        public bool? Read { get; set; }
    }

    /// <summary>
    /// Struct for creating json object.
    /// <param name="ToolConfigId">tool config id</param>
    /// <param name="Rpm">tool rpm</param>
    /// <param name="MachineCategory">tool machine category</param>
    /// <param name="AssetIds">asset ids</param>
    /// <param name="ToolId">tool id</param>
    /// <param name="RootAssetId">root asset id</param>
    /// </summary>
    public class ToolConfigDto
    {
        /// <summary>
        /// Gets or sets ToolConfigId
        /// </summary>
        public string ToolConfigId { get; set; }

        /// <summary>
        /// Gets or sets Rpm
        /// </summary>
        public bool? Rpm { get; set; }

        /// <summary>
        /// Gets or sets MachineCategory
        /// </summary>
        public string MachineCategory { get; set; }

        /// <summary>
        /// Gets or sets AssetIds
        /// </summary>
        public List<string> AssetIds { get; set; }

        /// <summary>
        /// Gets or sets ToolId
        /// </summary>
        public string ToolId { get; set; }

        /// <summary>
        /// Gets or sets RootAssetId
        /// </summary>
        public string RootAssetId { get; set; }
    }
}
