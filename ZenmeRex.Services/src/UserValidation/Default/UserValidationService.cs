using System.Linq;
using ZenmeRex.Language;

namespace ZenmeRex.Services.UserValidation.Default
{
    /// <summary>
    /// Checks a password against the account rules: 8 to 64 characters with at least one
    /// lowercase letter, one uppercase letter, one number and one special character. The first
    /// rule broken gives its localized message; a password that keeps them all gives an empty one.
    /// </summary>
    public class UserValidationService : IUserValidationService
    {
        private const int MIN_PASSWORD_LENGTH = 8;
        private const int MAX_PASSWORD_LENGTH = 64;

        public string GetPasswordValidationMessage(string password)
        {
            if (string.IsNullOrEmpty(password))
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_REQUIRED_FIELD");
            }
            if (password.Length < MIN_PASSWORD_LENGTH)
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_TOO_SHORT");
            }
            if (password.Length > MAX_PASSWORD_LENGTH)
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_TOO_LONG");
            }
            if (!password.Any(char.IsLower))
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_ONE_LOWERCASE");
            }
            if (!password.Any(char.IsUpper))
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_ONE_UPPERCASE");
            }
            if (!password.Any(char.IsDigit))
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_ONE_NUMBER");
            }
            if (password.All(char.IsLetterOrDigit))
            {
                return LanguageLookup.GetString("ERROR_PASSWORD_ONE_SPECIAL_CHARACTER");
            }
            return string.Empty;
        }
    }
}
