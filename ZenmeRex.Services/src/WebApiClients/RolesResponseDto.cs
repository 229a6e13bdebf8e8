/*
 * Role entries with an id, a description and a key, and the response that returns them under
 * roles.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class RoleDto
    {
        public string roleId { get; set; }
        public string adminDesc { get; set; }
        public string roleKey { get; set; }
    }

    public class RolesResponseDto : ResponseDto
    {
        public List<RoleDto> roles { get; set; }
    }
}
