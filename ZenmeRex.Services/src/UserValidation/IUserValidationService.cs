/*
 * Declares a lookup that returns a validation message for a candidate password string.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.UserValidation
{
    public interface IUserValidationService
    {
        string GetPasswordValidationMessage(string password);
    }
}
