using System.Runtime.Serialization;
using Catel.Runtime.Serialization;

namespace ZenmeRex.ModelEntities.Membership.Default
{
	/// <summary>
	/// The user folder model.
	/// </summary>
    public class UserFolder : IUserFolder
    {
        #region IUserFolder Members
        /// <summary>
        /// Gets userid.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string UserId { get; set; }

        /// <summary>
        /// Gets parentfolder name.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string ParentFolder { get; set; }

        /// <summary>
        /// Gets mail id folder name.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string MailIdFolder { get; set; }

        /// <summary>
        /// Gets cloud folder name.
        /// </summary>
        [DataMember]
        [IncludeInSerialization]
        public string CloudFolder { get; set; }
        #endregion
    }
}
