/*
 * A Freezable that holds one arbitrary object in its Data dependency property, so a binding can
 * set the value and other bindings can read it through the proxy.
 */
using System.Windows;

namespace ZenmeRex.UserControls.Helpers
{
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }
        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof (object), typeof (BindingProxy), new UIPropertyMetadata(null));
        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
    }
}
