using System;

namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The subscription details model.
    /// </summary>
    public class SubscriptionDetails : ISubscriptionDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionDetails"/> class.
        /// </summary>
        /// <param name="expirationDate">The expiration date.</param>
        /// <param name="productLevelDescription">The product level description.</param>
        public SubscriptionDetails(DateTime expirationDate, string productLevelDescription)
        {
            // Both properties are getter-only, so the instance cannot change after construction.
            ExpirationDate = expirationDate;
            ProductLevelDescription = productLevelDescription;
        }

        #region ISubscriptionDetails Members

        /// <summary>
        /// Gets the expiration date.
        /// </summary>
        /// <value>The expiration date.</value>
        public DateTime ExpirationDate { get; }

        /// <summary>
        /// Gets the product level description.
        /// </summary>
        /// <value>The product level description.</value>
        public string ProductLevelDescription { get; }
        #endregion
    }
}
