namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    ///     Product ResponseDto
    /// </summary>
    public class ProductDto
    {
        /// <summary>
        ///     product level Id
        /// </summary>
        public string productLevelId { get; set; }
    }
}
