namespace ZenmeRex.Services.WebApiClients
{
    using Newtonsoft.Json;

    /// <summary>
    /// Feedback Details Response DTO
    /// </summary>
    public class FeedbackDetailsResponseDTO : ResponseDto
    {
        /// <summary>
        /// Gets or sets metadata
        /// </summary>
        public string metadata { get; set; }

        /// <summary>
        /// Gets or sets entity
        /// </summary>
        public object entity { get; set; }
    }
}
