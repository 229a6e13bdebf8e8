/*
 * Response type with no fields of its own beyond the status, HTTP code and message inherited from
 * ResponseDto.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    public class DeleteDto : ResponseDto
    {

    }
}
