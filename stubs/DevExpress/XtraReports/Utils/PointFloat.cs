// Stand-in for DevExpress.Utils.PointFloat (DevExpress not served): a control's location in
// report units.
namespace DevExpress.Utils
{
    public partial struct PointFloat
    {
        public PointFloat(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public float X { get; set; }

        public float Y { get; set; }
    }
}
