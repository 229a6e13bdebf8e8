namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Container List Response Dto
    /// </summary>
    public class ContainerListAPIResponse : ResponseDto
    {
        /// <summary>
        /// Container List
        /// </summary>
        public List<ContainerDto> containerlist { get; set; }

        /// <summary>
        /// Modified Since
        /// </summary>
        public long? LastModified { get; set; }

        /// <summary>
        /// Count
        /// </summary>
        public int? Count { get; set; }
    }
}
