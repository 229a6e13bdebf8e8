namespace ZenmeRex.Services.WebApiClients
{
    /// <summary>
    /// As set password DTO is a data model that access to the response for login response API 
    /// </summary>
    /// <seealso cref="ZenmeRex.Services.WebApiClients.ResponseDto" />
    public class SetPasswordResponseDto : ResponseDto
    {

    }
}
