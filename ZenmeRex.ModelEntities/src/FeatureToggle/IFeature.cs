/*
 * A feature toggle entry: an id, a description, a version string and an enabled flag.
 */
namespace ZenmeRex.ModelEntities.FeatureToggle
{
    public interface IFeature
    {
        string FeatureId { get; set; }

        string FeatureDescription { get; set; }

        string FeatureVersion { get; set; }

        bool IsEnable { get; set; }
    }
}
