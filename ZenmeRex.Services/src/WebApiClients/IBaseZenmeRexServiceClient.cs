using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Utils;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// Session state shared by all cloud clients.
    /// </summary>
    public interface IBaseZenmeRexServiceClient
    {
        /// <summary>
        /// Gets the id of the current logged user.
        /// </summary>
        string CurrentUserId { get; }
        /// <summary>
        /// Gets the name of the current logged user.
        /// </summary>
        string CurrentUserName { get; }
        /// <summary>
        /// Gets the email of the current logged user.
        /// </summary>
        string CurrentUserEmail { get; }
        /// <summary>
        /// Gets the organization id of the current logged user.
        /// </summary>
        string CurrentUserOrganizationId { get; }
        /// <summary>
        /// Gets a value indicating whether a user is logged in or not.
        /// </summary>
        bool IsLoggedIn { get; }

        /// <summary>
        /// Performs a ZenmeRex service login.
        /// </summary>
        /// <param name="user">User data.</param>
        void Login_SC(IUser user);
        /// <summary>
        /// Decides whether the stored token has to be renewed for this login.
        /// </summary>
        bool IsTokenUpdateRequired(LoginDto loginDto, IUser user);

        /// <summary>
        /// Given a deployment, this method determines if the current user belongs to the specified 
        /// deployment. This can be used to arrange data into the right deployment, as well as
        /// ensure that at certain times we are not on a bad deployment.
        /// </summary>
        /// <param name="deployment">Deployment to ensure the user belongs to.</param>
        /// <returns>True if the user belongs to the deployment, false otherwise</returns>
        bool IsUserBelongsToHostDeployment(UserDeployment deployment);
    }
}
