/*
 * Country record with identifier, name, code and continent code.
 */
namespace ZenmeRex.ModelEntities.Membership
{
	public interface ICountry
	{
		string CountryId { get; set; }

		string Name { get; set; }

		string Code { get; set; }

		string ContinentCode { get; set; }
	}
}
