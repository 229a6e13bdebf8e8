// Stand-in for DevExpress WPF bars (DevExpress not served): bar items, and the controller actions
// that rearrange them, finding elements by name in the logical tree.
using System;
using System.Windows;
using DevExpress.Xpf.Bars.Native;

namespace DevExpress.Xpf.Bars
{
    public partial class BarItem : FrameworkContentElement
    {
    }

    public abstract partial class BarManagerControllerActionBase : FrameworkContentElement
    {
        public object Container { get; set; }

        protected abstract void ExecuteCore(DependencyObject context);

        public abstract object GetObjectCore();
    }

    public partial class CollectionActionHelper
    {
        public static CollectionActionHelper Instance { get; } = new CollectionActionHelper();

        /// <summary>Finds the element of that name below the context and, with Ancestors, below each
        /// of its logical ancestors in turn.</summary>
        public object FindElementByName(DependencyObject context, string elementName, object container, ScopeSearchSettings searchSettings, Func<object, bool> predicate)
        {
            for (var scope = context; scope != null; scope = searchSettings.HasFlag(ScopeSearchSettings.Ancestors) ? LogicalTreeHelper.GetParent(scope) : null)
            {
                var element = LogicalTreeHelper.FindLogicalNode(scope, elementName);
                if (element != null)
                {
                    return element;
                }
            }
            return null;
        }
    }
}

namespace DevExpress.Xpf.Bars.Native
{
    [Flags]
    public enum ScopeSearchSettings
    {
        Local = 0,
        Ancestors = 1,
        Descendants = 2
    }
}
