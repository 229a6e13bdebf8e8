/*
 * Depth-first visual-tree search that returns the first element, the start element included, whose
 * runtime type is exactly T; subclasses of T do not match.
 */
using System.Windows;
using System.Windows.Media;

namespace ZenmeRex.UserControls.Helpers
{
    public static class VisualExtensions
    {
        /// <summary>
        /// Gets the first descendant of a specified element by type, searching using a depth first search.
        /// </summary>
        public static T GetDescendantByType<T>(this Visual element) where T : class
        {
            if (element == null)
            {
                return default(T);
            }

            if (element.GetType() == typeof(T))
            {
                return element as T;
            }

            var result = default(T);

            if (element is FrameworkElement)
            {
                (element as FrameworkElement).ApplyTemplate();
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                // A child that is not a Visual becomes null and ends that branch with no result.
                var child = VisualTreeHelper.GetChild(element, i) as Visual;

                result = GetDescendantByType<T>(child);

                if (result != null)
                {
                    break;
                }
            }

            return result;
        }
    }
}
