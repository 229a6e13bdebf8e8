using DevExpress.Xpf.Grid;
using System;
using System.Linq;
using System.Windows.Threading;
using ZenmeRex.DevExpressTemplates.Data;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Expands a DevExpress Treelist View with Checkboxes to update the CheckBox for the whole tree recursively.
    /// There is a missing feature in the DevExpress Xpf Treelist: RecursiveNodeCheckComplete not implemented.
    /// This Extended Dev Xpress Xpf Treelist solves it.
    /// </summary>
    public class DevExpressTreeListViewWithRecursiveCheckComplete : TreeListView
    {
        /// <summary>
        /// The timer groups bursts of check changes. It is enabled only when idle, so
        /// RecursiveNodeCheckComplete fires about 10 ms after the first change of a burst, not once
        /// per change.
        /// </summary>
        protected DispatcherTimer timer;
        public DevExpressTreeListViewWithRecursiveCheckComplete() : base()
        {
            timer = new DispatcherTimer();
            timer.Tick += Timer_Tick;
            timer.Interval = new TimeSpan(0, 0, 0, 0, 10);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped before raising the event so that checks made by a handler start
            // a new cycle instead of being lost.
            timer.IsEnabled = false;
            RecursiveNodeCheckComplete?.Invoke(this, new EventArgs());
        }

        protected override void RaiseNodeCheckStateChanged(TreeListNode node)
        {
            // Linked fields are only added on checking; unchecking a node leaves its linked
            // siblings as they are.
            if (node.IsChecked == true)
            {
                var info = ((node.Content as FieldListInfo));
                var virtualChilds = info?.VirtualChilds;
                if (virtualChilds != null && virtualChilds.Any() && node.ParentNode != null)
                {
                    // Siblings whose FieldName appears in the checked node's VirtualChilds are
                    // checked together with it.
                    foreach (var child in ((node.ParentNode.Content as FieldListInfo)!.SubFieldListInformation).Where(x => virtualChilds.Contains(x.FieldName)))
                    {
                        child.IsChecked = true;
                    }
                }
            }

            if (!timer.IsEnabled)
            {
                timer.IsEnabled = true;
            }

            base.RaiseNodeCheckStateChanged(node);
        }

        public event EventHandler RecursiveNodeCheckComplete;
    }

}
