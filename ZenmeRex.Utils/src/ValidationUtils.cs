using System.Text.RegularExpressions;

namespace ZenmeRex.Utils;
/// <summary>
/// Checks of the user's profile fields as typed into the sign-in and profile forms. A null value
/// is within every maximum length.
/// </summary>
public static class ValidationUtils
{
	private const int EMAIL_MAX_LENGTH = 254;

	private const int NAME_MAX_LENGTH = 50;

	private const int PHONE_NUMBER_MAX_LENGTH = 20;

	private static readonly Regex EmailRegex = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$", RegexOptions.Compiled);

	/// <summary>
	/// Digits with an optional leading +, and spaces, dashes, dots or brackets between them.
	/// </summary>
	private static readonly Regex PhoneNumberRegex = new Regex(@"^\+?[0-9][0-9 ()\-.]*[0-9]$", RegexOptions.Compiled);

	public static bool CheckEmailMaxLength(string email)
	{
		return (email?.Length ?? 0) <= EMAIL_MAX_LENGTH;
	}

	public static bool CheckFullNameMaxLength(string fullName)
	{
		return (fullName?.Length ?? 0) <= NAME_MAX_LENGTH;
	}

	public static bool CheckFirstNameMaxLength(string firstName)
	{
		return (firstName?.Length ?? 0) <= NAME_MAX_LENGTH;
	}

	public static bool CheckLastNameMaxLength(string lastName)
	{
		return (lastName?.Length ?? 0) <= NAME_MAX_LENGTH;
	}

	public static bool CheckPhoneNumberMaxLength(string phoneNumber)
	{
		return (phoneNumber?.Length ?? 0) <= PHONE_NUMBER_MAX_LENGTH;
	}

	public static bool IsValidEmail(string email)
	{
		return !string.IsNullOrWhiteSpace(email) && EmailRegex.IsMatch(email.Trim());
	}

	public static bool IsValidPhoneNumber(string phoneNumber)
	{
		return !string.IsNullOrWhiteSpace(phoneNumber) && PhoneNumberRegex.IsMatch(phoneNumber.Trim());
	}
}
