namespace ZenmeRex.Desktop.ViewModels.InspectionRounds.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Drag and drop control.
    /// </summary>
    public class DragAndDropListBox : ListBox
    {
        /// <summary>
        /// Store the starting position of the mouse.
        /// </summary>
        private Point _dragStartPoint;

        /// <summary>
        /// Delegate command.
        /// </summary>
        private static DependencyProperty ActionCommandProperty = DependencyProperty.Register("ActionCommand", typeof(ICommand), typeof(DragAndDropListBox));

        /// <summary>
        /// Gets or sets the Command to execute.
        /// </summary>
        public ICommand ActionCommand
        {
            get { return (ICommand)GetValue(ActionCommandProperty); }
            set { SetValue(ActionCommandProperty, value); }
        }

        /// <summary>
        /// Finds a parent of a given item on the visual tree.
        /// </summary>
        /// <typeparam name="P">The type of the queried item.</typeparam>
        /// <param name="child">A direct or indirect child of the queried item.</param>
        /// <returns>The first parent item that matches the submitted type parameter.
        /// If not matching item can be found, a null reference is being returned.</returns>
        private P FindVisualParent<P>(DependencyObject child) where P : DependencyObject
        {
            // Get the parent item. If the parent is null, return
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);
            if (parentObject == null)
            {
                return null;
            }

            P parent = parentObject as P;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindVisualParent<P>(parentObject);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DragAndDropListBox"/> class.
        /// </summary>
        public DragAndDropListBox()
        {
            PreviewMouseMove += new MouseEventHandler(ListBox_PreviewMouseMove);

            // The item style is based on an application resource, which must already be loaded
            // when the control is created or FindResource throws.
            Style style = Application.Current.FindResource("InspectionRoundSelectedAssetsStyle") as Style;
            // Create a style that we'll assign to the ListBox items. AllowDrop is required, and the
            // event setters record the drag start position and handle the drop on an item.
            var itemContainerStyle = new Style(typeof(ListBoxItem), style);
            // Each item has to accept drops and record where the press began, so these handlers
            // are attached through the item style rather than on the list.
            itemContainerStyle.Setters.Add(new Setter(AllowDropProperty, true));
            itemContainerStyle.Setters.Add(new EventSetter(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(ListBoxItem_PreviewMouseLeftButtonDown)));
            itemContainerStyle.Setters.Add(new EventSetter(DropEvent, new DragEventHandler(ListBoxItem_Drop)));
            ItemContainerStyle = itemContainerStyle;
        }

        /// <summary>
        /// Captures the mouse out events and start the drag and drop.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void ListBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Get the current mouse position
            Point mousePos = e.GetPosition(null);
            // Both points are taken relative to the window (GetPosition(null)), so the difference
            // is a real distance moved; SystemParameters thresholds stop a plain click from
            // starting a drag.
            Vector diff = _dragStartPoint - mousePos;

            if (e.LeftButton == MouseButtonState.Pressed)
            {

                //If the mouse event arguments satisfy this condition
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    // Get the dragged ListBoxItem
                    ListBoxItem listBoxItem = FindVisualParent<ListBoxItem>((DependencyObject)e.OriginalSource);
                    if (listBoxItem != null)
                    {
                        // Delegates the process to the underlying OS. This process is supposed to finish
                        // if the transaction has completed or has been cancelled by any person.
                        DragDrop.DoDragDrop(listBoxItem, listBoxItem.DataContext, DragDropEffects.Move);
                    }
                }
            }
        }


        /// <summary>
        /// Event handler for when left mouse button is pressed on item.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="e">Related event arguments</param>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _dragStartPoint = e.GetPosition(null);
        }

        /// <summary>
        /// Triggered if the mouse releases a dragged item on another one.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The instance containing the event data.</param>
        private void ListBoxItem_Drop(object sender, DragEventArgs e)
        {
            if (sender is ListBoxItem)
            {
                // Fetch the Drop listBoxItem data, which is the item where the dragged one has been dropped on
                var target = ((ListBoxItem)sender).DataContext as InspectionRoundSelectedAssetViewModel;

                // Fetch the dragged data
                var source = e.Data.GetData(typeof(InspectionRoundSelectedAssetViewModel)) as InspectionRoundSelectedAssetViewModel;

                // Fetch the indices of the two items inside the ListBox and execute the command from the dependency property

                var sourceIndex = this.Items.IndexOf(source);
                var targetIndex = this.Items.IndexOf(target);
                // Dropping an item on itself does nothing; if either item is not in Items the
                // index is -1, and that is still passed to the command.
                if (sourceIndex != targetIndex)
                {
                    ActionCommand?.Execute(new System.Collections.Generic.KeyValuePair<int, int>(sourceIndex, targetIndex));
                }
            }
        }
    }
}
