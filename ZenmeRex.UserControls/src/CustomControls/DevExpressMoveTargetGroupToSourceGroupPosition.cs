/*
 * A bar-manager controller action that moves one named ribbon page group so it sits directly in
 * front of another on the source group's RibbonPage. CollectionActionHelper resolves both names in
 * the context's ancestors and descendants within Container, and GetObjectCore returns null.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;

namespace ZenmeRex.UserControls.CustomControls
{
    public class DevExpressMoveTargetGroupToSourceGroupPosition : BarManagerControllerActionBase
    {
        public static readonly DependencyProperty SourceGroupProperty = DependencyProperty.Register("SourceGroup", typeof(string), typeof(DevExpressMoveTargetGroupToSourceGroupPosition), null);
        public static readonly DependencyProperty TargetGroupProperty = DependencyProperty.Register("TargetGroup", typeof(string), typeof(DevExpressMoveTargetGroupToSourceGroupPosition), null);

        public string SourceGroup
        {
            get
            {
                return (string)GetValue(SourceGroupProperty);
            }
            set
            {
                SetValue(SourceGroupProperty, value);
            }
        }

        public string TargetGroup
        {
            get
            {
                return (string)GetValue(TargetGroupProperty);
            }
            set
            {
                SetValue(TargetGroupProperty, value);
            }
        }

        protected override void ExecuteCore(DependencyObject context)
        {
            SwapGroupPositions(FindGroup(context, SourceGroup), FindGroup(context, TargetGroup));
        }

        private void SwapGroupPositions(RibbonPageGroup sourceRibbonPageGroup, RibbonPageGroup targetRibbonPageGroup)
        {
            // The source group's parent must be a RibbonPage or this cast throws.
            var ribbonPage = (RibbonPage)sourceRibbonPageGroup.Parent;
            ribbonPage.Groups.Remove(targetRibbonPageGroup);
            // The index is read after the removal, so the target lands just before the source.
            // With [A, B, C, D], source B and target D: removing D gives [A, B, C], IndexOf(B) is
            // 1, and the result is [A, D, B, C].
            ribbonPage.Groups.Insert(ribbonPage.Groups.IndexOf(sourceRibbonPageGroup), targetRibbonPageGroup);
        }

        private RibbonPageGroup FindGroup(DependencyObject context, string name)
        {
            return CollectionActionHelper.Instance.FindElementByName(context, name, Container, DevExpress.Xpf.Bars.Native.ScopeSearchSettings.Ancestors | DevExpress.Xpf.Bars.Native.ScopeSearchSettings.Descendants, null) as RibbonPageGroup;
        }

        public override object GetObjectCore()
        {
            return null;
        }
    }
}
