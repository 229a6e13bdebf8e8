using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.Membership.Default;

namespace ZenmeRex.Services.Utils
{
    /// <summary>
    /// The built-in country list, used when the service gives none: every region the system
    /// knows, by its two-letter code and English name, in name order. The region code stands as
    /// the id; the continent is not known here.
    /// </summary>
    public class CountryUtil
    {
        public IEnumerable<ICountry> Countries
        {
            get
            {
                return CultureInfo.GetCultures(CultureTypes.SpecificCultures)
                    .Select(culture => new RegionInfo(culture.Name))
                    .GroupBy(region => region.TwoLetterISORegionName)
                    .Select(group => group.First())
                    .OrderBy(region => region.EnglishName)
                    .Select(region => (ICountry)new Country(region.TwoLetterISORegionName, region.EnglishName, region.TwoLetterISORegionName, string.Empty))
                    .ToList();
            }
        }
    }
}
