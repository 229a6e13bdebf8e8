/*
 * Resizes the selected widget on a canvas by dragging handles around its bounds. A press passed to
 * OnMouseDown hit-tests each selected ListBoxItem child against eight handle squares. On a hit it
 * records the handle and the widget's minimum width and height, switches Mode to size and sets the
 * canvas cursor. While in size mode, OnMouseMove rewrites the given element's left, top, width and
 * height from the cursor and copies them into the widget model, and OnMouseUp returns to no mode.
 * Callers check Mode to choose between resizing and moving, and must call OnMouseUp on release, or
 * later moves keep resizing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Tracks resizing of the selected widget through eight 20 by 20 handles centred on its corners
    /// and edge midpoints, numbered 0 to 7 from top-left, row by row.
    /// </summary>
    public  class Resizer
    {
        /// <summary>
        /// Side of each handle square; half of it, 10, is the offset from the corner or edge
        /// midpoint to the square's top-left.
        /// </summary>
        const int LENGTH = 20;
        SelctMode _selectMode = SelctMode.NONE;
        /// <summary>
        /// -1 means no handle; OnMouseDown sets it, and MoveTo reads it through OnMouseMove.
        /// </summary>
        short _handle = -1;
        /// <summary>
        /// Each handle moves only its own edges; top and left are clamped at 0, right and bottom at
        /// the canvas size, and size never drops below the minimum. Example: handle 4 with left
        /// 100, cursor x 350, canvas width 300 gives width 200.
        /// </summary>
        private void MoveTo(int handle,IAccessControl canvas, Point point,FrameworkElement frameworkElement)
        {
            double left = Canvas.GetLeft(frameworkElement);
            double width = frameworkElement.ActualWidth;
            double top = Canvas.GetTop(frameworkElement);
            double height = frameworkElement.ActualHeight;

            // Right and bottom are the fixed edges when a handle moves the left or top side.
            // Example: left 100 and width 50 give right 150, so handle 3 with cursor x 120 gives
            // width 30, or minWidth if that is larger.
            double right = left + width;
            double bottom = top + height;

            switch (handle)
            {
                case 0:
                    left = Math.Max(0,point.X);
                    // When width hits the minimum, left still follows the cursor, so the right
                    // edge can shift.
                    width = Math.Max(minWidth, right - left);
                    top = Math.Max(0,point.Y);
                    height = Math.Max(minHeight, bottom - top);
                    break;
                case 1:
                   top = Math.Max(0, point.Y);
                    height = Math.Max(minHeight, bottom - top);
                    break;
                case 2:
                    // Right-side handles grow the width from the fixed left. Example: left 100,
                    // cursor x 250, canvas width 300 and minWidth 40 give width 150; cursor x 120
                    // would give 20, so the width becomes 40.
                    width = Math.Max(minWidth, Math.Min(canvas.ActualWidth, point.X) - left);
                    top = Math.Max(0, point.Y);
                    height = Math.Max(minHeight, bottom - top);
                    break;
                case 3:
                     left = Math.Max(0, point.X);
                    width = Math.Max(minWidth, right - left);
                    break;
                case 4:
                   width = Math.Max(minWidth, Math.Min(canvas.ActualWidth, point.X) - left);
                    break;
                case 5:
                    left =Math.Max(0, point.X);
                    width = Math.Max(minWidth, right - left);
                    height = Math.Max(minHeight, Math.Min(canvas.ActualHeight, point.Y) - top);
                    break;
                case 6:
                   // Bottom handles grow the height from the fixed top, capped by the canvas
                   // height and floored at minHeight.
                   height = Math.Max(minHeight, Math.Min(canvas.ActualHeight, point.Y) - top);
                    break;
                case 7:
                    width = Math.Max(minWidth, Math.Min(canvas.ActualWidth, point.X) - left);
                    height = Math.Max(minHeight, Math.Min(canvas.ActualHeight, point.Y) - top);
                    break;
            }

            // Sets both the visual and the widget model so the saved layout matches the canvas.
            Canvas.SetLeft(frameworkElement, left);
            Canvas.SetTop(frameworkElement, top);
            // Width and Height become fixed values on the element, while ActualWidth and
            // ActualHeight, which the hit test reads, catch up only after the next layout pass.
            frameworkElement.Width = width;
            frameworkElement.Height = height;
            (frameworkElement.DataContext  as IReportWidgetPositionInfo).Width = width;
            (frameworkElement.DataContext as IReportWidgetPositionInfo).Height = height;
            (frameworkElement.DataContext as IReportWidgetPositionInfo).X = left;
            (frameworkElement.DataContext as IReportWidgetPositionInfo).Y = top;
        }

        /// <summary>
        /// Returns the index, 0 to 7, of the first handle square containing the point, or -1 when
        /// the point is in none.
        /// </summary>
        short MakeHitTest(FrameworkElement uiElement, Point point)
        {
            short handle = -1;
            double left = Canvas.GetLeft(uiElement);
            double right = left + uiElement.ActualWidth;
            double top = Canvas.GetTop(uiElement);
            double bottom = top + uiElement.ActualHeight;
            

            // Lower-numbered handles win where handles overlap on small widgets.
            for (short i = 0; i < 8; i++)
            {
               if(GetRect(left,right,top,bottom,i).Contains(point))
               {
                   handle = i;
                   break;
               }
            }

            return handle;
        }

        Rect GetRect(double left,double right,double top,double bottom,short index)
        {
            Rect rect =new Rect();
            // Example: left 10, right 110 and top 20 give handle 1 a square at x 50, y 10, sized
            // 20 by 20.
            int step = LENGTH / 2;
            switch (index)
            {
                case 0:
                    rect = new Rect(left - step, top - step, LENGTH, LENGTH);
                    break;
                case 1:
                    rect = new Rect(left + (right - left) / 2 - step, top - step, LENGTH, LENGTH);
                    break;
                case 2:
                    rect = new Rect(right - step, top - step, LENGTH, LENGTH);
                    break;
                case 3:
                    rect = new Rect(left - step, top + (bottom - top) / 2 - step, LENGTH, LENGTH);
                    break;
                case 4:
                    rect = new Rect(right - step, top + (bottom - top) / 2 - step, LENGTH, LENGTH);
                    break;
                case 5:
                    rect = new Rect(left -step, bottom - step, LENGTH, LENGTH);
                    break;
                case 6:
                    rect = new Rect(left + (right - left) / 2 - step, bottom - step, LENGTH, LENGTH);
                    break;
                case 7:
                    rect = new Rect(right - step, bottom - step, LENGTH, LENGTH);
                    break;
            }
            return rect;
        }

        /// <summary>
        /// Opposite corners share a diagonal cursor and facing edges a straight one. Any other
        /// number, such as the 9 passed by OnMouseDown, gives the arrow.
        /// </summary>
        Cursor GetHandleCursor(int handleNumber)
        {
            switch (handleNumber)
            {
                case 0:
                    return Cursors.SizeNWSE;
                case 1:
                    return Cursors.SizeNS;
                case 2:
                    return Cursors.SizeNESW;
                case 3:
                    return Cursors.SizeWE;
                case 4:
                    return Cursors.SizeWE;
                case 5:
                    return Cursors.SizeNESW;
                case 6:
                    return Cursors.SizeNS;
                case 7:
                    return Cursors.SizeNWSE;
                default:
                    return Cursors.Arrow;
            }
        }

        /// <summary>
        /// Read from the widget model only when a handle is hit. MoveTo uses the stored values
        /// until the next press on a handle.
        /// </summary>
        double minWidth;
        double minHeight;
        public SelctMode Mode
        {
            get
            {
                return this._selectMode;
            }
        }
        /// <summary>
        /// Only a selected ListBoxItem can enter size mode; a press outside every handle resets the
        /// cursor to an arrow through the default case.
        /// </summary>
        public void OnMouseDown(IAccessControl canvas, Point point)
        {
            // The scan goes on after a miss on one selected item, so a later selected item can
            // still be hit. A miss clears the handle but leaves the mode as it is.
            foreach (UIElement child in canvas.Children)
            {
                if (child is ListBoxItem && (child as ListBoxItem).IsSelected)
                {
                    short handle=MakeHitTest(child as FrameworkElement, point);
                    if (handle >= 0)
                    {
                        minWidth = (((child as FrameworkElement).DataContext) as IReportWidgetPositionInfo).MinWidth;
                        // Each minimum is taken from its own dimension on the widget model.
                        minHeight = (((child as FrameworkElement).DataContext) as IReportWidgetPositionInfo).MinHeight;
                        this._handle = handle;
                        this._selectMode = SelctMode.SIZE;
                        canvas.Cursor = GetHandleCursor(handle);
                        break;
                    }
                    else
                    {
                        this._handle = -1;
                        canvas.Cursor = GetHandleCursor(9);
                    }
                }
            }
        }

        public void OnMouseMove(IAccessControl canvas, UIElement uiElement, Point point)
        {
            if (this._selectMode == SelctMode.SIZE)
            {
                // The handle index from the last press is applied to whatever element is passed
                // in, so the caller has to pass the widget that was pressed.
                MoveTo(this._handle,canvas, point, uiElement as FrameworkElement);
            }
        }

        /// <summary>
        /// Always ends size mode, so the next move drags normally.
        /// </summary>
        public void OnMouseUp()
        {
            this._handle = -1;
            this._selectMode = SelctMode.NONE;
        }
    }
   
}
