// Stand-in for the maker's SmartView SDK (not served): the image a reference image holds and the
// XML text of an image's annotations, as callers set and read them.
namespace Selmetra.Thermography.SmartView.Components
{
    public partial interface IReferenceImage
    {
        IsiImage IsiImage { get; }
    }

    public partial class Annotations
    {
        public string Xml { get; set; }
    }
}
