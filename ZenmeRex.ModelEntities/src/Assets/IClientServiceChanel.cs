/*
 * Holds an organization id, an operation id and type, and an int notification flag.
 */
namespace ZenmeRex.ModelEntities.Assets
{
    public interface IClientServiceChanel
    {
        string OrganizationId { get; set; }
        string OperationId { get; set; }
        string OperationType { get; set; }
        int IsResponseToBeNotifiedFromService { get; set; }
    }
}
