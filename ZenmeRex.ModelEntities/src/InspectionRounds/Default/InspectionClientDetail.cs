/*
 * Mutable holder for three strings, Name, ClientName and SiteName, which stay null until set.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class InspectionClientDetail : IInspectionClientDetail
    {
        public string Name { get; set; }

        public string ClientName { get; set; }

        public string SiteName { get; set; }
    }
}
