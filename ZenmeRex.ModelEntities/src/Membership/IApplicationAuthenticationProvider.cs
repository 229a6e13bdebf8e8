/*
 * Exposes the current user and one method to update that user's name, phone, country and language.
 */
namespace ZenmeRex.ModelEntities.Membership
{
    public interface IApplicationAuthenticationProvider
    {
        IUser CurrentUser { get; set; }

        void UpdateUser(string firstName, string lastName, string phoneNumber, ICountry country, string languageId);
    }
}
