// Stand-in for the DevExpress report designer toolbox (DevExpress not served): a toolbox entry and
// the designer tool it stands for.
using DevExpress.Diagram.Core;

namespace DevExpress.Diagram.Core
{
    public partial class DiagramTool
    {
        public string ToolName { get; set; }
    }
}

namespace DevExpress.Xpf.Reports.UserDesigner.Toolbox
{
    public partial class ToolViewModel
    {
        public DiagramTool Tool { get; set; }
    }
}
