/*
 * The id, name and selected flag shared by round assets and test points.
 */
namespace ZenmeRex.ModelEntities.InspectionRounds
{
  public interface IIRBaseAsset
    {
        string Id { get; set; }

        string Name { get; set; }

        bool IsSelected { get; set; }
    }
}
