using System;
using System.Runtime.Serialization;
using Catel.Runtime.Serialization;
using ZenmeRex.Base.Default;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.Membership.Default
{
    /// <summary>
    /// The user model.
    /// </summary>
    [DataContract]
    public class User : ZenmeRexSavableModelBase, IUser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        public User(User user)
        {
            // Copies the persisted fields by value. IsNew, Deployment, CoachMarkCount and
            // AssetCoachMarkCount are not copied, so the copy keeps their defaults. Throws if user
            // is null.
            UserId = user.UserId;
            OrganizationId = user.OrganizationId;
            FullName = user.FullName;
            Email = user.Email;
            PhoneNumber = user.PhoneNumber;
            RoleId = user.RoleId;
            CountryId = user.CountryId;
            JobRoleId = user.JobRoleId;
            IsEmailVerified = user.IsEmailVerified;
            Token = user.Token;
            TokenTime = user.TokenTime;
            MeasurementsFolder = user.MeasurementsFolder;
            // Password and Token carry the [DataMember] and [IncludeInSerialization] attributes,
            // so they are included wherever this model is serialized.
            Password = user.Password;
            AssetLicensed = user.AssetLicensed;
            SubscriptionId = user.SubscriptionId;
            ProductId = user.ProductId;
            LanguageId = user.LanguageId;
            // AssetFreeTrailExp and TokenTime are value-type DateTime fields. An unset value is
            // DateTime.MinValue, not null.
            AssetFreeTrailExp = user.AssetFreeTrailExp;
            IsAuthorized = user.IsAuthorized;
            UserType = user.UserType;
            FirstName = user.FirstName;
            LastName = user.LastName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="User"/> class.
        /// </summary>
        public User() { }

        #region IUser Members
        /// <summary>
        /// Gets or sets the UserId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string UserId { get; set; }

        /// <summary>
        /// Gets or sets the OrganizationId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string OrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the FullName.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string FullName { get; set; }

        /// <summary>
        /// Gets or sets the Email.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string Email { get; set; }

        /// <summary>
        /// Gets or sets the PhoneNumber.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Gets or sets the RoleId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string RoleId { get; set; }

        /// <summary>
        /// Gets or sets the CountryId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string CountryId { get; set; }

        /// <summary>
        /// Gets or sets the JobRoleId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string JobRoleId { get; set; }

        /// <summary>
        /// Gets a value indicating whether the email is verified.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public bool IsEmailVerified { get; set; }
        /// <summary>
        /// Gets a value indicating whether the user is new.
        /// </summary>
        [ExcludeFromSerialization]
        public bool IsNew { get; set; }

        /// <summary>
        /// Gets or sets the user deployment.
        /// </summary>
        [ExcludeFromSerialization]
        public UserDeployment Deployment { get; set; }
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the token time.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public DateTime TokenTime { get; set; }

        /// <summary>
        /// Gets or sets the measurements folder.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string MeasurementsFolder { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets a value of AssetLicenseType.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public AssetLicense AssetLicensed { get; set; }

        /// <summary>
        /// Gets or sets the SubscriptionId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string SubscriptionId { get; set; }

        /// <summary>
        /// Gets or sets the ProductId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string ProductId { get; set; }

        /// <summary>
        /// Gets or sets the LanguageId.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string LanguageId { get; set; }
        /// <summary>
        /// Gets or sets the date value which is used to determine free asset trial expiration.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public DateTime AssetFreeTrailExp { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user is authorized or not.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public bool IsAuthorized { get; set; }

        /// <summary>
        /// Gets or sets the coach mark count.
        /// </summary>
        public int CoachMarkCount { get; set; }

        /// <summary>
        /// Gets or sets the social provider type which is used to determine the type of user.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public SocialProviderOptions UserType { get; set; }

        /// <summary>
        /// Gets or sets the sssetcoach mark count..
        /// </summary>
        public int AssetCoachMarkCount { get; set; }

        /// <summary>
        /// Gets or sets the user first name field.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the user last name field.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string LastName { get; set; }
        #endregion
    }
}
