// Stand-in for DevExpress.XtraReports.UI.XRControl (DevExpress not served): the base of report
// controls and bands, holding the layout values a report designer sets.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public partial class XRControl : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public virtual string Text { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// The collection is a plain List here, so adding a control sets no parent on it; in
        /// DevExpress, adding a control to Controls makes the owner the child's Parent.
        /// </summary>
        public XRControlCollection Controls { get; } = new XRControlCollection();

        public ExpressionBindingCollection ExpressionBindings { get; } = new ExpressionBindingCollection();

        public XRControlScripts Scripts { get; } = new XRControlScripts();

        public XRControlEditOptions EditOptions { get; } = new XRControlEditOptions();

        public StylePriority StylePriority { get; } = new StylePriority();

        /// <summary>
        /// HeightF is a separate value here, not tied to SizeF. In DevExpress, HeightF is the
        /// height of the control's size, so setting one changes the other.
        /// </summary>
        public float HeightF { get; set; }

        public PointFloat LocationFloat { get; set; }

        public SizeF SizeF { get; set; }

        public PaddingInfo Padding { get; set; }

        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public BorderSide Borders { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public string StyleName { get; set; }

        public HorizontalAnchorStyles AnchorHorizontal { get; set; }

        public VerticalAnchorStyles AnchorVertical { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public partial class XRControlCollection : List<XRControl>
    {
    }

    public partial class ExpressionBinding
    {
        public ExpressionBinding(string eventName, string propertyName, string expression)
        {
            this.EventName = eventName;
            this.PropertyName = propertyName;
            this.Expression = expression;
        }

        public string EventName { get; set; }

        public string PropertyName { get; set; }

        public string Expression { get; set; }
    }

    public partial class ExpressionBindingCollection : List<ExpressionBinding>
    {
    }

    public partial class XRControlScripts
    {
        public string OnBeforePrint { get; set; }

        public string OnPrintOnPage { get; set; }
    }

    public partial class XRControlEditOptions
    {
        public string EditorName { get; set; }

        public bool Enabled { get; set; }

        public string ID { get; set; }
    }

    public partial class StylePriority
    {
        public bool UseFont { get; set; } = true;

        public bool UseForeColor { get; set; } = true;

        public bool UsePadding { get; set; } = true;

        public bool UseBorders { get; set; } = true;

        public bool UseTextAlignment { get; set; } = true;
    }

    public enum HorizontalAnchorStyles
    {
        None,
        Left,
        Right,
        Both
    }

    public enum VerticalAnchorStyles
    {
        None,
        Top,
        Bottom,
        Both
    }
}
