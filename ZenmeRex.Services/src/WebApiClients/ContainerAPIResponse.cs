namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Container API Response
    /// </summary>
    public class ContainerAPIResponse : ResponseDto
    {
        /// <summary>
        /// Container object
        /// </summary>
        public ContainerDto container { get; set; }
    }
}
