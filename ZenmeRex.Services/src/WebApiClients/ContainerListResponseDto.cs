namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    /// Container List Response Dto
    /// </summary>
    public class ContainerListResponseDto : ResponseDto
    {
        /// <summary>
        /// container list
        /// </summary>
        public List<ContainerDto> ContainerList { get; set; }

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
