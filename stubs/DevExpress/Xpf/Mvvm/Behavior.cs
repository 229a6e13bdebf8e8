// Stand-in for DevExpress.Mvvm.UI.Interactivity.Behavior<T> (DevExpress not served): a behavior
// keeps the element it is attached to and runs OnAttached / OnDetaching around it.
using System.Windows;

namespace DevExpress.Mvvm.UI.Interactivity
{
    public abstract partial class Behavior<T> : DependencyObject where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
