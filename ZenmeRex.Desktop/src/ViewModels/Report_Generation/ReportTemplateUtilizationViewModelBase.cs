/*
 * Supplies the position, size and behaviour flags shared by every report widget view model and
 * turns them into an AdvanceReportTagItem for export. Subclasses override GetWidgetInfo, copy the
 * base result through the AdvanceReportTagItem constructor and add their own type and content.
 * Only X, Y, Width and Height raise change notification; the other properties are plain
 * auto-properties.
 */
using System;
using ZenmeRex.Base.Default;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportTemplateUtilizationViewModelBase : ZenmeRexViewModelBase, IReportWidgetPositionInfo, IWidgetStyleInfo<AdvanceReportTagItem>
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        public ReportTemplateUtilizationViewModelBase() : base()
        {   
                // New widgets start movable and resizable; IsVisible keeps its default of false
                // until it is set.
                IsMovable = CanResize = true;
        }

        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
        #region Properties

        public String Id { get; set; }
        public double X
        {
            get => _x;
            set
            {
                _x = value;
                RaisePropertyChanged();
            }
        }

        public double Y
        {
            get => _y;
            set
            {
                _y = value;
                RaisePropertyChanged();
            }
        }

        public double Width
        {
            get => _width;
            set
            {
                _width = value;
                RaisePropertyChanged();
            }
        }

        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                RaisePropertyChanged();
            }
        }

        public double MinWidth { get; set; }

        public double MinHeight { get; set; }

        public double MaxWidth { get; set; }

        public double MaxHeight { get; set; }

        public bool IsVisible { get; set; }

        public bool IsMovable { get; set; }

        public bool CanResize { get; set; }

        public SelctionInfo Info { get; set; }

        #endregion

        /// <summary>
        /// X and Y become RelativeX and RelativeY, IsMovable becomes CanMove, and Id fills both Tag
        /// and ActualTag. MinWidth, MaxWidth, MinHeight, MaxHeight, CanResize and Info are not
        /// copied into the item.
        /// </summary>
        public virtual AdvanceReportTagItem GetWidgetInfo()
        {
            AdvanceReportTagItem _item = new AdvanceReportTagItem();
            _item.RelativeX = X;
            _item.RelativeY = Y;
            _item.IsVisible = IsVisible;
            _item.Width = Width;
            _item.Height = Height;
            _item.CanMove = IsMovable;
            _item.Tag = Id;
            _item.ActualTag = Id;
            return _item;
        }
    }
}
