using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// As reponse DTO is a data model that access to the response for country list API
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.WebApiClients.ResponseDto" />
    public class CountriesResponseDto : ResponseDto
    {
        /// <summary>
        /// Gets the countries.
        /// </summary>
        /// <returns>Returns the data of list of countries.</returns>
        public List<CountryDto> country { get; set; }
    }
}
