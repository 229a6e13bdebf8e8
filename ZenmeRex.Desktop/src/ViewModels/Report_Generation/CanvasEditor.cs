using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces;
using ZenmeRex.Utils;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    /// <summary>
    /// Moves and resizes widgets on the report canvas in response to preview mouse events; a drag
    /// starts on button down, follows the cursor on move and ends on button up.
    /// </summary>
    public class CanvasEditor : ICanvasEditor
    {
        FrameworkElement elementBeingDragged;
        Point origCursorLocation;
        double origHorizOffset, origVertOffset;
        bool modifyLeftOffset, modifyTopOffset, isDragInProgress;
        readonly IAccessControl _canvas;
        readonly IUIUtilityMgr _uiUtilityMgr;
        bool _isMouseUp;
        readonly Resizer _resolutionHelper = new Resizer();
        readonly bool _shouldReorder;
        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasEditor"/> class.
        /// </summary>
        /// <param name="canvas">The canvase on which the UI elements are dragged.</param>
        /// <param name="uiUtilityMgr">The UIUtilityManager</param>
        public CanvasEditor(IAccessControl canvas,IUIUtilityMgr uiUtilityMgr)
        {
            // A null canvas is rejected at once because every handler dereferences it; a null
            // utility manager is not checked.
            if (canvas == null)
            {
                throw new InvalidOperationException("Must pass vaild canvas object");
            }

            _canvas = canvas;
            _uiUtilityMgr = uiUtilityMgr;
        }

        /// <summary>
        /// Same as the other constructor, but when the flag is true, dropping a widget onto others
        /// pushes the overlapped widgets aside.
        /// </summary>
        public CanvasEditor(IAccessControl canvas, IUIUtilityMgr uiUtilityMgr, bool shoulsReOrder)
        {
            if (canvas == null)
            {
                throw new InvalidOperationException("Must pass vaild canvas object");
            }

            _canvas = canvas;
            _uiUtilityMgr = uiUtilityMgr;
            _shouldReorder = shoulsReOrder;
        }

        /// <summary>
        /// Resets drag state and picks the canvas child under the cursor. Returns false when
        /// nothing is hit or the widget is not movable, in which case no drag begins. The hit
        /// element's DataContext is assumed to implement IReportWidgetPositionInfo.
        /// </summary>
        bool SetInitParams(MouseButtonEventArgs e, out bool canResize)
        {
            this.isDragInProgress = false;
            canResize = false;
            this.origCursorLocation = e.GetPosition(this._canvas.ParentControl);
            this.ElementBeingDragged = _uiUtilityMgr.FindCanvasChild(e.Source as DependencyObject, this._canvas);
            if (ElementBeingDragged == null)
            {
                return false;
            }

            var  reportWidgetPositionInfo= ElementBeingDragged.DataContext as IReportWidgetPositionInfo;
            canResize = reportWidgetPositionInfo.CanResize;
            if (!reportWidgetPositionInfo.IsMovable)
            {
                this.isDragInProgress = false;
                this.ElementBeingDragged = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads as null whenever the canvas disallows dragging, so every drag step stops without
        /// clearing the stored element.
        /// </summary>
        public FrameworkElement ElementBeingDragged
        {
            get
            {
                if (this._canvas.AllowDragging == false)
                {
                    return null;
                }

                return this.elementBeingDragged;
            }
            // Setting always releases capture on the previous element first; the new element
            // captures the mouse only if the canvas says it can be dragged, otherwise the field
            // becomes null.
            protected set
            {
                if (this.elementBeingDragged != null)
                {
                    this.elementBeingDragged.ReleaseMouseCapture();
                }

                if (this._canvas.AllowDragging == false)
                {
                    this.elementBeingDragged = null;
                    return;
                }

                if (this._canvas.GetCanBeDragged(value))
                {
                    this.elementBeingDragged = value;
                    this.elementBeingDragged.CaptureMouse();
                }
                else
                {
                    elementBeingDragged = null;
                }
            }
        }

        /// <summary>
        /// Resize hit testing must run before the offsets are read, so the Resizer can switch to
        /// size mode if the press lands on a handle.
        /// </summary>
        void SetDraggedElementParams( MouseButtonEventArgs e,bool canResize)
        {
            if (canResize)
            {
                this._resolutionHelper.OnMouseDown(this._canvas, this.origCursorLocation);
            }

            double elemLeft = Canvas.GetLeft(this.ElementBeingDragged);
            double elemRight = Canvas.GetRight(this.ElementBeingDragged);
            double elemTop = Canvas.GetTop(this.ElementBeingDragged);
            double elemBottom = Canvas.GetBottom(this.ElementBeingDragged);

            // Offsets follow whichever side was set: Left/Top normally, Right/Bottom when only
            // those are set.
            this.origHorizOffset = ResolveOffset(elemLeft, elemRight, out this.modifyLeftOffset);
            this.origVertOffset = ResolveOffset(elemTop, elemBottom, out this.modifyTopOffset);

            e.Handled = true; //Hack, if not there is an exception {System.InvalidOperationException: Specified element is already the logical child of another element. Disconnect it first.} 
            // Selecting the item matters because the Resizer only hit-tests selected ListBoxItems
            // on the next press.
            if(this.ElementBeingDragged is ListBoxItem)
                (this.ElementBeingDragged as ListBoxItem).IsSelected = true;
            this._canvas.BringToFront(this.ElementBeingDragged, true);
            this.isDragInProgress = true;
        }

        /// <summary>
        /// Determines the Rect that the dragged element will occupy, given the proposed new offset values.
        /// </summary>
        Rect CalculateDragElementRect(double newHorizOffset, double newVertOffset)
        {
            if (this.ElementBeingDragged == null)
                throw new InvalidOperationException("ElementBeingDragged is null.");

            // Uses RenderSize, so the rectangle reflects the last layout pass, not any pending
            // size.
            Size elementSize = this.ElementBeingDragged.RenderSize;

            double left;
            if (this.modifyLeftOffset)
                left = newHorizOffset;
            else
                left = this._canvas.ActualWidth - newHorizOffset - elementSize.Width;

            double top;
            if (this.modifyTopOffset)
                top = newVertOffset;
            else
                top = this._canvas.ActualHeight - newVertOffset - elementSize.Height;

            return new Rect(new Point(left, top), elementSize);
        }

        /// <summary>
        /// Determines one component of a _dragged element's offset,
        /// based on the element's current dimension in that direction
        /// (such as width) and two layout properties in that direction
        /// (such as Canvas.Left and Canvas.Right).
        /// </summary>
        /// <param name="side1">
        /// The value of Canvas.Left/Canvas.Top.
        /// </param>
        /// <param name="side2">
        /// The value of Canvas.Right/Canvas.Bottom.
        /// </param>
        /// <param name="useSide1">
        /// Whether to use side1 or side2 when calculating the offset.
        /// When false is returned, side2 should be used.
        /// </param>
        static double ResolveOffset(double side1, double side2, out bool useSide1)
        {
            // If the position was set with Canvas.Right and Canvas.Left
            // was not set, then use the side2 value when calculating X offset.
            useSide1 = true;
            // Both sides unset means an offset of 0 measured from Left or Top.
            double value;
            if (Double.IsNaN(side1))
            {
                if (Double.IsNaN(side2))
                    value = 0;
                else
                {
                    value = side2;
                    useSide1 = false;
                }
            }
            else
                value = side1;
            return value;
        }


        // Handles the MouseMove event when the user is manually dragging a _dragged element.
        void OnMouseMove(MouseEventArgs e)
        {
            if (this.ElementBeingDragged == null ||
                 this.isDragInProgress == false)
                return;

            // Get the position of the mouse cursor, relative to the Canvas.
            Point cursorLocation = e.GetPosition(this._canvas.ParentControl);

            // While a resize handle is held, the move resizes instead of dragging.
            if (_resolutionHelper.Mode == SelctMode.SIZE)
            {
                _resolutionHelper.OnMouseMove(this._canvas, elementBeingDragged, cursorLocation);
                return;
            }

            // These values will store the new offsets of the _dragged element.
            double newHorizontalOffset, newVerticalOffset;

            // Determine if the horizontal offset should be based on Canvas.Left or Canvas.Right.
            if (this.modifyLeftOffset)
                newHorizontalOffset = this.origHorizOffset +
                    (cursorLocation.X - this.origCursorLocation.X);
            else
                newHorizontalOffset = this.origHorizOffset -
                    (cursorLocation.X - this.origCursorLocation.X);

            // Determine if the vertical offset should be based on Canvas.Top or Canvas.Bottom.
            if (this.modifyTopOffset)
                newVerticalOffset = this.origVertOffset +
                    (cursorLocation.Y - this.origCursorLocation.Y);
            else
                newVerticalOffset = this.origVertOffset -
                    (cursorLocation.Y - this.origCursorLocation.Y);

            // Clamping keeps the whole element inside the canvas. Example: canvas width 500,
            // element width 100, proposed left 450 gives right 550, so left is set to 400. Left
            // wins over right, and top over bottom, when the element is larger than the canvas.
            if (false == this._canvas.AllowDragOutOfView)
            {
                Rect elemRect = this.CalculateDragElementRect(newHorizontalOffset, newVerticalOffset);

                // If the element is being dragged out of the viewable area,
                // determine what the offsets should be so that the element
                // stays entirely visible.
                bool leftAlign = elemRect.Left < 0;
                bool rightAlign = elemRect.Right > this._canvas.ActualWidth;

                if (leftAlign)
                    newHorizontalOffset = this.modifyLeftOffset ? 0 : this._canvas.ActualWidth - elemRect.Width;
                else if (rightAlign)
                    newHorizontalOffset = this.modifyLeftOffset ? this._canvas.ActualWidth - elemRect.Width : 0;

                bool topAlign = elemRect.Top < 0;
                bool bottomAlign = elemRect.Bottom > this._canvas.ActualHeight;

                if (topAlign)
                    newVerticalOffset = this.modifyTopOffset ? 0 : this._canvas.ActualHeight - elemRect.Height;
                else if (bottomAlign)
                    newVerticalOffset = this.modifyTopOffset ? this._canvas.ActualHeight - elemRect.Height : 0;
            }

            // Only Left and Top changes are copied to the widget model; Right and Bottom changes
            // stay on the visual alone.
            if (this.modifyLeftOffset)
            {
                Canvas.SetLeft(this.ElementBeingDragged, newHorizontalOffset);
                (this.ElementBeingDragged.DataContext as IReportWidgetPositionInfo).X = newHorizontalOffset;
            }
            else
                Canvas.SetRight(this.ElementBeingDragged, newHorizontalOffset);

            if (this.modifyTopOffset)
            {
                Canvas.SetTop(this.ElementBeingDragged, newVerticalOffset);
                (this.ElementBeingDragged.DataContext as IReportWidgetPositionInfo).Y = newVerticalOffset;
            }
            else
                Canvas.SetBottom(this.ElementBeingDragged, newVerticalOffset);
        }
        
        /// <summary>
        /// Invoked from the Canvas's PreviewMouseLeftButtonDown event handler.
        /// </summary>
        public void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            bool canResize;
            if (SetInitParams(e,out canResize))
            { 
                SetDraggedElementParams(e, canResize);           
            }
        }

        /// <summary>
        /// Invoked from the Canvas's PreviewMouseMove event handler.
        /// </summary>
        public void OnPreviewMouseMove(MouseEventArgs e)
        {
            // Ignores moves that arrive while the button up handler is still running.
            if (!_isMouseUp)
                OnMouseMove(e);
        }

        /// <summary>
        /// Invoked from the Canvas's PreviewMouseLeftButtonUp event handler.
        /// </summary>
        public void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            _isMouseUp = true;
            // If the user was dragging a UI element around
            // when the left mouse button was released,
            // release the mouse so other elements can be moved around
            // independently.
            _resolutionHelper.OnMouseUp();
            // Reorder only runs with the flag and a live dragged element, and must happen before
            // the element is cleared below, since reordering reads ElementBeingDragged.
            if (_shouldReorder && ElementBeingDragged != null)
            {
                TryReorder(ElementBeingDragged);
            }

            this.ElementBeingDragged = null;
            _isMouseUp = false;
        }

        /// <summary>
        /// Overlaps are measured from Canvas.Left/Top, so elements with NaN positions produce NaN
        /// rectangles.
        /// </summary>
        void TryReorder(FrameworkElement elementBeingDragged)
        {
            var overLapElements = GetOverLappingElement(elementBeingDragged);
            FitElementsInSourcePosition(origCursorLocation, elementBeingDragged, overLapElements);
        }

        void FitElementsInSourcePosition(Point originalLocation, FrameworkElement elementDragged,Stack<FrameworkElement> overLapElements)
        {
            // First places the dragged widget next to what it overlaps, then cascades every widget
            // it still overlaps down and to the right in 20 pixel steps.
            if (overLapElements.Any())
            {
                FitDraggedElementInRightPosition(elementDragged , overLapElements);
                
                overLapElements = GetOverLappingElement(elementBeingDragged);
                // first move the element below the dragged element with some offset
                double left = Canvas.GetLeft(elementBeingDragged) + elementBeingDragged.ActualWidth;
                // Example: dragged widget at left 10, top 50, 100 by 40 gives the first pushed
                // widget a target of left 110, top 110.
                double top = Canvas.GetTop(elementBeingDragged) + elementBeingDragged.ActualHeight + 20;
                
                Point newPoint = new Point(left, top);
                while (overLapElements.Any())
                {
                    FrameworkElement element = overLapElements.Pop();
                    double width = element.ActualWidth;
                    double height = element.ActualHeight;
                    // A widget that would cross the right edge moves to x 0; one that would cross
                    // the bottom goes to y 20 and the cascade stops.
                    Canvas.SetLeft(element, (newPoint.X + width) < _canvas.ActualWidth ? newPoint.X : 0);
                    Canvas.SetTop(element, ((newPoint.Y + height) < _canvas.ActualHeight ? newPoint.Y + 20 : 20));
                    var positionInfo = element.DataContext as IReportWidgetPositionInfo;
                    if (positionInfo != null)
                    {
                        positionInfo.X = Canvas.GetLeft(element);
                        positionInfo.Y = Canvas.GetTop(element);
                    }
                    if ((newPoint.Y + height) >= _canvas.ActualHeight)//if element come to the end 
                    {
                        break;
                    }
                    left = newPoint.X + width ;
                    top=newPoint.Y + height + 20;
                    newPoint=new Point(left,top);
                    // Widgets the moved one now overlaps join the stack, so the push spreads
                    // through chains of overlaps.
                    var overLaps = GetOverLappingElement(element);
                    while(overLaps.Any())
                    {
                        overLapElements.Push(overLaps.Pop());
                    }
                }
            }
        }

        /// <summary>
        /// If the dragged widget's top already sits at or above every overlapped widget's top, it
        /// stays at that top plus 20; otherwise it goes 20 below the lowest overlapped bottom.
        /// Example: widgets with bottoms 120 and 180 under a dragged top of 150 give a new top of
        /// 200.
        /// </summary>
        private void FitDraggedElementInRightPosition(FrameworkElement elementBeingDragged, Stack<FrameworkElement> overLapElements)
        {
            //now element is dragged near a element(s) with 20px offset.(simple reordering)
            double elementOriginalTop = Canvas.GetTop(elementBeingDragged);
            double newPointBottom = elementOriginalTop;
            double left = Canvas.GetLeft(elementBeingDragged);
            double newTop = elementOriginalTop;
            FrameworkElement overlappedElement = null;
            while (overLapElements.Any())
            {
                overlappedElement = overLapElements.Pop();
                newPointBottom = Math.Min(newPointBottom, Canvas.GetTop(overlappedElement));
                // Canvas.Bottom is used as the bottom edge when set, otherwise Top plus
                // ActualHeight.
                newTop = Math.Max((Double.IsNaN(Canvas.GetBottom(overlappedElement)) ? Canvas.GetTop(overlappedElement) + overlappedElement.ActualHeight : Canvas.GetBottom(overlappedElement)), newTop);
            }

            newTop = (CommonUtils.NearlyEqual(newPointBottom, elementOriginalTop) ? newPointBottom : newTop) + 20;
            Canvas.SetTop(ElementBeingDragged, newTop);
            Canvas.SetLeft(ElementBeingDragged, left);
            (ElementBeingDragged.DataContext as IReportWidgetPositionInfo).X = left;
            (ElementBeingDragged.DataContext as IReportWidgetPositionInfo).Y = newTop;
        }

        Stack<FrameworkElement> GetOverLappingElement(FrameworkElement elementBeingDragged)
        {
            var stack = new Stack<FrameworkElement>();
            var elementRect = GetRect(elementBeingDragged);
            foreach (var child in _canvas.Children)
            {
                FrameworkElement childUiElement = child as FrameworkElement;
                if (childUiElement != null && childUiElement != elementBeingDragged)
                {
                    var childElementRect = GetRect(childUiElement);
                    if (Intersects(elementRect, childElementRect))
                    {
                        stack.Push(childUiElement);
                    }
                }
            }
            return stack;
        }

        Rect GetRect(FrameworkElement element)
        {
            double left = Canvas.GetLeft(element);
            double width = element.ActualWidth;
            double top = Canvas.GetTop(element);
            double height = element.ActualHeight;
            return new Rect(new Point(left, top), new Size(width, height));
        }

        bool Intersects(Rect rect1, Rect rect2)
        {
            return rect1.IntersectsWith(rect2);
        }

    }
}
