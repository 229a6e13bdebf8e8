// Stand-in for DevExpress.XtraRichEdit.API.Layout (DevExpress not served): the painter a rich
// text control calls for each laid-out page, with the page, its areas and a canvas to draw
// lines on. The canvas keeps the lines drawn.
using System.Collections.Generic;
using System.Drawing;

namespace DevExpress.XtraRichEdit.API.Layout
{
    public enum RichEditDashStyle
    {
        Solid,
        Dash,
        Dot,
        DashDot
    }

    public partial class RichEditPen
    {
        public RichEditPen(System.Windows.Media.Color color)
        {
        }

        public RichEditDashStyle DashStyle { get; set; }
    }

    public partial class LayoutPageArea
    {
        public Rectangle Bounds { get; set; }
    }

    public partial class LayoutPage
    {
        public Rectangle Bounds { get; set; }

        public List<LayoutPageArea> PageAreas { get; } = new List<LayoutPageArea>();
    }

    public partial class GraphicsCanvas
    {
        public List<(RichEditPen Pen, float X1, float Y1, float X2, float Y2)> Lines { get; } = new List<(RichEditPen, float, float, float, float)>();

        public void DrawLine(RichEditPen pen, float x1, float y1, float x2, float y2)
        {
            Lines.Add((pen, x1, y1, x2, y2));
        }
    }

    public partial class PagePainter
    {
        public GraphicsCanvas Canvas { get; set; } = new GraphicsCanvas();

        public virtual void DrawPage(LayoutPage page)
        {
        }
    }
}
