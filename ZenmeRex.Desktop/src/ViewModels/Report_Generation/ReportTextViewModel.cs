/*
 * Holds a text widget's content and styling and exports them as a TEXT item with TextStyles. Font
 * family, brush and decoration are built lazily from names given to the constructor, defaulting to
 * Arial, Black and no decoration when none are given. GetWidgetInfo exports the stored decoration
 * name, not the collection.
 */
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Windows;
using System.Windows.Media;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation
{
    public class ReportTextViewModel : ReportTemplateUtilizationViewModelBase
    {
        private const string COLOR_BLACK = "Black";
        private const string FONT_ARIAL = "Arial";
        private const string DECORATION = "Underline";
        /// <summary>
        /// Names that the getters use whenever the font family or brush field is null, including
        /// after a setter assigns null.
        /// </summary>
        private readonly string _textFontFamilyName;
        private readonly string _textBrushName;
        /// <summary>
        /// Decoration name, parsed case-insensitively into a TextDecorationLocation on the first
        /// read of TextDecoration; null or empty means no decoration.
        /// </summary>
        private string _textDecorationName;
        private string _displatText;
        private double _textFontSize;
        private FontStyle _textFontStyle;
        private FontFamily _textFontFamily;
        private Brush _textBrush;
        private FontWeight _textFontWeight;
        private TextDecorationCollection _textDecoration ;
        private HorizontalAlignment _textAllignment ;
        private bool _hasTextDecoration;
        private TextWrapping _reportTextWrapping = TextWrapping.Wrap;

        public ReportTextViewModel(string textFontFamily, string brushName, string textDecorator) : base()
        {
            _textFontFamilyName =  string.IsNullOrEmpty(textFontFamily) ? FONT_ARIAL : textFontFamily;
            _textBrushName = string.IsNullOrEmpty(brushName) ? COLOR_BLACK : brushName;
            // A null or empty decorator is stored as an empty string, which the TextDecoration
            // getter treats as no decoration.
            _textDecorationName = string.IsNullOrEmpty(textDecorator) ?  "": textDecorator;
        }
        /// <summary>
        /// Leaves the decoration name null, so this widget has no decoration until TextDecoration
        /// is set.
        /// </summary>
        public ReportTextViewModel() : base()
        {
            _textFontFamilyName = FONT_ARIAL;
            _textBrushName = COLOR_BLACK;
        }
        #region Properties
        public string DisplatText
        {
            get => _displatText;
            set
            {
                _displatText = value;
                RaisePropertyChanged();
            }
        }
        public double TextFontSize
        {
            get => _textFontSize;
            set
            {
                _textFontSize = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// The getter never returns null: a null field is rebuilt from the stored family name.
        /// </summary>
        public FontFamily TextFontFamily
        {
            get
            {
                if (_textFontFamily == null)
                {
                    _textFontFamily = new FontFamily(_textFontFamilyName);
                }
                return _textFontFamily;
            }
            set
            {
                _textFontFamily = value;
                RaisePropertyChanged();
            }
        }
        public Brush TextBrush
        {
            get
            {
                if (_textBrush == null)
                {
                    // ColorConverter accepts a color name or a hex value such as #FF000000.
                    _textBrush = new SolidColorBrush((Color) ColorConverter.ConvertFromString(_textBrushName));
                }
                return _textBrush;
            }
            set
            {
                _textBrush = value;
                RaisePropertyChanged();
            }
        }
        public FontWeight TextFontWeight
        {
            get => _textFontWeight;
            set
            {
                _textFontWeight = value;
                RaisePropertyChanged();
            }
        }

        public FontStyle TextFontStyle
        {
            get => _textFontStyle;
            set
            {
                _textFontStyle = value;
                RaisePropertyChanged();
            }

        }
        public TextDecorationCollection TextDecoration
        {
            get
            {
                // Builds a one-entry collection on first read; for example, a name of "underline"
                // parses to TextDecorationLocation.Underline. Reading also switches
                // HasTextDecoration on as a side effect.
                if (_textDecoration == null && !string.IsNullOrEmpty(_textDecorationName))
                {
                    _textDecoration = new TextDecorationCollection();
                    TextDecoration myUnderline = new TextDecoration();
                    myUnderline.Location = (TextDecorationLocation) System.Enum.Parse(typeof(TextDecorationLocation), _textDecorationName, true);
                    _textDecoration.Add(myUnderline);
                    HasTextDecoration = true;
                }
                return _textDecoration;
            }

            // Any non-null collection records the name as Underline, whatever its entries'
            // locations are; null clears both the name and HasTextDecoration.
            set
            {
                _textDecoration = value;
                if (value == null)
                {
                    _textDecorationName = null;
                    HasTextDecoration = false;
                }
                else
                {
                    _textDecorationName = DECORATION;
                    HasTextDecoration = true;
                }
                RaisePropertyChanged();
            }
        }
        public HorizontalAlignment TextAllignment
        {
            get { return _textAllignment; }
            set
            {
                _textAllignment = value;
                RaisePropertyChanged();
            }
        }

        public bool HasTextDecoration
        {
            get { return _hasTextDecoration; }
            set
            {
                _hasTextDecoration = value;
                RaisePropertyChanged();
            }
        }

        public TextWrapping ReportTextWrapping
        {
            get
            {
                return _reportTextWrapping;
            }
            set
            {
                _reportTextWrapping = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        /// <summary>
        /// Reading TextBrush and TextFontFamily here forces their lazy creation, so export works
        /// even if the view never read them. ObjectColor is the brush's ToString, which for a
        /// SolidColorBrush is the #AARRGGBB form, such as #FF000000 for Black.
        /// </summary>
        public override AdvanceReportTagItem GetWidgetInfo()
        {
            AdvanceReportTagItem _item = new AdvanceReportTagItem(base.GetWidgetInfo());
            _item.Value = DisplatText;
            TextStyles _textStyles = new TextStyles();
            _item.Type = _item.SelectionType = "TEXT";
            _textStyles.Alignment = TextAllignment.ToString();
            _textStyles.ObjectColor = TextBrush.ToString();
            // The decoration is exported by name, so a widget built with a decorator exports it
            // even if TextDecoration was never read.
            _textStyles.TextDecorator = _textDecorationName;
            _textStyles.TextFontFamilyName = TextFontFamily.Source;
            _textStyles.TextFontSize = TextFontSize;
            // Style and weight are exported as their ToString text, such as Italic or Bold.
            _textStyles.TextFontStyle = TextFontStyle.ToString();
            _textStyles.TextFontWeight = TextFontWeight.ToString();
            _item.Styles = _textStyles;
            return _item;
        }
    }
}
