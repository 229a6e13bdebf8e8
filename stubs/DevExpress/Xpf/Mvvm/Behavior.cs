// Stand-in for DevExpress.Mvvm.UI.Interactivity.Behavior<T> (DevExpress not served): the element a
// behavior is attached to and its OnAttached / OnDetaching steps (no view here attaches one).
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract partial class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
