/*
 * Starts drag-and-drop from this control: a left press stores the pointer position, and a later
 * move past the system drag threshold passes the data context under the pointer to DoDragDrop.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenmeRex.Desktop.UserControls.TemplateEditor {
    /// <summary>
    /// Interaction logic for PageWidgetsUserControl.xaml
    /// </summary>
    public partial class PageWidgetsUserControl : UserControl {
        /// <summary>
        /// Window-relative press position, read by the move handler to measure how far the pointer
        /// travelled.
        /// </summary>
        private Point startPoint;

        public PageWidgetsUserControl() {
            InitializeComponent();
        }

        #region Drag and Drop
        private void UIElement_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            startPoint = e.GetPosition(null);
            // Marking the press handled keeps the element's own click handling from also
            // processing it.
            e.Handled = true;
        }
        private void UIElement_OnPreviewMouseMove(object sender, MouseEventArgs e) {
            // Get the current mouse position
            Point mousePos = e.GetPosition(null);
            Vector diff = startPoint - mousePos;

            // A drag begins when either axis exceeds its threshold; with a threshold of 4, a move
            // of (3, 6) starts one.
            if (e.LeftButton == MouseButtonState.Pressed) {
                // Get the dragged element
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance) {
                    var listView = FindAnchestor<FrameworkElement>((DependencyObject)e.OriginalSource);

                    object item = listView.DataContext;

                    // Initialize the drag & drop operation
                    DataObject dragData = new DataObject("Data", item);
                    DragDrop.DoDragDrop(listView, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// Returns the first node of type T, starting at current itself and climbing visual
        /// parents, or null past the root.
        /// </summary>
        private T FindAnchestor<T>(DependencyObject current) where T : DependencyObject {
            do {
                if (current is T cur) {
                    return cur;
                }
                current = VisualTreeHelper.GetParent(current);
            } while (current != null);
            return null;
        }
        #endregion
    }
}
