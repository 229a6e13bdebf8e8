/*
 * Object status entries, each an id with a description, and the response that returns their list.
 */
using System.Collections.Generic;

namespace ZenmeRex.Services.WebApiClients
{
    public class ObjectStatusDto
    {
        public string objectStatusId { get; set; }
        public string adminDesc { get; set; }
    }

    public class ObjectStatusResponseDto : ResponseDto
    {
        public List<ObjectStatusDto> objectStatus { get; set; }
    }
}
