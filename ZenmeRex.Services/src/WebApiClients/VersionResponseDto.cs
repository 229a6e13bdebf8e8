using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Version response DTO is a data model that access to the response for version API.
    /// </summary>
    public class VersionResponseDto : ResponseDto
    {
        /// <summary>
        /// Holds the version value from the reply body.
        /// </summary>
        public string version { get; set; }
    }
}
