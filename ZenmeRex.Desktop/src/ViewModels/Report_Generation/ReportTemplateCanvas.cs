/*
 * Hosts report widgets on a WPF Canvas, positions each child from the IReportWidgetPositionInfo in
 * its DataContext and lets the user move them. Mouse input goes to an ICanvasEditor: a
 * CanvasEditor that receives this canvas through IAccessControl while AllowDragging is true, and a
 * shared EmptyEditor otherwise. ShouldReload gates layout. While it is true, or when the child
 * count changes, each arrange pass resets positions and sizes from the view models. A left-button
 * press sets it to false, so later passes keep what the editor changed. On mouse up, the
 * OnTemplateChanged command receives the clicked element's DataContext.
 */
using ZenmeRex.Desktop.Services;
using ZenmeRex.Desktop.Services.Default;
using ZenmeRex.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Interfaces;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportTemplateCanvas : Canvas, IAccessControl
    {
        public static readonly DependencyProperty AllowDraggingProperty = DependencyProperty.Register(nameof(AllowDragging), typeof(bool), typeof(ReportTemplateCanvas), new PropertyMetadata(false, AllowDraggingPropertyChanged));
        public static readonly DependencyProperty AllowDragOutOfViewProperty = DependencyProperty.Register(nameof(AllowDragOutOfView), typeof(bool), typeof(ReportTemplateCanvas), new UIPropertyMetadata(false));
        public static readonly DependencyProperty CanBeDraggedProperty = DependencyProperty.RegisterAttached("CanBeDragged", typeof(bool), typeof(ReportTemplateCanvas), new UIPropertyMetadata(true));
        public static readonly DependencyProperty OnTemplateChangedProperty = DependencyProperty.RegisterAttached(nameof(OnTemplateChanged), typeof(ICommand), typeof(ReportTemplateCanvas));
        public static readonly DependencyProperty ShouldReloadProperty = DependencyProperty.Register(nameof(ShouldReload), typeof(bool), typeof(ReportTemplateCanvas), new PropertyMetadata(true, OnReloadRequested));
        /// <summary>
        /// Child count seen at the last full arrange; a different count forces positions to be read
        /// from the view models again.
        /// </summary>
        private int childernCount;
        /// <summary>
        /// Never null: the constructor installs EmptyEditor and ToggleEditor always assigns one, so
        /// the mouse handlers call it without checks.
        /// </summary>
        private ICanvasEditor _canvasEditor;

        protected override Size MeasureOverride(Size constraint)
        {
            foreach (UIElement child in Children)
            {
                // Each child is measured with unlimited space so it reports its natural size; the
                // canvas's own size comes from the base Canvas.
                child.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }

            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            int actualCount = Children.Count;

            // Fast path: nothing has changed since the last full pass, so the base Canvas arranges
            // children from the Left/Top values already attached.
            if (!ShouldReload && actualCount == childernCount)
            {
                return base.ArrangeOverride(arrangeSize);
            }

            childernCount = actualCount;

            if (childernCount > 0)
            {

                foreach (UIElement child in Children)
                {
                    // Every child must be a FrameworkElement whose DataContext is an
                    // IReportWidgetPositionInfo. Its X, Y, Width and Height are written into
                    // Canvas.Left/Top and the element's size, then used for the arrange rectangle.
                    IReportWidgetPositionInfo childInfo = (child as FrameworkElement).DataContext as IReportWidgetPositionInfo;
                    Canvas.SetLeft(child, childInfo.X);
                    Canvas.SetTop(child, childInfo.Y);
                    child.SetValue(FrameworkElement.WidthProperty, childInfo.Width);
                    child.SetValue(FrameworkElement.HeightProperty, childInfo.Height);

                    child.Arrange(new Rect(new Point(childInfo.X, childInfo.Y), new Size(childInfo.Width, childInfo.Height)));
                }
            }
            
            return arrangeSize;
        }

        /// <summary>
        /// Moves the element to the top or bottom of the Z-order and shifts the children in between
        /// by one, keeping the values contiguous. For example, bringing to front with three visible
        /// children at Z 0, 1 and 2 and the element at 0 puts the element at 2, and the others drop
        /// from 1 and 2 to 0 and 1. Sending back puts the element at 0 and raises each child below
        /// it by one.
        /// </summary>
        private void UpdateZOrder(UIElement element, bool bringToFront)
        {
            if (element == null)
            {
                throw new System.ArgumentNullException(nameof(element));
            }

            if (!Children.Contains(element))
            {
                throw new System.ArgumentException("Must be a child element of the Canvas.", nameof(element));
            }

            // Determine the highest or lowest Z-order, based on the requested operation.
            int curZ = -1;

            if (bringToFront)
            {
                foreach (UIElement child in Children)
                {
                    // Collapsed children are not counted, so the top Z index is one less than the
                    // number of non-collapsed children.
                    if (child.Visibility == System.Windows.Visibility.Collapsed) continue;
                    curZ++;
                }
            }
            else
            {
                curZ = 0;
            }

            int inc = curZ == 0 ? 1 : -1;

            // Determine the current Z-order of the element.
            int elementZ = GetZIndex(element);

            // Adjust the Z-order of all relevant elements.
            foreach (UIElement child in Children)
            {
                if (child == element)
                {
                    SetZIndex(element, curZ);
                }
                else
                {
                    // Figure out where this child lies in relation to the element's Z-order.
                    int iZ = GetZIndex(child);

                    // Determine if the Z-order needs to be changed.
                    if (bringToFront && elementZ < iZ ||
                        !bringToFront && iZ < elementZ)
                    {
                        SetZIndex(child, iZ + inc);
                    }
                }
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // Stops arrange passes from resetting positions from the view models while the editor
            // drags; otherwise each layout would snap the widget back to its stored X and Y.
            ShouldReload = false;
            _canvasEditor.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            _canvasEditor.OnPreviewMouseMove(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseUp(e);
            _canvasEditor.OnPreviewMouseUp(e);
            // Runs after the editor has handled the release and passes the DataContext of the
            // element under the release.
            OnTemplateChanged?.Execute((e.OriginalSource as FrameworkElement).DataContext);
        }

        private static void AllowDraggingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReportTemplateCanvas cnv = d as ReportTemplateCanvas;
            bool result = (bool)e.NewValue;
            cnv.ToggleEditor(result);
        }

        private static void OnReloadRequested(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReportTemplateCanvas cnv = d as ReportTemplateCanvas;
            cnv.ShouldReload = (bool)e.NewValue;
        }

        /// <summary>
        /// True creates a fresh CanvasEditor on this canvas each time dragging is switched on;
        /// false falls back to the shared EmptyEditor instance.
        /// </summary>
        private void ToggleEditor(bool result)
        {
            if (result)
            {
                _canvasEditor = new CanvasEditor(this, new UIUtilityMgr());
                return;
            }
            _canvasEditor = EmptyEditor.GetInstance();
           
        }

        public ReportTemplateCanvas()
        {
            _canvasEditor = EmptyEditor.GetInstance();
        }

        #region Properties
        public ICommand OnTemplateChanged
        {
            get { return (ICommand)GetValue(OnTemplateChangedProperty); }
            set { SetValue(OnTemplateChangedProperty, value); }
        }
        
        public bool AllowDragging
        {
            get { return (bool)GetValue(AllowDraggingProperty); }
            set { SetValue(AllowDraggingProperty, value); }
        }

        public bool AllowDragOutOfView
        {
            get { return (bool)GetValue(AllowDragOutOfViewProperty); }
            set { SetValue(AllowDragOutOfViewProperty, value); }
        }

        public bool ShouldReload
        {
            get { return (bool)GetValue(ShouldReloadProperty); }
            set { SetValue(ShouldReloadProperty, value); }
        }
        public IInputElement ParentControl => this;

        #endregion

        public static void SetCanBeDragged(UIElement uiElement, bool value)
        {
            if (uiElement == null)
            {
                return;
            }

            uiElement.SetValue(CanBeDraggedProperty, value);
        }

        public void BringToFront(UIElement element, bool bringToFront)
        {
            UpdateZOrder(element, bringToFront);
        }

        /// <summary>
        /// A null element counts as not draggable; otherwise the attached value, which defaults to
        /// true, is returned.
        /// </summary>
        public bool GetCanBeDragged(UIElement uiElement)
        {
            if (uiElement == null)
            {
                return false;
            }

            return (bool)uiElement.GetValue(CanBeDraggedProperty);
        }

        #region IAccessControl

        /// <summary>
        /// These explicit members give the editor the canvas's size, children and cursor through
        /// IAccessControl.
        /// </summary>
        double IAccessControl.ActualWidth => ActualWidth;
        double IAccessControl.ActualHeight => ActualHeight;
        UIElementCollection IAccessControl.Children => Children;
        Cursor IAccessControl.Cursor { get => Cursor; set => Cursor = value; }
        #endregion
    }
}
