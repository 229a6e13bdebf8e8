/*
 * Gives services a shared base: the constructor resolves the authentication provider and a
 * database access factory from the Catel service locator, then takes two data access layers from
 * that factory and keeps them, with the provider, in protected fields for subclasses. The current
 * user's id comes from the setting stored under "LoggedUser". GetCurrentLoggedUser reads its text,
 * and GetCurrentUserIdFromLoggedUserXml turns that text into a User and returns its UserId. The
 * result is an empty string when the setting is empty or the result is null. Dispose does nothing
 * here and is virtual for subclasses.
 */
using WcfServiceHelpers.BaseService.DataService.Interfaces;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;
using Catel.IoC;
using ZenmeRex.Utils;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.FileManagement.Interface;

namespace WcfServiceHelpers.BaseService.DataService.Default
{
    public class WcfDataService : IWcfDataService
    {
        protected readonly IDataAccessLayer _dataAccessLayer;
        protected readonly IFileManagementDataAccessLayer _fileManagementDal;
        protected readonly IApplicationAuthenticationProvider _authProvider;

        protected string RetrieveCurrentUser()
        {
            string xmlData = GetCurrentLoggedUser("LoggedUser");
            if (string.IsNullOrEmpty(xmlData))
            {
                return string.Empty;
            }
            return GetCurrentUserIdFromLoggedUserXml(xmlData);
        }

        protected string GetCurrentUserIdFromLoggedUserXml(string xml)
        {
            var deserializedObject = SerializationUtils.Deserialize<User>(xml);
            if (deserializedObject == null)
            {
                return string.Empty;
            }

            return deserializedObject.UserId;
        }

        /// <summary>
        /// Both types must be registered with the service locator before any instance is created,
        /// because resolution happens here.
        /// </summary>
        public WcfDataService()
        {
            _authProvider = this.GetServiceLocator().ResolveType<IApplicationAuthenticationProvider>();
            var dlFac = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = dlFac.GetDataAccessLayer<IDataAccessLayer>();
            _fileManagementDal = dlFac.GetDataAccessLayer<IFileManagementDataAccessLayer>();
        }

        public string GetCurrentLoggedUser(string key)
        {
            var value = string.Empty;
            // ReadSetting fills the value through out; the value is empty when the setting is
            // not written.
            _dataAccessLayer.ReadSetting(key, out value);
            return value;
        }

        public IUser GetGivenUserInformation(string userId)
        {
            return _dataAccessLayer.GetUserDetailsByUserId(userId);
        }

        #region IDisposable Region

        public virtual void Dispose()
        {
        }

        #endregion
    }
}
