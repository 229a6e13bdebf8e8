/*
 * Declares five attached properties (ShowLabel, Label, HasError, Error, HorizontalOffset) that any
 * UIElement can carry. Each has a static Set and Get pair that writes or reads the value directly
 * on that element. RegisterAttached is called without metadata, so an element that was never set
 * reads the type's default: false, null or 0.0. That default keeps the bool and double casts in
 * the getters from failing. Only SetHasError and SetError are extension methods; every other
 * accessor must be called as a plain static method.
 */
using System.Windows;

namespace ZenmeRex.UserControls.Helpers
{
    public static class AttachedPropertyExtensions
    {
        /// <summary>
        /// XAML finds this property through the SetShowLabel and GetShowLabel pair, whose UIElement
        /// parameter limits what it can be attached to.
        /// </summary>
        public static readonly DependencyProperty ShowLabelProperty =
            DependencyProperty.RegisterAttached(
                "ShowLabel",
                typeof(bool),
                typeof(AttachedPropertyExtensions)
            );

        public static void SetShowLabel(UIElement element, bool value)
        {
            element.SetValue(ShowLabelProperty, value);
        }

        public static bool GetShowLabel(UIElement element)
        {
            return (bool)element.GetValue(ShowLabelProperty);
        }

        // Using a DependencyProperty as the backing store for Label.  This enabled animation, styling, binding, etc...
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.RegisterAttached("Label", typeof(string), typeof(AttachedPropertyExtensions));

        public static void SetLabel(UIElement element, string value)
        {
            element.SetValue(LabelProperty, value);
        }
        public static string GetLabel(UIElement element)
        {
            return (string)element.GetValue(LabelProperty);
        }

        // Using a DependencyProperty as the backing store for HasError.  This enabled animation, styling, binding, etc...
        public static readonly DependencyProperty HasErrorProperty =
            DependencyProperty.RegisterAttached("HasError", typeof(bool), typeof(AttachedPropertyExtensions));

        /// <summary>
        /// The this modifier allows element.SetHasError(true) in code, while XAML still goes
        /// through the static pair.
        /// </summary>
        public static void SetHasError(this UIElement element, bool value)
        {
            element.SetValue(HasErrorProperty, value);
        }
        public static bool GetHasError(UIElement element)
        {
            return (bool)element.GetValue(HasErrorProperty);
        }

        // Using a DependencyProperty as the backing store for Error.  This enabled animation, styling, binding, etc...
        public static readonly DependencyProperty ErrorProperty =
            DependencyProperty.RegisterAttached("Error", typeof(string), typeof(AttachedPropertyExtensions));

        public static void SetError(this UIElement element, string value)
        {
            element.SetValue(ErrorProperty, value);
        }

        public static string GetError(UIElement element)
        {
            return (string)element.GetValue(ErrorProperty);
        }

        /// <summary>
        /// Holds a double, so an element without a set value returns 0.0 and callers cannot tell
        /// unset from an explicit zero.
        /// </summary>
        public static readonly DependencyProperty HorizontalOffsetProperty =
          DependencyProperty.RegisterAttached("HorizontalOffset", typeof(double), typeof(AttachedPropertyExtensions));

        public static void SetHorizontalOffset(UIElement element, double value)
        {
            element.SetValue(HorizontalOffsetProperty, value);
        }

        public static double GetHorizontalOffset(UIElement element)
        {
            return (double)element.GetValue(HorizontalOffsetProperty);
        }
    }
}
