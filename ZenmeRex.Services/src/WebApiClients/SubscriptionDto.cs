namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Subscription Not ResponseDto
    /// </summary>
    public class SubscriptionDto
    {
        /// <summary>
        /// expiration date
        /// </summary>
        public long? expirationDate { get; set; }

        /// <summary>
        /// comment
        /// </summary>
        public string comment { get; set; }

    }
}
