namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    ///     Product Level ResponseDto
    /// </summary>
    public class ProductLevelDto
    {
        /// <summary>
        /// product level id
        /// </summary>
        public string productLevelId { get; set; }

        /// <summary>
        /// admin description
        /// </summary>
        public string adminDesc { get; set; }
    }
}
