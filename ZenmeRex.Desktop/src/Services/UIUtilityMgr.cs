/*
 * Finds which direct child of a canvas holds a given element by climbing toward the root, using
 * the visual parent for Visual and Visual3D nodes and the logical parent for anything else.
 */
using ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace ZenmeRex.Desktop.Services
{
    public class UIUtilityMgr : IUIUtilityMgr
    {
        #region Public Methods

        public FrameworkElement FindCanvasChild(DependencyObject depObj, IAccessControl canvas)
        {
            while (depObj != null)
            {
                var uiElement = depObj as UIElement;
                if (uiElement != null && canvas.Children.Contains(uiElement))
                    break;

                if (depObj is Visual || depObj is System.Windows.Media.Media3D.Visual3D)
                {
                    depObj = VisualTreeHelper.GetParent(depObj);
                }
                else
                {
                    depObj = LogicalTreeHelper.GetParent(depObj);
                }
            }

            // Null when the walk passes the root without meeting a canvas child, or when that
            // child is not a FrameworkElement.
            return depObj as FrameworkElement;

        }

        #endregion
    }
}
