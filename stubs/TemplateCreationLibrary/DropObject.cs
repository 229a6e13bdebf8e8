// Stand-in for TemplateCreationLibrary (not served): what is dropped on a template canvas, the
// dragged item and the point where it was let go.
using System.Windows;

namespace TemplateCreationLibrary
{
    public partial class DropObject
    {
        public DropObject(object data, Point dropPoint)
        {
            Data = data;
            DropPoint = dropPoint;
        }

        public object Data { get; }

        public Point DropPoint { get; }
    }
}
