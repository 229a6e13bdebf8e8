/*
 * Read-only language record holding an identifier and its description.
 */
namespace ZenmeRex.ModelEntities.Membership
{
	public interface ILanguage
	{
		string LanguageId { get; }

		string Description { get; }
	}
}
