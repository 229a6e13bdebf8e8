using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// As response DTO is a data model that access to the response for get 
    /// Feature toggle from server 
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.WebApiClients.ResponseDto" />
    public class FeatureToggleResponseDto : ResponseDto
    {
        /// <summary>
        /// Gets or sets the features.
        /// </summary>
        /// <value>
        /// The feature flags from server.
        /// </value>
        public List<FeatureToggleDTO> features { get; set; }

        /// <summary>
        /// Gets or sets the count.
        /// </summary>
        /// <value>
        /// The count.
        /// </value>
        public int count { get; set; }
    }
}
