using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.Tools
{
    /// <summary>
    /// A tool remembered per user; every member is writable so the record can be filled from the
    /// database.
    /// </summary>
    public interface IKnownTool
    {
        /// <summary>
        /// A database unique identifier of the tool
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// Wi-Fi Station Guid
        /// </summary>
        string WirelessId { get; set; }
        /// <summary>
        /// Serial number
        /// </summary>
        string SerialNumber { get; set; }
        /// <summary>
        /// Model of the tool
        /// </summary>
        string Model { get; set; }
        /// <summary>
        /// Connection channel
        /// </summary>
        CommunicationChannel Channel { get; set; }
        /// <summary>
        /// Name of the tool
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Identifier of the user that added the tool to the users known tools
        /// </summary>
        string UserId { get; set; }
    }
}
