/*
 * Read-only subscription summary: expiry date and product level description.
 */
using System;

namespace ZenmeRex.ModelEntities.Membership
{
    public interface ISubscriptionDetails
    {
        DateTime ExpirationDate { get; }

        string ProductLevelDescription { get; }
    }
}
