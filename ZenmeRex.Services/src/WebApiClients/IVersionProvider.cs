/*
 * Declares one synchronous method that returns version information as a string.
 */
namespace ZenmeRex.Services.WebApiClients
{
    public interface IVersionProvider
    {
        string RetrieveVersionInfo();
    }
}
