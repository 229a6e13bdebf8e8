/*
 * Server status response that adds a Message string to the fields of ResponseDto.
 */
using ZenmeRex.ModelEntities;

namespace ZenmeRex.Services.WebApiClients
{
    public class ServerStatusDto : ResponseDto
    {
        public string Message { get; set; }
    }
}
