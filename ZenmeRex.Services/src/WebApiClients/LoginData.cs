using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using System;

namespace ZenmeRex.Services.WebApiClients
{
    ///<summary>
    /// Login authentication success Data
    ///</summary>
    public struct LoginData
    {
        /// <summary>
        /// Token
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// User
        /// </summary>
        public IUser User { get; private set; }

        ///<summary>
        ///Initializes the Login data class
        ///</summary>
        public LoginData(IUser user) : this()
        {
            // A null user throws here. Token keeps the value read now, not later changes to
            // user.Token.
            Token = user.Token;
            User = user;
        }

        ///<summary>
        /// Resets the Token and User data
        ///</summary>
        public void Reset()
        {
            Token = string.Empty;
            User = null;
        }

        /// <summary>
        /// Is Login true
        /// </summary>
        public bool IsLoggedIn
        {
            // False after Reset or for default(LoginData). It needs a non-empty Token and an
            // authorized User.
            get { return User != null && !String.IsNullOrEmpty(Token) && User.IsAuthorized; }
        }
    }
}
