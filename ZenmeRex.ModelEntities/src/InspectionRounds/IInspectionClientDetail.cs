/*
 * A name together with its client name and site name.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds
{
    public interface IInspectionClientDetail
    {
        string Name { get; set; }

        string ClientName { get; set; }

        string SiteName { get; set; }
    }
}
