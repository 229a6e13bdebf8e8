namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Struct for creating json object.
    /// <param name="organizationId">organization Id</param>
    /// <param name="containerId">container id</param>
    /// <param name="parentContainerId">Parent container Id</param>
    /// <param name="adminDesc">admin desc</param>
    /// <param name="modifiedDate">Modified date</param>
    /// <param name="objectStatusId">Object status id</param>
    /// </summary>
    public class ContainerDto
    {
        /// <summary>
        /// container id
        /// </summary>
        public string containerId { get; set; }

        /// <summary>
        /// parent container id
        /// </summary>
        public string parentContainerId { get; set; }

        /// <summary>
        /// organization id
        /// </summary>
        public string organizationId { get; set; }

        /// <summary>
        /// admin description
        /// </summary>
        public string adminDesc { get; set; }

        /// <summary>
        /// object status id
        /// </summary>
        public string objectStatusId { get; set; }

        /// <summary>
        /// created date
        /// </summary>
        public long createdDate { get; set; }

        /// <summary>
        /// modified date
        /// </summary>
        public long modifiedDate { get; set; }
    }
}
