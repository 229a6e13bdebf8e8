/*
 * Lets the user reorder a list by dragging one item onto another. The constructor gives every
 * ListBoxItem a style that allows drops and hooks its mouse-down and drop events. The mouse-down
 * records the start point, and the list-wide mouse move starts a drag once the left button has
 * moved past the system drag distance. The drop handler reports the source and target indices
 * through ActionCommand, then reorders ItemsSource in place when it is an IList<T>.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenmeRex.UserControls.CustomControls
{
    /// <summary>
    /// Class of the drag drop list box where we can drag, drop etc the measurements
    /// </summary>
    /// <typeparam name="T">Template class made for SelectedReportMeasurements class</typeparam>
    public class DragAndDropListBox<T> : ListBox where T : class
    {
        public DragAndDropListBox()
        {
            PreviewMouseMove += ListBox_PreviewMouseMove;

            var style = new Style(typeof(ListBoxItem));
            style.Setters.Add(new Setter(AllowDropProperty, true));

            style.Setters.Add(new EventSetter(
                PreviewMouseLeftButtonDownEvent,
                new MouseButtonEventHandler(ListBoxItem_PreviewMouseLeftButtonDown)));

            style.Setters.Add(new EventSetter(
                DropEvent,
                new DragEventHandler(ListBoxItem_Drop)));

            ItemContainerStyle = style;
        }

        /// <summary>
        /// Set by each item's left-button press and read by the list's mouse move; both use
        /// positions relative to the window root (GetPosition(null)), so they compare in one
        /// coordinate space.
        /// </summary>
        private Point _dragStartPoint;

        /// <summary>
        /// Walks up the visual tree starting at the parent of child and returns the first ancestor
        /// of type P, or null at the root; the child itself is never matched.
        /// </summary>
        private P? FindVisualParent<P>(DependencyObject child) where P : DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);

            if (parent is null)
            {
                return null;
            }

            if (parent is P p)
            {
                return p;
            }

            return FindVisualParent<P>(parent);
        }

        private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var currentPoint = e.GetPosition(null);
            var diff = _dragStartPoint - currentPoint;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // The drag payload is the DataContext of the ListBoxItem under the pointer,
                    // which the drop handler reads back as a T.
                    var listBoxItem = FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);

                    if (listBoxItem != null)
                    {
                        DragDrop.DoDragDrop(listBoxItem, listBoxItem.DataContext, DragDropEffects.Move);
                    }
                }
            }
        }

        /// <summary>
        /// Captures the start position when pressing down the mouse button.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStartPoint = e.GetPosition(null);
        }

        private static DependencyProperty ActionCommandProperty =
            DependencyProperty.Register("ActionCommand", typeof(ICommand), typeof(DragAndDropListBox<T>));

        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        /// <summary>
        /// Executed when dropping the item. Finally calls "Move" which changes the items and entries.
        /// </summary>
        private void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            if (sender is ListBoxItem)
            {
                // Data that is not a T, or an item not in this list, gives index -1 and is ignored.
                var source = (e.Data.GetData(typeof(T)) as T)!;
                var target = (((ListBoxItem)sender).DataContext as T)!;

                var sourceIndex = Items.IndexOf(source);
                var targetIndex = Items.IndexOf(target);

                if (sourceIndex >= 0 && sourceIndex != targetIndex)
                {
                    // The command receives the pair (source index, target index) before the list
                    // changes, so both indices refer to the original order.
                    ActionCommand?.Execute(new KeyValuePair<int, int>(sourceIndex, targetIndex));
                    Move(source, sourceIndex, targetIndex);
                }
            }
        }

        /// <summary>
        /// Moves the source item before or after the target item.
        /// </summary>
        private void Move(T source, int sourceIndex, int targetIndex)
        {
            if (source is null)
                return;

            // Dragging down inserts after the target and then removes the original, whose index
            // the insert does not shift: in A,B,C,D,E, moving B (1) onto D (3) inserts at 4 and
            // removes at 1, giving A,C,D,B,E.
            if (sourceIndex < targetIndex)
            {
                if (this.ItemsSource is IList<T> items)
                {
                    items.Insert(targetIndex + 1, source);
                    items.RemoveAt(sourceIndex);
                }
            }
            else
            {
                // Dragging up inserts before the target, which shifts the original one place
                // right, so it is removed at sourceIndex + 1: moving D (3) onto B (1) gives
                // A,D,B,C,E.
                if (this.ItemsSource is IList<T> items)
                {
                    var removeIndex = sourceIndex + 1;
                    if (items.Count + 1 > removeIndex)
                    {
                        items.Insert(targetIndex, source);
                        items.RemoveAt(removeIndex);
                    }
                }
            }
        }
    }
}
