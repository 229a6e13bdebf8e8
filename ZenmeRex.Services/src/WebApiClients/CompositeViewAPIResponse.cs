namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Composite View API Response
    /// </summary>
    public class CompositeViewAPIResponse : ResponseDto
    {
        /// <summary>
        /// Composite view object
        /// </summary>
        public CompositeViewDto compositeView { get; set; }
    }
}
