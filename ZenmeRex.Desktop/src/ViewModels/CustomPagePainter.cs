/*
 * Paints each rich-edit page normally, then overlays four dashed black lines along the edges of
 * the page's first content area. Each line runs the full width or height of the page, so the
 * margin boundaries appear as a grid.
 */
using System.Windows.Media;
using DevExpress.Xpf.RichEdit;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Layout;


namespace ZenmeRex.Desktop.ViewModels
{
    public class CustomPagePainter : PagePainter
    {
        public override void DrawPage(LayoutPage page)
        {
            // The base drawing runs first so that the dashed lines land on top of the page
            // content.
            base.DrawPage(page);

            // Only the first page area is used, so the lines mark its bounds and not those of any
            // later areas.
            LayoutPageArea pageArea = page.PageAreas[0];
            RichEditPen pen = new RichEditPen(Colors.Black); 
            pen.DashStyle = RichEditDashStyle.Dash; 

            Canvas.DrawLine(pen, page.Bounds.Left, pageArea.Bounds.Top, page.Bounds.Right, pageArea.Bounds.Top);
            Canvas.DrawLine(pen, page.Bounds.Left, pageArea.Bounds.Bottom, page.Bounds.Right, pageArea.Bounds.Bottom);
            Canvas.DrawLine(pen, pageArea.Bounds.Left, page.Bounds.Top, pageArea.Bounds.Left, page.Bounds.Bottom);
            Canvas.DrawLine(pen, pageArea.Bounds.Right, page.Bounds.Top, pageArea.Bounds.Right, page.Bounds.Bottom);
        }
    }
}
