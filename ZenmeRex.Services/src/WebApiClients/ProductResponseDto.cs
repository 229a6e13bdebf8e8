namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    ///     Product ResponseDto
    /// </summary>
    public class ProductResponseDto : ResponseDto
    {
        /// <summary>
        ///     Product Dto
        /// </summary>
        public ProductDto product { get; set; }
    }
}
