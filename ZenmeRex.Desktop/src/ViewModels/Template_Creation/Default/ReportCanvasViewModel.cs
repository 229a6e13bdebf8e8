/*
 * Backs one editable report page: an observable list of graphics that palette drops, deletions and
 * footer toggles change, plus a remembered selection. Setting DropItem runs AddItemIfNotPresent.
 * It checks the allow list and duplicate tags, builds a GraphicObjectEx through CreateGraphic,
 * adds it and raises OnItemAdded. Setting SelectdItems stores the last selected graphic in
 * _graphic, and UpdateStyle later restyles that graphic. GetReportInfo picks a page class from Id,
 * maps each graphic to an AdvanceReportTagItem and, for measurement pages, derives option flags
 * from attachments and tags. SaveItems sets UpdateSourceNow to true and then false, raising two
 * change notifications that a bound view can react to.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Catel.IoC;
using ZenmeRex.Desktop.Services;
using ZenmeRex.Language;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Template;
using GalaSoft.MvvmLight;
using TemplateCreationLibrary;


namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    /// <summary>
    /// All of the editor interfaces it implements work on IGraphic. Most members assume the
    /// constructor has already filled GraphicsList and _allowedItems.
    /// </summary>
    public class ReportCanvasViewModel : DynamicRenderControlViewModel, IEditorSavePreviewViewModel<IGraphic>, IEditorPreviewUpdateViewModel<IGraphic>, ITemplateModuleBase<IGraphic>
    {
        /// <summary>
        /// Raised by Notify with the last selected graphic, or with null when the selection is
        /// empty or null.
        /// </summary>
        public event EventHandler<IGraphic> OnItemSelected;
        /// <summary>
        /// Raised only by AddItemIfNotPresent. AddGraphic and IncludeOrExcludeFooter add items
        /// without raising it.
        /// </summary>
        public event EventHandler<IGraphic> OnItemAdded;
        /// <summary>
        /// Carries user-facing messages: a localized "item already exists" text, and a fixed
        /// overlap message whenever InvalidPositionString is set.
        /// </summary>
        public event EventHandler<string> OnShowToastRequest;

        private DropObject _dropObject = null;
        private IEnumerable<IGraphic> _SelectedList = null;
        /// <summary>
        /// Drops and AddGraphic accept only ids that are exactly equal to an entry here, compared
        /// case-sensitively. If this is null, the LINQ Where call throws.
        /// </summary>
        protected readonly IEnumerable<string> _allowedItems;
        private bool _unSelectAll = false;
        /// <summary>
        /// Resolved once in the constructor from the Catel service locator. Only the "UIList" drop
        /// branch uses it, to get an image source.
        /// </summary>
        protected ISampleDataService _sampleData;
        /// <summary>
        /// The graphic that UpdateStyle restyles. An empty selection does not clear it, so it keeps
        /// pointing at the previously selected graphic, even one that has since been deleted.
        /// </summary>
        protected IGraphic _graphic;
        private bool _updateSourceNow = false;
        private string _invalidPositionLocationsStr = null;

        /// <summary>
        /// For a non-empty selection, the last element wins. For example, selecting [A, B, C] sets
        /// _graphic to C and raises OnItemSelected with C. Null or empty raises the event with null
        /// and leaves _graphic alone.
        /// </summary>
        protected void Notify(IEnumerable<IGraphic> selectedList)
        {
            if (selectedList != null && selectedList.Count() > 0)
            {
                _graphic = selectedList.Last();
                OnItemSelected?.Invoke(this, _graphic);
             
            }
            else
                OnItemSelected?.Invoke(this, null);
        }

        /// <summary>
        /// Always returns a GraphicObjectEx whose Tag and ActualTag are the same string. The width
        /// and height parameters are stored unchanged, and callers decide what they contain.
        /// </summary>
        protected GraphicObject CreateGraphic(string tag, object data, double width, double height, Point start, int size, Color strokeColor, GraphiType type, SelctionInfo info, ITextDecorator decorator = null)
        {
            var grpObj = new GraphicObjectEx()
            {
                Tag = tag,
                ActualTag = tag,
                Data = data,
                Width = width,
                Height = height,
                Start = start,
                Size = size,
                StrokeColor = strokeColor,
                Type = type,
                Info = info,
                GraphicDecorator = decorator
            };

            return grpObj;
        }

        /// <summary>
        /// Drop handler invoked from the DropItem setter. A null drop, or data that is not a
        /// ReportImageButtonViewModel, adds nothing and raises nothing.
        /// </summary>
        protected virtual void AddItemIfNotPresent(DropObject dropObject)
        {
            if (dropObject == null)
                return;

            ReportImageButtonViewModel modelData = dropObject.Data as ReportImageButtonViewModel;

            // Four conditions must all hold: the list exists, the drop carries a model, its Id is
            // non-empty, and the Id equals an allowed entry. Otherwise the drop is silently
            // ignored.
            if (GraphicsList != null && modelData != null && !string.IsNullOrEmpty(modelData.Id) && !string.IsNullOrEmpty(_allowedItems.Where(item => item.Equals(modelData.Id)).FirstOrDefault()))
            {
                // Every graphic in the list needs a non-null Tag here. A new item is allowed when
                // no graphic is tagged with the raw Id, or when the Id is OTHER. SingleOrDefault
                // throws if two graphics already share that tag. Tags suffixed with a GUID never
                // equal the raw Id, so those kinds pass this check on every drop.
                if (GraphicsList.Where(item => item.Tag.Equals(modelData.Id)).SingleOrDefault() == null || modelData.Id == TemplateConstants.OTHER)
                {
                    GraphicObject newObject = null;

                    // The Type string picks the branch with case-sensitive matching. "Image",
                    // "Divider" and "UIList" have their own branches, and any other or empty Type
                    // falls through to text.
                    if (!string.IsNullOrEmpty(modelData.Type) && modelData.Type.Equals("Image"))
                    {
                        // The GUID suffix makes each dropped image a distinct tag. For example, Id
                        // "Logo" becomes "Logo" followed by 36 GUID characters.
                        string imageKey = modelData.Id + Guid.NewGuid().ToString();
                        // Width and height are the drop coordinates plus the default size. For
                        // example, a drop at (100, 50) with DefaultWidth 200 and DefaultHeight 40
                        // stores Width 300 and Height 90, with Start at (100, 50).
                        newObject = CreateGraphic(imageKey, modelData.Default, dropObject.DropPoint.X + modelData.DefaultWidth, dropObject.DropPoint.Y + modelData.DefaultHeight, new Point() { X = dropObject.DropPoint.X, Y = dropObject.DropPoint.Y }, 2, TemplateConstants.DEFAULT_STROKE_COLOR, GraphiType.IMAGE, SelctionInfo.IMAGE);
                        // A default attachment becomes a one-element Attachment list.
                        // GetReportInfo later feeds it into measurement options.
                        if (modelData.DefaultAttach != null)
                            newObject.Attachment = new List<string>() { modelData.DefaultAttach };
                    }
                    else if (!string.IsNullOrEmpty(modelData.Type) && modelData.Type.Equals("Divider"))
                    {
                        newObject = CreateGraphic(modelData.Id, modelData.Default, dropObject.DropPoint.X + modelData.DefaultWidth, dropObject.DropPoint.Y + modelData.DefaultHeight, new Point() { X = dropObject.DropPoint.X, Y = dropObject.DropPoint.Y }, 2, TemplateConstants.DEFAULT_FONT_COLOR, GraphiType.DIVIDER, SelctionInfo.DIVIDER);
                        // Dividers keep their size; they are created with CanResize false.
                        newObject.CanResize = false;
                    }
                    else if (!string.IsNullOrEmpty(modelData.Type) && modelData.Type.Equals("UIList"))
                    {
                        // The picture comes from the sample data service keyed by Id. The raw Id
                        // is the tag, so at most one such item per Id passes the duplicate check.
                        ImageBrush brush = new ImageBrush(_sampleData.GetBasicInfoImgSource(modelData.Id));
                        newObject = CreateGraphic(modelData.Id, brush, dropObject.DropPoint.X + modelData.DefaultWidth, dropObject.DropPoint.Y + modelData.DefaultHeight, new Point() { X = dropObject.DropPoint.X, Y = dropObject.DropPoint.Y }, 2, TemplateConstants.DEFAULT_STROKE_COLOR, GraphiType.IMAGE, SelctionInfo.OTHER);
                    }
                    else
                    {
                        // Plain text is the default. Only the final else branch below gives it a
                        // GUID-suffixed tag.
                        GraphiType type = GraphiType.TEXT;
                        SelctionInfo selectionInfo = SelctionInfo.TEXT;
                        string text = modelData.Id;

                        // Header, footer and date text keep the raw Id as their tag, so the
                        // duplicate check allows one of each per page.
                        if (!string.IsNullOrEmpty(modelData.Type) && modelData.Type.Equals("HeaderText"))
                        {
                            type = GraphiType.COMBO_HEADER;
                            selectionInfo = SelctionInfo.COMBO;
                        }
                        else if (!string.IsNullOrEmpty(modelData.Type) && modelData.Type.Equals("FooterText"))
                        {
                            type = GraphiType.COMBO_FOOTER;
                            selectionInfo = SelctionInfo.COMBO;
                        }
                        else if (!string.IsNullOrEmpty(modelData.Type) && modelData.Type.Equals("DateText"))
                        {
                            type = GraphiType.TEXT;
                            selectionInfo = SelctionInfo.DATE;
                        }
                        else
                        {
                            type = GraphiType.TEXT;
                            text = modelData.Id + Guid.NewGuid().ToString();
                        }

                        // Null metadata yields the default style rather than no style, so every
                        // text drop gets a decorator.
                        ITextDecorator decorator = GetAdapterDecorator(modelData.MetaData);
                        newObject = CreateGraphic(text, modelData.Default, dropObject.DropPoint.X + modelData.DefaultWidth, dropObject.DropPoint.Y + modelData.DefaultHeight, new Point() { X = dropObject.DropPoint.X, Y = dropObject.DropPoint.Y }, 2, TemplateConstants.DEFAULT_FONT_COLOR, type, selectionInfo, decorator);
                    }

                    // The item is added before OnItemAdded is raised, so handlers already find it
                    // in GraphicsList.
                    GraphicsList.Add(newObject);
                    OnItemAdded?.Invoke(this, newObject);
                }
                else
                {
                    // Shown when a graphic with the same tag exists and the Id is not OTHER.
                    OnShowToastRequest?.Invoke(this, LanguageLookup.GetString("ITEM_ALREADY_EXISTS"));
                }
            }
        }

        /// <summary>
        /// Never returns null. Metadata values are assigned field by field. Without metadata the
        /// defaults apply: DEFAULT_STROKE_COLOR as the colour and no text decorations.
        /// </summary>
        private ITextDecorator GetAdapterDecorator(ITextMetaData metaData)
        {
            GraphicTextDecorator adapterDecorator = null;
            if (metaData != null)
            {
                adapterDecorator = new GraphicTextDecorator();
                adapterDecorator.TextFontStyle = metaData.TextFontStyle;
                adapterDecorator.TextFontWeight = metaData.TextFontWeight;
                adapterDecorator.TextFontFamilyName = metaData.TextFontFamilyName;
                adapterDecorator.ObjectColor = metaData.ObjectColor;
                adapterDecorator.TextFontSize = metaData.TextFontSize;
                adapterDecorator.TextDecorator = metaData.TextDecorator;
                adapterDecorator.Alignment = metaData.Alignment;
            }
            else
            {
                adapterDecorator = new GraphicTextDecorator();
                adapterDecorator.TextFontStyle = TemplateConstants.DEFAULT_FONT_STYLE;
                adapterDecorator.TextFontWeight = TemplateConstants.DEFAULT_FONT_WEIGHT;
                adapterDecorator.TextFontFamilyName = TemplateConstants.DEFAULT_FONT_FAMILY;
                adapterDecorator.ObjectColor = TemplateConstants.DEFAULT_STROKE_COLOR;
                adapterDecorator.TextFontSize = TemplateConstants.DEFAULT_FONT_SIZE;
                adapterDecorator.TextDecorator = null;
                adapterDecorator.Alignment = TemplateConstants.DEFAULT_TEXT_ALIGNMENT;
            }
            return adapterDecorator;
        }

        /// <summary>
        /// Exact Id matches choose the cover, TOC, summary or measurement page. Any Id starting
        /// with "OtherPageId", such as "OtherPageId2", gives an appendix, and every other Id gives
        /// a plain ReportPageBase. A null Id throws.
        /// </summary>
        private ReportPageBase InitializePage()
        {
            ReportPageBase reportPage = null;

            if (Id.Equals("CoverPageId"))
                reportPage = new AdvanceReportCoverPage();
            else if (Id.Equals("TocPageId"))
                reportPage = new AdvanceReportTOC();
            else if (Id.Equals("SummaryPageID"))
                reportPage = new AdvanceReportSummary();
            else if (Id.Equals("MeasurementPageId"))
                reportPage = new AdvanceReportMeasurement();
            else if (Id.StartsWith("OtherPageId"))
                reportPage = new AdvancedReportAppendix();
            else
                reportPage = new ReportPageBase();

            return reportPage;
        }

        /// <summary>
        /// Flattens a decorator into the string-valued TextStyles used in the exported page. A null
        /// decorator gives null Styles on the tag item.
        /// </summary>
        private TextStyles ConvertDecocoratorToTextStyle(ITextDecorator decorator)
        {
            if (decorator != null)
            {
                TextStyles textStyle = new TextStyles();

                _ = decorator.TextFontStyle;
                // WPF's ToString gives names such as "Italic" or "Bold" for style and weight. For
                // colours it gives a "#AARRGGBB" hex string.
                textStyle.TextFontStyle = decorator.TextFontStyle.ToString();

                _ = decorator.TextFontWeight;
                textStyle.TextFontWeight = decorator.TextFontWeight.ToString();

                // A null family name leaves the TextStyles family unset rather than writing null
                // explicitly.
                if (decorator.TextFontFamilyName != null)
                {
                    textStyle.TextFontFamilyName = decorator.TextFontFamilyName;
                }

                _ = decorator.ObjectColor;
                textStyle.ObjectColor = decorator.ObjectColor.ToString();

                if (decorator.TextDecorator != null)
                {
                    // Any non-null decoration collection is exported as "Underline", whatever it
                    // contains.
                    textStyle.TextDecorator = "Underline";
                }

                textStyle.Alignment = decorator.Alignment.ToString();
                textStyle.TextFontSize = decorator.TextFontSize;

                return textStyle;
            }
            return null;
        }

        /// <summary>
        /// The constructor always sets it, but the setter is public, so other code can replace or
        /// null it. Most members check for null first; AddGraphic does not.
        /// </summary>
        public ObservableCollection<IGraphic> GraphicsList { get; set; }

        /// <summary>
        /// Assigning runs Notify, so OnItemSelected fires on every assignment, even with the same
        /// selection.
        /// </summary>
        public IEnumerable<IGraphic> SelectdItems
        {
            get { return _SelectedList; }
            set
            {
                _SelectedList = value;
                Notify(_SelectedList);
            }
        }

        /// <summary>
        /// Assigning runs the drop logic immediately, so assigning the same drop object twice
        /// attempts two additions.
        /// </summary>
        public DropObject DropItem
        {
            get => _dropObject;
            set
            {
                _dropObject = value;
                AddItemIfNotPresent(_dropObject);
            }
        }

        public bool UpdateSourceNow
        {
            get => _updateSourceNow;
            set
            {
                _updateSourceNow = value;
                // SaveItems relies on this notification firing on both the true and the false
                // assignment.
                this.RaisePropertyChanged("UpdateSourceNow");
            }
        }

        public bool UnSelectAll
        {
            get => _unSelectAll;
            set
            {
                _unSelectAll = value;
                this.RaisePropertyChanged("UnSelectAll");
            }
        }
        /// <summary>
        /// Returned unchanged by GetErrorString. No member here sets it.
        /// </summary>
        public string CustomError { get; set; }

        /// <summary>
        /// The stored string is not part of the toast, which always shows the fixed overlap text.
        /// </summary>
        public string InvalidPositionString
        {
            get => _invalidPositionLocationsStr;
            set
            {
                _invalidPositionLocationsStr = value;
                OnShowToastRequest?.Invoke(this, "Overlap: Please drop at other place");
            }
        }

        /// <summary>
        /// Removes every GraphicObject whose IsDefault is false. Default items, and IGraphic items
        /// that are not GraphicObject, stay. The ToList snapshot is needed because removing from
        /// the ObservableCollection while enumerating it would throw. Selection listeners are then
        /// told nothing is selected. The result is always an empty string.
        /// </summary>
        public virtual string DeleteItems()
        {

            if (GraphicsList != null)
            {
                var allnonDefaultItems = GraphicsList.Where(item => item is GraphicObject && (item as GraphicObject).IsDefault == false).ToList();
                if (allnonDefaultItems != null && allnonDefaultItems.Count > 0)
                {
                    foreach (var item in allnonDefaultItems)
                    {
                        GraphicsList.Remove(item);
                    }
                }

                Notify(null);
            }
            return String.Empty;
        }

        /// <summary>
        /// The match is by Tag, and the instance found in the list is what gets removed. A
        /// different object with the same tag therefore removes the list's item. Only the first
        /// match goes, and an empty selection is then reported.
        /// </summary>
        public virtual void Delete(object data)
        {
            if (data != null)
            {
                var graphic = data as IGraphic;

                if (graphic != null && GraphicsList != null)
                {
                    graphic = GraphicsList.Where(item => item.Tag.Equals(graphic.Tag)).FirstOrDefault();

                    if (graphic != null)
                    {
                        GraphicsList.Remove(graphic);
                        Notify(null);
                    }
                }
            }
        }

        public string GetErrorString()
        {
            return CustomError;
        }

        /// <summary>
        /// Returns true only when the tag is allowed and not yet present. Unlike a drop, OTHER gets
        /// no exception, and OnItemAdded is not raised. A null graphic or a null GraphicsList
        /// throws.
        /// </summary>
        public bool AddGraphic(IGraphic graphic)
        {
            if (!string.IsNullOrEmpty(_allowedItems.Where(item => item.Equals(graphic.Tag)).FirstOrDefault()))
            {
                if (GraphicsList.Where(item => item.Tag.Equals(graphic.Tag)).FirstOrDefault() == null)
                {
                    GraphicsList.Add(graphic);
                    return true;
                }
            }
            return false;
        }

        public virtual void Update(string property, bool value)
        {

        }

        public void Notify(object sender, IGraphic data)
        {

        }

        /// <summary>
        /// Null metadata changes nothing. Otherwise a fresh decorator is assigned to the last
        /// selected graphic, and a GraphicObject raises PropertyChanged for GraphicDecorator.
        /// </summary>
        public void UpdateStyle(ITextMetaData metaData)
        {
            if (metaData != null)
            {
                var decorator = GetAdapterDecorator(metaData);
                if (_graphic != null)
                    _graphic.GraphicDecorator = decorator;
            }
        }

        /// <summary>
        /// Setting the flag true and then false produces two notifications while leaving it false
        /// afterwards. The return value is always an empty string.
        /// </summary>
        public string SaveItems()
        {
            UpdateSourceNow = true;
            UpdateSourceNow = false;
            return "";
        }

        /// <summary>
        /// Returns null when GraphicsList is null. Otherwise it returns a page with one tag item
        /// per graphic, in list order.
        /// </summary>
        public ReportPageBase GetReportInfo()
        {
            ReportPageBase reportPage = null;

            if (GraphicsList != null)
            {
                reportPage = InitializePage();
                if (reportPage == null)
                    return null;

                reportPage.Tag = Id;
                reportPage.Title = GetTitle();
                // A fixed page height is written for every page kind.
                reportPage.PageHeight = 835;
                var tagItems = new List<AdvanceReportTagItem>();

                foreach (var graphicObj in GraphicsList)
                {
                    var tagItem = new AdvanceReportTagItem();
                    tagItem.RelativeX = graphicObj.Start.X;
                    tagItem.RelativeY = graphicObj.Start.Y;
                    tagItem.Tag = graphicObj.Tag;
                    // ActualTag is exported only for GraphicObjectEx and IsDefault only for
                    // GraphicObject. Other IGraphic implementations leave those at the tag item's
                    // defaults.
                    if (graphicObj is GraphicObjectEx)
                    {
                        tagItem.ActualTag = (graphicObj as GraphicObjectEx).ActualTag;
                    }

                    if (graphicObj is GraphicObject)
                    {                       
                        tagItem.IsDefault = (graphicObj as GraphicObject).IsDefault;
                    }

                    tagItem.Width = graphicObj.Width;
                    tagItem.Height = graphicObj.Height;
                    tagItem.Styles = ConvertDecocoratorToTextStyle(graphicObj.GraphicDecorator);
                    tagItem.IsVisible = true;
                    tagItem.CanResize = graphicObj.CanResize;
                    tagItem.CanMove = graphicObj.CanMove;
                    tagItem.Type = graphicObj.Type.ToString();

                    // SelectionType is the Info enum's name, and it is exported only for graphics
                    // that also implement ITemplateGraphic.
                    if (graphicObj is ITemplateGraphic)
                    {
                        tagItem.SelectionType = (graphicObj as ITemplateGraphic).Info.ToString();
                    }

                    if (graphicObj.Attachment != null)
                    {
                        // Runs once for each graphic that has attachments. Every call passes the
                        // page's current options back into GetInstance, so attachments from
                        // several graphics reach the same options object.
                        SetAttachmentToPage(reportPage, graphicObj.Attachment);
                        tagItem.Attachment = graphicObj.Attachment?.ToList();
                    }

                    // Image brushes are not exported as Value; the tag item's Value keeps its
                    // default for them.
                    if (!(graphicObj.Data is ImageBrush))
                        tagItem.Value = graphicObj.Data;

                    if (graphicObj.Tag.Equals(TemplateConstants.PAGE_HEADER))
                    {
                        reportPage.HasHeader = true;
                        // The "as string" cast makes HeaderText null when the header's Data is not
                        // a string. The footer works the same way below.
                        reportPage.HeaderText = graphicObj.Data as string;
                    }

                    if (graphicObj.Tag.Equals(TemplateConstants.PAGE_FOOTER))
                    {
                        reportPage.HasFooter = true;
                        reportPage.FooterText = graphicObj.Data as string;
                        // The footer graphic's Flag, which defaults to 3, becomes the page's
                        // FooterType.
                        reportPage.FooterType = graphicObj.Flag;
                    }
                    tagItems.Add(tagItem);
                }

                reportPage.TagItems = tagItems;

                // Runs after every tag item is built, so these flags are applied on top of options
                // that attachments may already have created.
                AddSettingsInfo(reportPage, GraphicsList);
            }

            return reportPage;
        }

        /// <summary>
        /// Only measurement pages are affected. Options are created when missing. The switch uses
        /// ActualTag, which matches only for items whose tag carries no GUID suffix.
        /// </summary>
        private void AddSettingsInfo(ReportPageBase reportPage, IEnumerable<IGraphic> attachment)
        {
            if (attachment != null && reportPage != null)
            {
                AdvanceReportMeasurement measurementPage = reportPage as AdvanceReportMeasurement;
                if (measurementPage != null)
                {
                    AdvanceReportMeasurementOptions graphicSettings = null;
                    if (measurementPage.MeasurmentOptions == null)
                        graphicSettings = measurementPage.MeasurmentOptions = new AdvanceReportMeasurementOptions();
                    else
                        graphicSettings = measurementPage.MeasurmentOptions;

                    foreach (var image in attachment)
                    {
                        if (image is GraphicObjectEx imageObject)
                        {
                            // Matches are exact and case-sensitive. Every case except "IR Image"
                            // sets a flag to true and never back to false, and tags with no case
                            // are ignored.
                            switch (imageObject.ActualTag)
                            {
                                case "Photo Notes Image":
                                    graphicSettings.HasPhotoNotes = true;
                                    break;
                                case "Measurement Titles":
                                    graphicSettings.HasMeasurementTiles = true;
                                    break;
                                case "Notes":
                                    graphicSettings.HasNotes = true;
                                    break;
                                case "Annotations":
                                    graphicSettings.HasAnnotations = true;
                                    break;
                                case "Visible Light Image":
                                    graphicSettings.ShowVisibleLightReferenceImages = true;
                                    break;
                                case "MarkerInfo":
                                    graphicSettings.ShowMarkerInfo = true;
                                    break;
                                case "ImageInfo":
                                    graphicSettings.ShowImageInfo = true;
                                    break;
                                case "IR Image":
                                    // True only when the IR image has at least one attachment;
                                    // otherwise this overwrites the flag with false.
                                    graphicSettings.ShowPaletteAndTemperatureScale = imageObject.Attachment != null && imageObject.Attachment.Count() > 0;
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for non-measurement pages. For measurement pages it hands the attachment
        /// names and the current options to GetInstance and stores the returned options.
        /// </summary>
        private void SetAttachmentToPage(ReportPageBase reportPage, IEnumerable<string> attachment)
        {
            if (attachment != null && reportPage != null)
            {
                AdvanceReportMeasurement measurementPage = reportPage as AdvanceReportMeasurement;
                if (measurementPage != null)
                {
                    measurementPage.MeasurmentOptions = AdvanceReportMeasurementOptions.GetInstance(attachment, measurementPage.MeasurmentOptions);
                }
            }
        }
        /// <summary>
        /// True when any graphic is tagged PAGE_FOOTER. Every graphic needs a non-null Tag for this
        /// comparison.
        /// </summary>
        public bool HasFooter()
        {
            if (GraphicsList != null)
            {
                var footer = GraphicsList.Where(item => item.Tag.Equals(TemplateConstants.PAGE_FOOTER)).FirstOrDefault();

                if (footer != null)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Including adds a default footer only when none exists. It sits at the origin with width
        /// 180, height 30 and the text "FooterText". Excluding removes the first footer found.
        /// Neither path raises OnItemAdded or changes the selection.
        /// </summary>
        public void IncludeOrExcludeFooter(bool shouldInclude)
        {
            if (GraphicsList != null)
            {

                if (shouldInclude)
                {
                    IGraphic footer = GraphicsList?.Where(item => item.Tag.Equals(TemplateConstants.PAGE_FOOTER))?.FirstOrDefault();
                    if (footer == null)
                    {
                        // The style comes from PersistanceUtilites' generic text property, passed
                        // through the same metadata-or-defaults conversion used for drops.
                        ITextDecorator decorator = GetAdapterDecorator(PersistanceUtilites.GetGenericTextProperty());
                        footer = CreateGraphic(TemplateConstants.PAGE_FOOTER, "FooterText", 180, 30, new Point() { X = 0, Y = 0 }, 2, TemplateConstants.DEFAULT_FONT_COLOR, GraphiType.COMBO_FOOTER, SelctionInfo.COMBO, decorator);
                        GraphicsList.Add(footer);
                    }
                }
                else
                {
                    IGraphic footer = GraphicsList?.Where(item => item.Tag.Equals(TemplateConstants.PAGE_FOOTER))?.FirstOrDefault();
                    if (footer != null)
                        GraphicsList.Remove(footer);
                }
            }
        }

        protected override void OnDispose(bool disposing)
        {
            base.OnDispose(disposing);            
        }
        /// <summary>
        /// The given graphics are copied into a new ObservableCollection, so later changes to the
        /// canvas do not alter the passed sequence. A null sequence gives an empty list. The allow
        /// list is stored as given, without a null check.
        /// </summary>
        public ReportCanvasViewModel(string id, string title, bool isVisible, ICommand command, IEnumerable<IGraphic> graphicObjects, IEnumerable<string> allowedItems) : base(id, title, command)
        {
            IsVisible = isVisible;
            _sampleData = this.CatelServiceLocator.ResolveType<ISampleDataService>();
            GraphicsList = graphicObjects != null ? new ObservableCollection<IGraphic>(graphicObjects) : new ObservableCollection<IGraphic>();           
            _allowedItems = allowedItems;
        }
    }
}
