namespace ZenmeRex.Services.WebApiClients
{
    using System.Collections.Generic;

    /// <summary>
    ///     Product Level ResponseDto
    /// </summary>
    public class ProductLevelResponseDto : ResponseDto
    {
        /// <summary>
        ///     List of productlevel entries
        /// </summary>
        public List<ProductLevelDto> productlevellist { get; set; }
    }
}
