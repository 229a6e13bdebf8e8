using System;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.Membership
{
    /// <summary>
    /// The signed-in account with its token, folders, licence and subscription details.
    /// </summary>
    public interface IUser
    {
        string UserId { get; }

        string OrganizationId { get; }

        string FullName { get; set; }

        string Email { get; set; }

        string PhoneNumber { get; set; }

        string RoleId { get; }

        string JobRoleId { get; set; }

        string CountryId { get; set; }

        bool IsNew { get; set; }

        /// <summary>
        /// Read together with TokenTime.
        /// </summary>
        string Token { get; set; }

        DateTime TokenTime { get; set; }

        string MeasurementsFolder { get; set; }

        string Password { get; set; }

        AssetLicense AssetLicensed { get; set; }

        string SubscriptionId { get; set; }

        string ProductId { get; set; }

        string LanguageId { get; set; }

        int CoachMarkCount { get; set; }

        /// <summary>
        /// Gets or sets the deployment of the application, either web service or in device.
        /// </summary>
        UserDeployment Deployment { get; set; }

        /// <summary>
        /// Asset free-trial expiry, set apart from the subscription expiry date.
        /// </summary>
        DateTime AssetFreeTrailExp { get; set; }

        bool IsAuthorized { get; set; }

        /// <summary>
        /// Gets or sets the user.s login type, by default it is FC.
        /// </summary>
        SocialProviderOptions UserType { get; set; }

        /// <summary>
        /// Gets or sets the asset coach mark count.
        /// </summary>
        int AssetCoachMarkCount { get; set; }

        /// <summary>
        /// Name parts kept beside FullName; the two are not kept in step here.
        /// </summary>
        string FirstName { get; set; }

        string LastName { get; set; }
    }
}
