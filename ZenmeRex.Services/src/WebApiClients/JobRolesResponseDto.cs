using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// As reponse DTO is a data model that access to the response for job role API
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.WebApiClients.ResponseDto" />
    public class JobRolesResponseDto : ResponseDto
    {
        /// <summary>
        /// Gets the job roles.
        /// </summary>
        /// <returns>Returns the data of list of job roles.</returns>
        public List<JobRoleDto> jobRole { get; set; }
    }
}
