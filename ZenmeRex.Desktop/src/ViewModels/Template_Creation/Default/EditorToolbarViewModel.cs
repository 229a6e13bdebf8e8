/*
 * Keeps a text-formatting toolbar in step with the selected template element and turns the user's
 * edits back into formatting snapshots. Notify copies an element's weight, style, underline, size,
 * family, color and alignment into the toolbar properties while _isAutoUpdate is set, so those
 * setters do not echo the values back as edits. Later edits reach OnStatusChanged through
 * NotifyChange, which the color, size and family setters call, as does ProprtyChangedCommand. Each
 * NotifyChange call sends a newly built GraphicMetaData. Save and Delete are forwarded as action
 * strings, and a status tag decides whether saving is allowed.
 */
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using ZenmeRex.ModelEntities.ReportGeneration.Template.Default;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using TemplateCreationLibrary;
using DevExpress.Xpf.CodeView;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class EditorToolbarViewModel : EditorToolbarViewModelBase
    {
        #region events

        /// <summary>
        /// Raised by NotifyChange with a new GraphicMetaData built from the current toolbar state.
        /// </summary>
        public override event EventHandler<ITextMetaData> OnStatusChanged;

        #endregion events

        #region commands

        /// <summary>
        /// Runs NotifyChange with no other check. The bold, italic, underline and alignment setters
        /// never call it themselves, so their changes reach OnStatusChanged through this command or
        /// a later NotifyChange.
        /// </summary>
        public ICommand ProprtyChangedCommand { get; set; }

        public ICommand SaveCommand { get; set; }
        
        public ICommand DeleteCommand { get; set; }

        #endregion commands
        
        #region Properties

        /// <summary>
        /// FontSizeIndex and Notify both index into this sequence, so an index only has meaning
        /// against its order.
        /// </summary>
        public IEnumerable<int> FontSizes
        {
            get
            {
                return TemplateConstants.FONT_SIZES;
            }
        }

        private string _templateName;
        public string TemplateName
        {
            get
            {
                return _templateName;
            }
            set
            {
                _templateName = value;
                RaisePropertyChanged(nameof(TemplateName));
            }
        }


        /// <summary>
        /// -1 means no entry of FontSizes is selected, and NotifyChange then falls back to the
        /// selected element's own size.
        /// </summary>
        private int _fontSizeIndex = -1;

        public IEnumerable<string> FontFamilies
        {
            get
            {
                return TemplateConstants.FONT_FAMILISE;
            }
        }

        /// <summary>
        /// -1 means no entry of FontFamilies is selected, and NotifyChange then falls back to the
        /// selected element's own family.
        /// </summary>
        private int _fontFamilyIndex = -1;
        bool _isDecoratorVisible;

        /// <summary>
        /// True only while Notify copies an element in; the color, size and family setters skip
        /// NotifyChange during that time.
        /// </summary>
        bool _isAutoUpdate;

        /// <summary>
        /// The element last copied into the toolbar by Notify.
        /// </summary>
        private ITextDecorator _selectedData;

        

        public bool IsDecoratorVisible
        {
            get
            {
                return _isDecoratorVisible;
            }
            set
            {
                _isDecoratorVisible = value;
                this.RaisePropertyChanged(nameof(IsDecoratorVisible));
            }
        }

        bool _isBold;
        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                _isBold = value;
                RaisePropertyChanged(nameof(IsBold));
            }
        }

        bool _isItalic;
        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }
            set
            {
                _isItalic = value;
                RaisePropertyChanged(nameof(IsItalic));
            }
        }

        bool _isUnderLined;
        public bool IsUnderLinlined
        {
            get
            {
                return _isUnderLined;
            }
            set
            {
                _isUnderLined = value;
                RaisePropertyChanged(nameof(IsUnderLinlined));
            }
        }

        bool _isLeftAlign;
        public bool IsLeftAlign
        {
            get
            {
                return _isLeftAlign;
            }
            set
            {
                // The equality check ends the cascade: clearing the other two flags re-enters
                // their setters with false, and those setters go no further. Example: with center
                // on, setting left to true sets right (already false, no effect) and then center
                // to false.
                if (_isLeftAlign != value)
                {
                    _isLeftAlign = value;
                    RaisePropertyChanged(nameof(IsLeftAlign));
                    // Only turning a flag on clears the others, so turning one off can leave all
                    // three false.
                    if (_isLeftAlign)
                    {
                        IsCenterAlign = IsRightAlign = !_isLeftAlign;
                    }
                }
            }
        }

        bool _isCenerAlign;
        public bool IsCenterAlign
        {
            get
            {
                return _isCenerAlign;
            }
            set
            {
                if (_isCenerAlign != value)
                {
                    _isCenerAlign = value;
                    RaisePropertyChanged(nameof(IsCenterAlign));
                    if (_isCenerAlign)
                    {
                        IsLeftAlign = IsRightAlign = !_isCenerAlign;
                    }
                }
            }
        }

        private bool _isRightAlign;
        public bool IsRightAlign
        {
            get
            {
                return _isRightAlign;
            }
            set
            {
                if (_isRightAlign != value)
                {
                    _isRightAlign = value;
                    RaisePropertyChanged(nameof(IsRightAlign));
                    if (_isRightAlign)
                    {
                        IsLeftAlign = IsCenterAlign = !_isRightAlign;
                    }
                }
            }
        }

        private Color _fontColor;
        public Color TextFontColor
        {
            get
            {
                return _fontColor;
            }
            set
            {
                if (_fontColor != value)
                {
                    _fontColor = value;
                    RaisePropertyChanged(nameof(TextFontColor));
                    // Skipped during Notify, so loading an element's color is not sent back as an
                    // edit.
                    if(_isAutoUpdate == false)
                    {
                        NotifyChange();
                    }
                }
            }
        }

        public int FontFamilyIndex
        {
            get
            {
                return _fontFamilyIndex;
            }
            set
            {
                // Unchanged values do not notify, so re-selecting the same index sends no
                // snapshot.
                if (_fontFamilyIndex != value)
                {
                    _fontFamilyIndex = value;
                    RaisePropertyChanged(nameof(FontFamilyIndex));
                    if (_isAutoUpdate == false)
                    {
                        NotifyChange();
                    }
                }
            }
        }

        public int FontSizeIndex
        {
            get
            {
                return _fontSizeIndex;
            }
            set
            {
                if (_fontSizeIndex != value)
                {
                    _fontSizeIndex = value;
                    RaisePropertyChanged(nameof(FontSizeIndex));
                    if (_isAutoUpdate == false)
                    {
                        NotifyChange();
                    }
                }
            }
        }

        private bool _canSave = true;

       

        #endregion Properties
        public EditorToolbarViewModel(string id,string title,string templateName) : base(id,title)
        {
            // Save depends on _canSave, which NotifyStatus sets; Delete can always run.
            SaveCommand = new RelayCommand(OnSaveExecuteCommand, CanSaveTemplate);
            DeleteCommand = new RelayCommand(OnDeleteExecuteCommand, CanDelete);
            ProprtyChangedCommand = new RelayCommand(OnPropertyChanged);
            // Assigned to the field directly, so no property change is raised during construction.
            _templateName = templateName;
        }

        private void OnPropertyChanged(object data)
        {
            NotifyChange();
        }

        void OnSaveExecuteCommand(object data)
        {
            // Listeners tell the two actions apart by these exact strings.
            OnActionRequested?.Invoke(this, "Save");
        }

        void OnDeleteExecuteCommand(object data)
        {
            OnActionRequested?.Invoke(this, "Delete");
        }

        public override event EventHandler<string> OnActionRequested;

        /// <summary>
        /// Builds a new snapshot from the current toolbar state each time. An index of -1 keeps
        /// the selected element's own size or family.
        /// </summary>
        private void NotifyChange()
        {
            GraphicMetaData graphicMetaData = new GraphicMetaData();
            graphicMetaData.ObjectColor = TextFontColor;
            // ElementAtOrDefault gives 0 or null for -1 or an index past the end; index 3, for
            // example, picks the fourth listed size. The two checks below replace -1 with the
            // selected element's values, so with no selected element the 0 or null is sent.
            graphicMetaData.TextFontSize = this.FontSizes.ElementAtOrDefault(FontSizeIndex);
            graphicMetaData.TextFontFamilyName = this.FontFamilies.ElementAtOrDefault(FontFamilyIndex);
            if (FontSizeIndex < 0 && _selectedData != null)
            {
                graphicMetaData.TextFontSize = _selectedData.TextFontSize;
            }
            if (FontFamilyIndex < 0 && _selectedData != null)
            {
                graphicMetaData.TextFontFamilyName = _selectedData.TextFontFamilyName;
            }
            // Underline is the only decoration this builds, so any other decoration on the element
            // is replaced by Underline or cleared.
            graphicMetaData.TextDecorator = (this.IsUnderLinlined) ? TextDecorations.Underline : null;
            // If no alignment flag is on, Alignment keeps whatever value GraphicMetaData starts
            // with.
            if (IsLeftAlign)
            {
                graphicMetaData.Alignment = TextAlignment.Left;
            }
            else if (IsCenterAlign)
            {
                graphicMetaData.Alignment = TextAlignment.Center;
            }
            else if (IsRightAlign)
            {
                graphicMetaData.Alignment = TextAlignment.Right;
            }
            graphicMetaData.TextFontWeight = (this.IsBold) ? FontWeights.Bold : FontWeights.Normal;
            graphicMetaData.TextFontStyle = (this.IsItalic) ? FontStyles.Italic : FontStyles.Normal;
            OnStatusChanged?.Invoke(this, graphicMetaData);
        }

        private bool CanDelete(object data)
        {
            return true;
        }
        private bool CanSaveTemplate(object data)
        {
            return _canSave;
        }
        public override void Notify(object sender,ITextDecorator data)
        {
            if (data != null)
            {
                // Set before the setters below run and cleared after them, so none of them
                // triggers NotifyChange.
                _isAutoUpdate = true;
                _selectedData = data;
                IsBold = (data.TextFontWeight == FontWeights.Bold);
                IsItalic = (data.TextFontStyle == FontStyles.Italic);
                IsUnderLinlined = (data.TextDecorator != null);
                // The cast to int drops any fraction, so a size of 10.5 is compared as 10.
                FontSizeIndex = FontSizes.IndexOf(item => {
                    return (item == (int)data.TextFontSize);
                });
                FontFamilyIndex = FontFamilies.IndexOf(item => {
                    // Family names match without regard to case, under the current culture's
                    // rules.
                    return string.Equals(item, data.TextFontFamilyName, StringComparison.CurrentCultureIgnoreCase);
                });
                TextFontColor = data.ObjectColor;
                // Only setting a flag to true clears the others, so an alignment other than these
                // three leaves the previous flags in place.
                if (data.Alignment == TextAlignment.Left)
                {
                    IsLeftAlign = true;
                }
                else if(data.Alignment == TextAlignment.Center)
                {
                    IsCenterAlign = true;
                }
                else if(data.Alignment == TextAlignment.Right)
                {
                    IsRightAlign = true;
                }
                // Shows the formatting controls once the toolbar holds the element's values.
                IsDecoratorVisible = true;
                _isAutoUpdate = false;
            }
            else
            {
                // A null selection hides the controls but keeps the old _selectedData, which
                // NotifyChange can still read for its -1 fallbacks.
                IsDecoratorVisible = false;
            }
        }

        public override string GetTemplateName()
        {
            string templateName = TemplateName;
            // A null or empty name falls back to a fixed default title.
            if (string.IsNullOrEmpty(templateName))
            {
                templateName = "Basic Thermal Imaging Report";
            }
            return templateName;
        }

        public override void NotifyStatus(string tag,bool value)
        {
            // Only the SaveWidget tag is recognised; any other tag, or a null or empty one,
            // changes nothing.
            if(string.IsNullOrEmpty(tag)==false)
            {
                if (tag == "SaveWidget")
                {
                    _canSave = value;
                }
            }
        }

        /// <summary>
        /// Adds nothing to the base class's disposal.
        /// </summary>
        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);
        }
    }
}
