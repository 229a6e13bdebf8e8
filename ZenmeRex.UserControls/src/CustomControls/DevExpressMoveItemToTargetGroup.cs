/*
 * A bar-manager controller action that moves one named bar item into a named ribbon page group.
 * When the action executes, CollectionActionHelper resolves both names by searching the context's
 * ancestors and descendants within Container. The item is then detached from its current ribbon
 * group and either put first or appended, depending on Position. GetObjectCore returns null, so
 * the action supplies no object of its own.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;

namespace ZenmeRex.UserControls.CustomControls
{
    public class DevExpressMoveItemToTargetGroup : BarManagerControllerActionBase
    {
        /// <summary>
        /// Registered with null metadata, so all three properties default to null until set.
        /// </summary>
        public static readonly DependencyProperty ItemNameProperty = DependencyProperty.Register("ItemName", typeof(string), typeof(DevExpressMoveItemToTargetGroup), null);
        public static readonly DependencyProperty TargetGroupNameProperty = DependencyProperty.Register("TargetGroupName", typeof(string), typeof(DevExpressMoveItemToTargetGroup), null);
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(string), typeof(DevExpressMoveItemToTargetGroup), null);

        public string ItemName
        {
            get
            {
                return (string)GetValue(ItemNameProperty);
            }
            set
            {
                SetValue(ItemNameProperty, value);
            }
        }

        public string TargetGroupName
        {
            get
            {
                return (string)GetValue(TargetGroupNameProperty);
            }
            set
            {
                SetValue(TargetGroupNameProperty, value);
            }
        }

        public string Position
        {
            get
            {
                return (string)GetValue(PositionProperty);
            }
            set
            {
                SetValue(PositionProperty, value);
            }
        }

        protected override void ExecuteCore(DependencyObject context)
        {
            // The group is looked up before the item; a name that finds nothing, or finds an
            // element of another type, arrives as null.
            MoveItemToGroup(FindGroup(context), FindItem(context));
        }

        private void MoveItemToGroup(RibbonPageGroup ribbonPageGroup, BarItem barItem)
        {
            RemoveItemFromDefaultGroup(barItem);
            // Ordinal, case-sensitive comparison: only "Front" or "Back" places the item, any
            // other value leaves it detached, and a null Position throws here.
            if (Position.Equals("Front"))
                ribbonPageGroup.Items.Insert(0, barItem);
            if (Position.Equals("Back"))
                ribbonPageGroup.Items.Add(barItem);
        }

        private void RemoveItemFromDefaultGroup(BarItem barItem)
        {
            // Only a RibbonPageGroup parent is detached from; because removal comes first, an item
            // moved within its own group ends up there once, at the new spot.
            if (null != barItem.Parent && barItem.Parent is RibbonPageGroup)
                (barItem.Parent as RibbonPageGroup).Items.Remove(barItem);
        }

        private BarItem FindItem(DependencyObject context)
        {
            return CollectionActionHelper.Instance.FindElementByName(context, ItemName, Container, DevExpress.Xpf.Bars.Native.ScopeSearchSettings.Ancestors | DevExpress.Xpf.Bars.Native.ScopeSearchSettings.Descendants, null) as BarItem;
        }

        private RibbonPageGroup FindGroup(DependencyObject context)
        {
            return CollectionActionHelper.Instance.FindElementByName(context, TargetGroupName, Container, DevExpress.Xpf.Bars.Native.ScopeSearchSettings.Ancestors | DevExpress.Xpf.Bars.Native.ScopeSearchSettings.Descendants, null) as RibbonPageGroup;
        }

        public override object GetObjectCore()
        {
            return null;
        }
    }
}
