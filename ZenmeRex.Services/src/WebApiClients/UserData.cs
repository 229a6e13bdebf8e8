using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// As user account DTO is a data model that defines user account model
    /// </summary>
    public class UserAccountDto
    {
        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        /// <value>
        /// The email address.
        /// </value>
        public string emailAddr { get; set; }

        /// <summary>
        /// Gets or sets the name of the user.
        /// </summary>
        /// <value>
        /// The name of the user.
        /// </value>
        public string userName { get; set; }

        /// <summary>
        /// Gets or sets the full name.
        /// </summary>
        /// <value>
        /// The full name.
        /// </value>
        public string fullName { get; set; }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>
        /// The phone number.
        /// </value>
        public string phoneNum { get; set; }

        /// <summary>
        /// Gets or sets the user account identifier.
        /// </summary>
        /// <value>
        /// The user account identifier.
        /// </value>
        public string userAccountId { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string pword { get; set; }

        /// <summary>
        /// Gets or sets the role identifier.
        /// </summary>
        /// <value>
        /// The role identifier.
        /// </value>
        public string roleId { get; set; }

        /// <summary>
        /// Gets or sets the country identifier.
        /// </summary>
        /// <value>
        /// The country identifier.
        /// </value>
        public string countryId { get; set; }
        /// <summary>
        /// Gets or sets the email ok.
        /// </summary>
        /// <value>
        /// The email ok.
        /// </value>
        public string emailOk { get; set; }

        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>
        /// The organization identifier.
        /// </value>
        public string organizationId { get; set; }

        /// <summary>
        /// Gets or sets the job role identifier.
        /// </summary>
        /// <value>
        /// The job role identifier.
        /// </value>
        public string jobRoleId { get; set; }

        /// <summary>
        /// Gets or sets the password reset identifier.
        /// </summary>
        /// <value>
        /// The password reset identifier.
        /// </value>
        public string passwordResetId { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>
        /// The first name.
        /// </value>
        public string firstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        public string lastName { get; set; }
        /// <summary>
        /// Gets or sets email is verified.
        /// </summary>
        public string isEmailVerified { get; set; }
        /// <summary>
        /// Gets or sets subscription Id.
        /// </summary>
        public string subscriptionId { get; set; }
        /// <summary>
        /// Gets or sets product Id.
        /// </summary>
        public string productId { get; set; }

        /// <summary>
        /// Gets or sets the List of Features Alloted for users
        /// </summary>
        public List<FeatureDTO> features { get; set; }

        /// <summary>
        /// Gets or sets the List of subscription alloted for the device(list) login.
        /// </summary>
        public List<DeviceSubscriptionDTO> deviceSubscriptions { get; set; }
    }

    /// <summary>
    /// One subscription and product pair from the user's deviceSubscriptions list.
    /// </summary>
    public class DeviceSubscriptionDTO
    {
        /// <summary>
        /// Gets or sets subscription Id.
        /// </summary>
        public string subscriptionId { get; set; }

        /// <summary>
        /// Gets or sets product Id.
        /// </summary>
        public string productId { get; set; }
    }

    /// <summary>
    /// A feature granted to the user, given as an id and its description.
    /// </summary>
    public class FeatureDTO
    {
        public string featureId { get; set; }

        public string adminDesc { get; set; }
    }
    /// <summary>
    /// As individual user DTO is a data model that defines individual user's account data
    /// </summary>
    public class IndividualUserDto
    {
        /// <summary>
        /// Gets or sets the user.
        /// </summary>
        /// <value>
        /// The user.
        /// </value>
        public UserAccountDto user { get; set; }

        /// <summary>
        /// Gets or sets the organization data.
        /// </summary>
        /// <value>
        /// The organization.
        /// </value>
        public OrganizationDto organization { get; set; }
    }

    /// <summary>
    /// As organization DTO is a data model that defines organization model
    /// </summary>
    public class OrganizationDto
    {
        /// <summary>
        /// Gets or sets the organization identifier.
        /// </summary>
        /// <value>
        /// The organization identifier.
        /// </value>
        public string organizationId { get; set; }

        /// <summary>
        /// Gets or sets the organization name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string name { get; set; }
    }

    /// <summary>
    /// As contries DTO is a data model that defines contries model
    /// </summary>
    public class CountryDto
    {
        /// <summary>
        /// Gets or sets the country identifier.
        /// </summary>
        /// <value>
        /// The country identifier.
        /// </value>
        public string countryId { get; set; }

        /// <summary>
        /// Gets or sets the country code.
        /// </summary>
        /// <value>
        /// The country code.
        /// </value>
        public string countryCode { get; set; }

        /// <summary>
        /// Gets or sets the admin desc.
        /// </summary>
        /// <value>
        /// The admin desc.
        /// </value>
        public string adminDesc { get; set; }
        /// <summary>
        /// Gets or sets the continent code.
        /// </summary>
        /// <value>
        /// The continent code.
        /// </value>
        public string continentCode { get; set; }
    }

    /// <summary>
    /// As model class related to response data from server in case of getting Feature Flags
    /// </summary>
    public class FeatureToggleDTO
    {
        /// <summary>
        /// Gets or sets the toggle feature.
        /// </summary>
        /// <value>
        /// The feature.
        /// </value>
        public string feature { get; set; }
        /// <summary>
        /// Gets or sets the version of feature.
        /// </summary>
        /// <value>
        /// The version.
        /// </value>
        public string version { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is visible.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
        /// </value>
        public bool isVisible { get; set; }
    }

    /// <summary>
    /// As job role DTO is a data model that defines job role model
    /// </summary>
    public class JobRoleDto
    {
        /// <summary>
        /// Gets or sets the job role identifier.
        /// </summary>
        /// <value>
        /// The job role identifier.
        /// </value>
        public string jobRoleId { get; set; }

        /// <summary>
        /// Gets or sets the admin desc.
        /// </summary>
        /// <value>
        /// The admin desc.
        /// </value>
        public string adminDesc { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [visibility definition]].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [visibility definition]; otherwise, <c>false</c>.
        /// </value>
        public bool visibilityFlg { get; set; }

        /// <summary>
        /// Gets or sets the sort order.
        /// </summary>
        /// <value>
        /// The sort order.
        /// </value>
        public int sortOrder { get; set; }
    }
}
