using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using DevExpress.XtraReports.UI;
using ZenmeRex.Language;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.Messages;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels
{
    /// <summary>
    /// RichEdit editor view model class holds property and method to open RichEdit editor for text box
    /// </summary>
    public class RichEditViewModel: ZenmeRexCatelViewModelBase
    {
        #region Variables

        private readonly IApplicationMessageService _messageService;    
        /// <summary>
        /// Holds the OpenXML bytes built in InitializeRichTextSource; that method writes the field
        /// directly, so no change notification is raised during construction.
        /// </summary>
        private byte[] _richTextSource; // used to cache the original DataSource
        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the relay commands
        /// <summary>
        public ICommand ApplyChanges { get; }

        /// <summary>
        /// Gets or sets the relay commands
        /// <summary>
        public ICommand CloseEditor { get; }

        /// <summary>
        /// Gets or sets the relay commands
        /// <summary>
        public ICommand BeforePagePaint { get; }

        /// <summary>
        /// Gets or sets isModified field of the RichEditViewModel
        /// </summary>
        public bool IsModified { get; set; }
     
        /// <summary>
        /// Gets or sets RichTextSource field of the RichEditViewModel. It used as DataSource of the RichEdit 
        /// </summary>
        public byte[] RichTextSource
        {
            get { return _richTextSource; }
            set {

                _richTextSource = value;
                RaisePropertyChanged("RichTextSource");
            }
        }


        /// <summary>
        /// Gets or sets text field of the RichEditViewModel
        /// </summary>
        public string RichText { get; set; }

        /// <summary>
        /// Gets or sets text field of the RichEditViewModel
        /// </summary>
        public bool IsApplied { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the RichEditViewModel class.
        /// </summary>
        public RichEditViewModel(string rtfText, XtraReport report)
            : base(null)
        {
            // Runs before the commands and message service exist, so it must not depend on any of
            // them; it also seeds RichText with the incoming RTF.
            InitializeRichTextSource(rtfText, report);
            ApplyChanges = new RelayCommand(OnApplyChanges);
            CloseEditor = new RelayCommand(OnCloseEditor);
            BeforePagePaint = new RelayCommand(OnBeforePagePaint);
            _messageService = ServiceLocator.ResolveType<IApplicationMessageService>();
            IsApplied = false;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Applied changes on the text box
        /// </summary>
        /// <param name="obj"></param>
        private void OnApplyChanges(object obj)
        {
            string rtfText = GetRtfText(obj);
            if (rtfText == null)
                return;
            
            RichText = rtfText;
            IsApplied = true;
            CloseViewModel(true);
        }

        /// <summary>
        /// Closes view model when user clicks on the close button.Before closing confirm it applied changes or not.
        /// </summary>
        /// <param name="obj"></param>
        private void OnCloseEditor(object obj)
        {
            if (!IsApplied && IsModified)
            {
                // Blocks on .Result until the dialog returns, so this handler waits for the user's
                // choice before it goes on.
                MessageResult result = _messageService.ShowCloseDialog(LanguageLookup.GetString("APPLY_CHANGES_CONFIRMATION"), LanguageLookup.GetString("APPLY_CHANGES"), MessageButton.YesNo, MessageImage.Question).Result;
                // saves note only when the user clicks on Yes button in the popup shown above
                if (result == MessageResult.Yes)
                {
                    // Unlike OnApplyChanges, this path does not call CloseViewModel; it only
                    // records the text and marks it applied.
                    string rtfText = GetRtfText(obj);
                    if (rtfText != null)
                    {
                        RichText = rtfText;
                        IsApplied = true;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the BeforePagePaint event to add a border to the page.
        /// </summary>
        /// <param name="obj"></param>
        private void OnBeforePagePaint(object obj)
        {
           if(obj is DevExpress.XtraRichEdit.BeforePagePaintEventArgs args)
            {
                // Set the page painter to the CustomPagePainter.
              args.Painter = new CustomPagePainter();
            }
        }

        /// <summary>
        /// Initializes RichTextSource property from the rtf text, using the page margins of the report
        /// </summary>
        private void InitializeRichTextSource(string rtfText, XtraReport report)
        {
            DevExpress.XtraRichEdit.RichEditDocumentServer server = new DevExpress.XtraRichEdit.RichEditDocumentServer();
            server.Document.RtfText = RichText = rtfText;

            // Get the report unit
            ReportUnit reportUnit = report.ReportUnit;

            // Get the report page margins
            Margins pageMargins = report.PrintingSystem.PageMargins;
            // Defaults to hundredths of an inch, so any report unit other than the two handled
            // below is treated that way.
            GraphicsUnit margineUnit = GraphicsUnit.Inch;
            float marginUnitFactor = 100.0f;
            if (reportUnit == ReportUnit.HundredthsOfAnInch)
            {
                margineUnit = GraphicsUnit.Inch;
                marginUnitFactor = 100.0f;
            }
            else if (reportUnit == ReportUnit.TenthsOfAMillimeter)
            {
                margineUnit = GraphicsUnit.Millimeter;
                // Tenths of a millimetre divide by 10 to give millimetres, e.g. a margin of 254
                // becomes 25.4 mm.
                marginUnitFactor = 10.0f;
            }

            // Set the layout page margins to be consistent with the report page margins
            server.Document.BeginUpdate();
            // Margins are first scaled to whole inches or millimetres, then converted to document
            // units; e.g. 100 hundredths of an inch becomes 1 inch.
            server.Document.Sections[0].Margins.Left = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(pageMargins.Left / marginUnitFactor, margineUnit, GraphicsUnit.Document);
            server.Document.Sections[0].Margins.Right = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(pageMargins.Right / marginUnitFactor, margineUnit, GraphicsUnit.Document);
            server.Document.Sections[0].Margins.Top = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(pageMargins.Top / marginUnitFactor, margineUnit, GraphicsUnit.Document);
            server.Document.Sections[0].Margins.Bottom = DevExpress.XtraPrinting.GraphicsUnitConverter.Convert(pageMargins.Bottom / marginUnitFactor, margineUnit, GraphicsUnit.Document);
            server.Document.EndUpdate();

            // The document is read as OpenXML after EndUpdate, so the bytes carry the adjusted
            // margins.
            _richTextSource = server.Document.OpenXmlBytes;
            server.Dispose();
        }

        /// <summary>
        /// Retrieves RichText of document from RichEditControl
        /// </summary>
        /// <param name="obj">Input value is RichEditControl object</param>
        /// <returns>Returns RichText if _obj is instance of RichEditControl. Otherwise returns _obj as string</returns>
        private string GetRtfText(object obj)
        {
            DevExpress.Xpf.RichEdit.RichEditControl richEditControl = obj as DevExpress.Xpf.RichEdit.RichEditControl;
            // A plain string parameter is accepted as the text itself; any other type yields null,
            // which the callers treat as "nothing to apply".
            return richEditControl == null ? obj as string : richEditControl.RtfText;
        }
        #endregion Methods
    }
}
