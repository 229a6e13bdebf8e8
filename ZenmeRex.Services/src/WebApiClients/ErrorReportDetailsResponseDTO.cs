namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Error Report Details Response DTO
    /// </summary>
    public class ErrorReportDetailsResponseDTO : ResponseDto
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
