using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Subscription DTO
    /// </summary>
    public class SubscriptionResponseDto : ResponseDto
    {
        /// <summary>
        /// Subscription Dto
        /// </summary>
        public SubscriptionDto Subscription { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public StatusCode? Status { get; set; }
    }
}
