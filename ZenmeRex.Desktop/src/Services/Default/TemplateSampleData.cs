/*
 * Loads sample report-template data from a JSON file beside the executable and turns it into three
 * observable collections: basic info, image info and marker rows. It also builds WPF list boxes
 * bound to those collections, so the image-info and marker panels can be rendered to bitmaps for
 * template previews. SetUpResources has to run first, because it fills _sampleData, the
 * collections and the panels that GetBasicInfoImgSource and UpdateSource read later. UpdateSource
 * maps a property name to a category, shows or hides matching items and raises
 * OnDataBoundListChanged. Update and ResetImageInfoStatus rebuild lists from a set of allowed
 * names and set the flags read by the Is* properties, and Dispose clears all of this state.
 */
using ZenmeRex.Desktop.ViewModels;
using ZenmeRex.Desktop.ViewModels.Report_Generation.Default;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Xml;

namespace ZenmeRex.Desktop.Services.Default
{
    /// <summary>
    /// Defines the <see cref="TemplateSampleData" />.
    /// </summary>
    public class TemplateSampleData : ISampleDataService, IDisposable
    {
        /// <summary>
        ///  Defines the <see cref="RESOURCE_MARKER_UI"/>.
        /// </summary>
        public const string RESOURCE_MARKER_UI = "Resource/MarkerTableUI.xml";

        /// <summary>
        /// Defines the <see cref="RESOURCE_FILE_PATH" />.
        /// </summary>
        public const string RESOURCE_FILE_PATH = "Resource/TemplateCreation-Templates.xaml";

        /// <summary>
        /// Defines the <see cref="FILE_PATH" />.
        /// </summary>
        public const string FILE_PATH = "/Resource/settings-template.json";

        /// <summary>
        /// Defines the <see cref="ITEM_HEIGHT" />.
        /// </summary>
        public const double ITEM_HEIGHT = 20;

        /// <summary>
        /// Defines the _sampleData.
        /// </summary>
        private SampleTemplateData _sampleData;

        /// <summary>
        /// Basic items hidden by UpdateBasicInfoList are kept here so they can be shown again; the
        /// same instances move back and forth between this list and _basicInfoList.
        /// </summary>
        private readonly List<KeyValueViewModel> _removedBasicItems = new List<KeyValueViewModel>();
        /// <summary>
        /// The visible basic items; listBox binds to them through the BasicInfoList property, so
        /// adding or removing entries here updates the list box.
        /// </summary>
        private ObservableCollection<KeyValueViewModel> _basicInfoList = new ObservableCollection<KeyValueViewModel>();
        /// <summary>
        /// The visible image-info items, bound to imageListBox through ImageInfoList; sample items
        /// whose name is not in _allowedTypes go to _removedImageItems instead.
        /// </summary>
        private ObservableCollection<KeyValueViewModel> _imgInfoList = new ObservableCollection<KeyValueViewModel>();
        /// <summary>
        /// Image-info items that are currently hidden, either filtered out by _allowedTypes in
        /// SetUpImageInfo or switched off through UpdateImageInfoList.
        /// </summary>
        private List<KeyValueViewModel> _removedImageItems = new List<KeyValueViewModel>();
        /// <summary>
        /// Holds one MarkerInfoDisplay per sample marker entry and serves as the DataContext of the
        /// loaded marker panel; the first row decides which marker columns count as visible.
        /// </summary>
        private ObservableCollection<MarkerInfoDisplay> _markerInfoList = new ObservableCollection<MarkerInfoDisplay>();
        /// <summary>
        /// The list box found inside the loaded marker XAML; set only when GetDynamicMarkerListBox
        /// finds one.
        /// </summary>
        private ListBox markerListBox;
        private ListBox listBox;
        private ListBox imageListBox;
        /// <summary>
        /// Stays null until GetDynamicImageListBox builds the heading-plus-list panel, and
        /// GetImgInfoImgSource renders this panel, so SetUpResources must have run before an
        /// image-info bitmap is requested.
        /// </summary>
        private StackPanel imageInfoStackPanel = null;
        /// <summary>
        /// Starts as an empty panel and is replaced by the loaded marker XAML when that loads as a
        /// StackPanel; GetMarkerInfoImgSource renders whichever panel is held here.
        /// </summary>
        private StackPanel markerStackPanel = new StackPanel();
        /// <summary>
        /// Names of image-info items allowed to show; when it is null, SetUpImageInfo finds no
        /// match for any item and places every item in _removedImageItems.
        /// </summary>
        private IEnumerable<string> _allowedTypes;
        /// <summary>
        /// Chooses the palette variant of the IR image in GetIrImage and is what IsPallateAdded
        /// reports; it is set by SetPallete, by UpdateSource for the IR category and by Update for
        /// "IR Image".
        /// </summary>
        private bool _needPalatte = false;
        private bool _hasImageInfo = false;
        private bool _isMarkerInfoAdded = false;
        private bool _hasVisibleImage = false;
        private bool _hasPallete = false;
        private bool _hasPhotoNotes = false;
        private bool _hasNotes = false;
        private bool _hasMeasurementTitle = false;
        private bool _hasAnnotations;
        /// <summary>
        /// Names of the marker columns currently visible. GetAttachment("MarkerInfo") returns it
        /// and GetMarkerInfoImgSource sizes its bitmap from its count; it starts as the full
        /// constant list and Dispose restores that list.
        /// </summary>
        private IEnumerable<string> _visibleMarkerProperties = TemplateConstants.MARKER_INFO_PROPERTY_LIST;

        /// <summary>
        /// Defines the <see cref="OnItemAdded" />.
        /// </summary>
        public event EventHandler<string> OnItemAdded;

        /// <summary>
        /// Defines the <see cref="OnItemRemoved" />.
        /// </summary>
        public event EventHandler<string> OnItemRemoved;

        /// <summary>
        /// Defines the <see cref="OnDataBoundListChanged" />.
        /// </summary>
        public event EventHandler<string> OnDataBoundListChanged;

        /// <summary>
        /// The GetDynamicListBox.
        /// </summary>
        /// <returns>The <see cref="ListBox"/>.</returns>
        private ListBox GetDynamicListBox()
        {
            // The resource dictionary is loaded from the file under the application base directory
            // each time this method runs, and the same keys are looked up again in
            // GetDynamicImageListBox.
            var resourceDictionary = new ResourceDictionary()
            {
                Source = new Uri(AppDomain.CurrentDomain.BaseDirectory + RESOURCE_FILE_PATH,
                     UriKind.RelativeOrAbsolute)
            };

            // Retrieve the template from the resources
            object itemTemplate = resourceDictionary["TemplateStyle"];
            // Both looked-up values are cast with "as", so a resource of another type leaves the
            // list box with no item style or template instead of throwing.
            object itemContainerStyle = resourceDictionary["listContainerStyle"];
            listBox = new ListBox();

            // BeginInit and EndInit bracket the setup so the list box applies its alignment,
            // style, template and binding together.
            listBox.BeginInit();
            // With the service itself as DataContext, the path "BasicInfoList" resolves to the
            // public property, and changes made by UpdateBasicInfoList reach the list box through
            // the ObservableCollection notifications.
            listBox.DataContext = this;
            listBox.HorizontalAlignment = HorizontalAlignment.Left;
            listBox.VerticalAlignment = VerticalAlignment.Top;

            listBox.ItemContainerStyle = itemContainerStyle as Style;
            listBox.ItemTemplate = itemTemplate as DataTemplate;
            // The binding is set on the list box created in this call; each call replaces the
            // listBox field with a new instance.
            listBox.SetBinding(ListBox.ItemsSourceProperty, new System.Windows.Data.Binding("BasicInfoList"));
            listBox.EndInit();
            return listBox;
        }

        /// <summary>
        /// The GetDynamicImageListBox.
        /// </summary>
        /// <returns>The <see cref="ListBox"/>.</returns>
        private ListBox GetDynamicImageListBox()
        {
            var resourceDictionary = new ResourceDictionary()
            {
                Source = new Uri(AppDomain.CurrentDomain.BaseDirectory + RESOURCE_FILE_PATH,
                     UriKind.RelativeOrAbsolute)
            };

            // Retrieve the template from the resources
            object itemTemplate = resourceDictionary["TemplateStyle"];
            object itemContainerStyle = resourceDictionary["listContainerStyle"];
            // DefaultTextStyle is used only for the "Image Info" heading above the list.
            object defaultTextStyle = resourceDictionary["DefaultTextStyle"];

            // Create image info stackpanel
            imageInfoStackPanel = new StackPanel();

            // Create textblock with "Image Info heading"
            TextBlock textBlock = new TextBlock
            {
                Text = "Image Info",
                FontWeight = FontWeights.Bold
            };
            // The style is assigned after the initializer, but the locally set Bold font weight
            // still wins over any FontWeight setter in the style, because local values take
            // precedence in WPF.
            textBlock.Style = defaultTextStyle as Style;
            // The heading is the first child and the list box the second; the whole panel, not
            // only the list, is what GetImgInfoImgSource draws into the bitmap.
            imageInfoStackPanel.Children.Add(textBlock);

            // Create image info listbox
            imageListBox = new ListBox();

            imageListBox.BeginInit();
            // Like the basic list, this list box binds to a property of the service, here
            // ImageInfoList, so UpdateImageInfoList and SetUpImageInfo changes show up directly.
            imageListBox.DataContext = this;
            imageListBox.HorizontalAlignment = HorizontalAlignment.Left;
            imageListBox.VerticalAlignment = VerticalAlignment.Top;

            imageListBox.ItemContainerStyle = itemContainerStyle as Style;
            imageListBox.ItemTemplate = itemTemplate as DataTemplate;
            imageListBox.SetBinding(ListBox.ItemsSourceProperty, new System.Windows.Data.Binding("ImageInfoList"));
            imageListBox.EndInit();

            // Add imagelist to imageInfoStackpanel
            imageInfoStackPanel.Children.Add(imageListBox);

            // Only the list box is returned; the panel that wraps it stays reachable through
            // imageInfoStackPanel.
            return imageListBox;
        }

        /// <summary>
        /// The GetDynamicMarkerListBox.
        /// </summary>
        /// <returns>The <see cref="ListBox"/>.</returns>
        private ListBox GetDynamicMarkerListBox()
        {
            // Null is the result whenever the XAML does not load as a StackPanel, the expected
            // ListBox is not found, or any exception is thrown.
            ListBox markerTableListBox = null;

            try
            {
                // The marker layout is read through Application.GetResourceStream, so it has to be
                // available as an application resource at this pack-relative path.
                var sr = new StreamReader(Application.GetResourceStream(new Uri("/Resource/MarkerTableUI.xml", UriKind.RelativeOrAbsolute)).Stream);
                // XamlReader builds the element tree from the markup; a root that is not a
                // StackPanel becomes null here, and the method then returns null without touching
                // markerStackPanel.
                StackPanel stackPanel = XamlReader.Load(XmlReader.Create(sr)) as StackPanel;

                if (stackPanel != null)
                {
                    markerStackPanel = stackPanel;
                    // The DataContext is the MarkerInfoList collection itself, so bindings written
                    // in the loaded XAML resolve against that collection and its items.
                    markerStackPanel.DataContext = MarkerInfoList;
                    // The layout is expected to be root StackPanel, then a Border whose child is a
                    // StackPanel containing the ListBox; if no Border exists, FirstOrDefault
                    // yields null and the resulting exception is caught below.
                    markerTableListBox = (stackPanel.Children.OfType<Border>().FirstOrDefault().Child as StackPanel)
                        .Children.OfType<ListBox>().FirstOrDefault();

                    if (markerTableListBox != null)
                    {
                        markerListBox = markerTableListBox;
                        markerTableListBox.BeginInit();
                        markerTableListBox.HorizontalAlignment = HorizontalAlignment.Left;
                        markerTableListBox.VerticalAlignment = VerticalAlignment.Top;

                        // A Binding without a path binds ItemsSource to the inherited DataContext,
                        // which is MarkerInfoList, so the list shows one row per
                        // MarkerInfoDisplay.
                        markerListBox.SetBinding(ListBox.ItemsSourceProperty, new System.Windows.Data.Binding());
                        markerListBox.EndInit();
                    }
                }

                sr.Dispose();
            }
            catch (Exception ex)
            {
                // Failures are logged and turned into a null result rather than rethrown, so
                // SetUpResources carries on even if the marker table cannot be built.
                ZenmeRexLogger.Logger.LogException("GetDynamicMarkerListBox", ex);
                markerTableListBox = null;
            }

            return markerTableListBox;
        }

        /// <summary>
        /// Sets Up Marker Information.
        /// </summary>
        private void SetUpMarkerInfo()
        {
            // Rows are appended without clearing first, so calling this twice on the same data
            // adds every marker row a second time.
            if (_sampleData != null)
            {
                if (_sampleData.MarkerInfo != null)
                {
                    foreach (var keyVal in _sampleData.MarkerInfo)
                    {
                        _markerInfoList.Add(new MarkerInfoDisplay(keyVal));
                    }
                }
            }
        }

        /// <summary>
        /// Sets up basic information.
        /// </summary>
        private void SetUpBasicInfo()
        {
            // Like the marker setup, this appends to _basicInfoList, and a missing sample object
            // or a null list leaves the collection as it was.
            if (_sampleData != null)
            {
                if (_sampleData.BasicInfoList != null)
                {
                    foreach (KeyValueModel keyVal in _sampleData.BasicInfoList)
                    {
                        var viewModel = new KeyValueViewModel(keyVal);
                        _basicInfoList.Add(viewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the up image information.
        /// </summary>
        private void SetUpImageInfo()
        {
            // Callers that rebuild image info (Update and ResetImageInfoStatus) clear both image
            // lists before this runs, because this method only appends.
            if (_sampleData != null)
            {
                if (_sampleData.ImageInfo != null)
                {
                    foreach (KeyValueModel keyVal in _sampleData.ImageInfo)
                    {
                        var viewModel = new KeyValueViewModel(keyVal);

                        // Each sample item is kept only if its Name exactly matches one of the
                        // allowed names. For example, with allowed names {"A"} and sample items
                        // "A" and "B", "A" goes to _imgInfoList and "B" to _removedImageItems.
                        var attachment = this._allowedTypes?.Where(item => item.Equals(keyVal.Name)).FirstOrDefault();
                        if (string.IsNullOrEmpty(attachment))
                        {
                            _removedImageItems.Add(viewModel);
                        }
                        else
                        {
                            _imgInfoList.Add(viewModel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The GetCategoryByName.
        /// </summary>
        /// <param name="name">The <see cref="string"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        private string GetCategoryByName(string name)
        {
            // A null or empty name yields an empty category, which UpdateSource treats as nothing
            // to update.
            if (!string.IsNullOrEmpty(name))
            {
                // The two image toggles are matched by their exact display text before any list
                // lookup, so these names never reach the basic, marker or image-info checks.
                if (name.Equals("Show Palette and Temperature Scale"))
                {
                    return TemplateConstants.IR_IMAGE;
                }

                if (name.Equals("Show Visible Light Reference Images"))
                {
                    return TemplateConstants.VL_IMAGE;
                }

                // Names in BASIC_INFO_LIST skip this block and return "Basic"; names in neither
                // constant list nor the sample ImageInfo also fall through to "Basic", so unknown
                // names are treated as basic items.
                if (string.IsNullOrEmpty(TemplateConstants.BASIC_INFO_LIST.Where(item => item.Equals(name)).FirstOrDefault()))
                {
                    if (string.IsNullOrEmpty(TemplateConstants.MARKER_INFO_LIST.Where(item => item.Equals(name)).FirstOrDefault()))
                    {
                        // This searches the full sample ImageInfo rather than the visible list, so
                        // a hidden image-info item is still categorised as "ImageInfo"; it
                        // requires _sampleData and its ImageInfo to be loaded.
                        var found = _sampleData.ImageInfo.Where(item => item.Name.Equals(name)).FirstOrDefault();
                        if (found != null)
                        {
                            return "ImageInfo";
                        }
                    }
                    else
                    {
                        return "MarkerInfo";
                    }
                }

                return "Basic";
            }

            return "";
        }

        /// <summary>
        /// The UpdateMarkerInfoList.
        /// </summary>
        /// <param name="property">The <see cref="string"/>.</param>
        /// <param name="value">The <see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{BasicInfo}"/>.</returns>
        private IEnumerable<KeyValueViewModel> UpdateMarkerInfoList(string property, bool value)
        {
            // An empty marker list or an empty property returns null, which leaves UpdateSource
            // without an event and sets _visibleMarkerProperties to null.
            if (MarkerInfoList != null && MarkerInfoList.Count > 0 && !string.IsNullOrEmpty(property))
            {
                List<KeyValueViewModel> visibleList = new List<KeyValueViewModel>();
                foreach (MarkerInfoDisplay item in MarkerInfoList)
                {
                    // The property must match one of these case labels exactly; any other name
                    // changes no column but the visible list below is still rebuilt and returned.
                    switch (property)
                    {
                        case "Maximum":
                            {
                                item.Max.Visible = value;
                                break;
                            }
                        case "Minimum":
                            {
                                item.Min.Visible = value;
                                break;
                            }
                        case "Average":
                            {
                                item.Average.Visible = value;
                                break;
                            }
                        // The key "Emmisivity1" is spelled this way here and again when the
                        // visible list is built, so the name recorded in _visibleMarkerProperties
                        // matches this case on a later call.
                        case "Emmisivity1":
                            {
                                item.Emissivity.Visible = value;
                                break;
                            }
                        case "Background":
                            {
                                item.Background.Visible = value;
                                break;
                            }
                        // "StadDeviation" likewise must match the name used by callers exactly,
                        // because there is no default branch to catch other spellings.
                        case "StadDeviation":
                            {
                                item.StadDeviation.Visible = value;
                                break;
                            }
                        case "DeltaT":
                            {
                                item.DeltaT.Visible = value;
                                break;
                            }
                    }
                }

                // Only the first row is read to decide which columns are visible. Every row was
                // given the same flag above, so row 0 stands for all rows, and columns are listed
                // in a fixed order from Max to DeltaT.
                if (MarkerInfoList[0].Max.Visible == true)
                {
                    visibleList.Add(MarkerInfoList[0].Max);
                }

                if (MarkerInfoList[0].Min.Visible == true)
                {
                    visibleList.Add(MarkerInfoList[0].Min);
                }

                if (MarkerInfoList[0].Average.Visible == true)
                {
                    visibleList.Add(MarkerInfoList[0].Average);
                }

                if (MarkerInfoList[0].Emissivity.Visible == true)
                {
                    // Emissivity is added as a new item named "Emmisivity1" carrying the row's
                    // value, rather than as the row's own object, so its name is always
                    // "Emmisivity1" in the visible list.
                    visibleList.Add(new KeyValueViewModel("Emmisivity1", MarkerInfoList[0].Emissivity.Value));
                }

                if (MarkerInfoList[0].Background.Visible == true)
                {
                    visibleList.Add(MarkerInfoList[0].Background);
                }

                if (MarkerInfoList[0].StadDeviation.Visible == true)
                {
                    visibleList.Add(MarkerInfoList[0].StadDeviation);
                }

                if (MarkerInfoList[0].DeltaT.Visible == true)
                {
                    visibleList.Add(MarkerInfoList[0].DeltaT);
                }

                // The result lists every visible column, not just the one changed. ResetMarkers
                // relies on this and keeps only the result of its last call.
                return visibleList;
            }

            return null;
        }

        /// <summary>
        /// Marks all fields as invisible.
        /// </summary>
        private void ResetMarkerInfoListVisibility()
        {
            // Clears every column on every row so ResetMarkers can switch on exactly the allowed
            // names afterwards.
            if (MarkerInfoList != null && MarkerInfoList.Count > 0)
            {
                foreach (MarkerInfoDisplay item in MarkerInfoList)
                {
                    item.Max.Visible = false;
                    item.Min.Visible = false;
                    item.Average.Visible = false;
                    item.Emissivity.Visible = false;
                    item.Background.Visible = false;
                    item.StadDeviation.Visible = false;
                    item.DeltaT.Visible = false;
                }
            }
        }

        /// <summary>
        /// The UpdateBasicInfoList.
        /// </summary>
        /// <param name="property">The <see cref="string"/>.</param>
        /// <param name="value">The <see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{BasicInfo}"/>.</returns>
        private IEnumerable<KeyValueViewModel> UpdateBasicInfoList(string property, bool value)
        {
            if (this.BasicInfoList != null)
            {
                // Hiding moves the matching item from the visible list to _removedBasicItems;
                // showing moves it back, appending it at the end, so the order after a hide and
                // show cycle can differ from the original order.
                if (value == false)
                {
                    // SingleOrDefault throws if two visible items share the name, so basic item
                    // names are expected to be unique.
                    var found = this.BasicInfoList.Where(item => item.Name.Equals(property)).SingleOrDefault();
                    if (found != null)
                    {
                        this.BasicInfoList.Remove(found);

                        this._removedBasicItems.Add(found);
                    }
                }
                else
                {
                    // Only items previously hidden through this method can be shown again; a name
                    // that was never removed is ignored.
                    var found = this._removedBasicItems.Where(item => item.Name.Equals(property)).SingleOrDefault();
                    if (found != null)
                    {
                        this.BasicInfoList.Add(found);
                        this._removedBasicItems.Remove(found);
                    }
                }

                // The whole list is returned even when nothing moved, so UpdateSource still raises
                // OnDataBoundListChanged for any basic toggle.
                return this.BasicInfoList;
            }

            return null;
        }

        /// <summary>
        /// The UpdateImageInfoList.
        /// </summary>
        /// <param name="property">The <see cref="string"/>.</param>
        /// <param name="value">The <see cref="bool"/>.</param>
        /// <returns>The <see cref="IEnumerable{BasicInfo}"/>.</returns>
        private IEnumerable<KeyValueViewModel> UpdateImageInfoList(string property, bool value)
        {
            if (this.ImageInfoList != null)
            {
                // Works like UpdateBasicInfoList but on the image lists. Items filtered out at
                // setup by _allowedTypes are already in _removedImageItems, so they can be
                // switched on here as well.
                if (value == false)
                {
                    var found = this.ImageInfoList.Where(item => item.Name.Equals(property)).SingleOrDefault();
                    if (found != null)
                    {
                        this.ImageInfoList.Remove(found);

                        this._removedImageItems.Add(found);
                    }
                }
                else
                {
                    var found = this._removedImageItems.Where(item => item.Name.Equals(property)).SingleOrDefault();
                    if (found != null)
                    {
                        this.ImageInfoList.Add(found);
                        this._removedImageItems.Remove(found);
                    }
                }

                // A non-null result is returned whenever the list exists, so UpdateSource raises
                // its change event even if no item matched.
                return this.ImageInfoList;
            }

            return null;
        }

        /// <summary>
        /// The GetImgInfoImgSource.
        /// </summary>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        private BitmapSource GetImgInfoImgSource()
        {
            // Only items with Visible set count toward the height. For example, three visible
            // items give 3 * 20 + 10 + 22 = 92 pixels, in a bitmap 400 pixels wide.
            var visiableItemsCount = ImageInfoList.Where(item => item.Visible).Count();
            var height = visiableItemsCount * ITEM_HEIGHT + 10 + 22;
            var width = 400;

            // At 96 DPI one device-independent unit equals one pixel, so the layout size and the
            // bitmap size below match.
            RenderTargetBitmap bmpCopied = new RenderTargetBitmap(width, (int)height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

            UIElement screen = imageInfoStackPanel;

            // Measure and Arrange give the panel a layout at the bitmap size, so Render draws it
            // at that size.
            screen.Measure(new Size(width, height));
            screen.Arrange(new Rect(new Size(width, height)));
            screen.UpdateLayout();
            bmpCopied.Render(screen);

            return bmpCopied;
        }

        /// <summary>
        /// The link from the sample data is used as an image URI; a null link or a null _sampleData
        /// makes the Uri constructor throw, so sample data must be loaded first.
        /// </summary>
        private BitmapSource GetPhotoNoteImage()
        {
            return new BitmapImage(new Uri(_sampleData?.PhotoNoteImageLink, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Gets Marker Information BitmapSOurce
        /// </summary>
        /// <returns></returns>
        private BitmapSource GetMarkerInfoImgSource()
        {
            // Without a visible-column list the width stays at 670 pixels; otherwise each visible
            // column plus three more gets 60 pixels, so four visible columns give (4 + 3) * 60 =
            // 420.
            var width = 670;
            // The height adds one row to the marker count. For example, two markers give (2 + 1) *
            // 20 + 10 + 22 = 92 pixels.
            var height = (MarkerInfoList.Count() + 1) * ITEM_HEIGHT + 10 + 22;

            if (_visibleMarkerProperties != null)
            {
                width = (_visibleMarkerProperties.Count() + 3) * 60;
            }

            RenderTargetBitmap bmpCopied = new RenderTargetBitmap(width, (int)height, 96, 96, System.Windows.Media.PixelFormats.Pbgra32);

            // markerStackPanel is the panel loaded from the marker XAML when it loaded; after
            // Dispose it is null until SetUpResources rebuilds it.
            UIElement screen = markerStackPanel;

            screen.Measure(new Size(width, height));
            screen.Arrange(new Rect(new Size(width, height)));
            screen.UpdateLayout();
            bmpCopied.Render(screen);

            return bmpCopied;
        }

        /// <summary>
        /// The GetIrImage.
        /// </summary>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        private BitmapSource GetIrImage()
        {
            // _needPalatte picks the palette image link over the plain IR image link, so toggling
            // the palette through UpdateSource changes which image this returns.
            return new BitmapImage(new Uri(_needPalatte ? _sampleData?.IrPallateImageLink : _sampleData?.IrImageLink, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// The GetVLImage.
        /// </summary>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        private BitmapSource GetVlImage()
        {
            return new BitmapImage(new Uri(_sampleData?.VisibleImageLink, UriKind.RelativeOrAbsolute));
        }

        private BitmapSource GetNotesImage()
        {
            // The Notes, Annotations and Titles strings from the sample data are each used
            // directly as image URIs.
            return new BitmapImage(new Uri(_sampleData?.Notes, UriKind.RelativeOrAbsolute));
        }

        private BitmapSource GetAnnotationsImage()
        {
            return new BitmapImage(new Uri(_sampleData?.Annotations, UriKind.RelativeOrAbsolute));
        }

        private BitmapSource GetMeasurementImage()
        {
            return new BitmapImage(new Uri(_sampleData?.Titles, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Sets the visible image status.
        /// </summary>
        /// <param name="hasImage">if set to <c>true</c> [has image].</param>
        public void SetVisibleLightImageStatus(bool hasImage)
        {
            _hasVisibleImage = hasImage;
        }

        /// <summary>
        /// Defines the <see cref="IsVisibleImageAdded"/>.
        /// </summary>
        public bool IsVisibleImageAdded => _hasVisibleImage;

        /// <summary>
        /// The SetPalatteStatus.
        /// </summary>
        /// <param name="hasImage">The <see cref="bool"/>.</param>
        public void SetPalatteStatus(bool hasImage)
        {
            // This flag is separate from _needPalatte, which is the value IsPallateAdded reports;
            // Update sets both when an IR image has allowed types.
            _hasPallete = hasImage;
        }

        /// <summary>
        /// Defines the <see cref="IsPallateAdded"/>.
        /// </summary>
        public bool IsPallateAdded => _needPalatte;

        /// <summary>
        /// The SetPhotoNote.
        /// </summary>
        /// <param name="hasImage">The <see cref="bool"/>.</param>
        public void SetPhotoNote(bool hasImage)
        {
            _hasPhotoNotes = hasImage;
        }

        /// <summary>
        /// Defines the <see cref="IsPhotoNoteAdded"/>.
        /// </summary>
        public bool IsPhotoNoteAdded => _hasPhotoNotes;

        /// <summary>
        /// The SetNote.
        /// </summary>
        /// <param name="hasImage">The <see cref="bool"/>.</param>
        public void SetNote(bool hasImage)
        {
            _hasNotes = hasImage;
        }

        /// <summary>
        /// Set Annotation.
        /// </summary>
        /// <param name="hasAnnotations"></param>
        public void SetAnnotations(bool hasAnnotations)
        {
            _hasAnnotations = hasAnnotations;
        }

        /// <summary>
        /// Defines the <see cref="IsAnnotationsAdded"/>.
        /// </summary>
        public bool IsAnnotationsAdded => _hasAnnotations;

        /// <summary>
        /// Defines the <see cref="IsNoteAdded"/>.
        /// </summary>
        public bool IsNoteAdded => _hasNotes;

        /// <summary>
        /// The SetMeasurementTitle.
        /// </summary>
        /// <param name="hasImage">The <see cref="bool"/>.</param>
        public void SetMeasurementTitle(bool hasImage)
        {
            _hasMeasurementTitle = hasImage;
        }

        /// <summary>
        /// Defines the <see cref="MeasurementTitleAdded"/>.
        /// </summary>
        public bool MeasurementTitleAdded => _hasMeasurementTitle;

        /// <summary>
        /// The SetMarkerInfo.
        /// </summary>
        /// <param name="hasImage">The <see cref="bool"/>.</param>
        public void SetMarkerInfo(bool hasImage)
        {
            _isMarkerInfoAdded = hasImage;
        }

        /// <summary>
        /// Defines the <see cref="IsMakerInfoAdded"/>.
        /// </summary>
        public bool IsMakerInfoAdded => _isMarkerInfoAdded;

        /// <summary>
        /// The AddItem.
        /// </summary>
        /// <param name="id">The <see cref="string"/>.</param>
        public void AddItem(string id)
        {
            // Empty ids raise no event; otherwise the id is passed to OnItemAdded subscribers
            // unchanged, and the service keeps no record of added items.
            if (!string.IsNullOrEmpty(id))
            {
                OnItemAdded?.Invoke(this, id);
            }
        }

        /// <summary>
        /// The RemoveItem.
        /// </summary>
        /// <param name="id">The <see cref="string"/>.</param>
        public void RemoveItem(string id)
        {
            // Mirrors AddItem: the id goes to OnItemRemoved subscribers and no list here changes.
            if (!string.IsNullOrEmpty(id))
            {
                OnItemRemoved?.Invoke(this, id);
            }
        }

        /// <summary>
        /// The GetAttachment.
        /// </summary>
        /// <param name="id">The <see cref="string"/>.</param>
        /// <returns>The <see cref="IEnumerable{string}"/>.</returns>
        public IEnumerable<string> GetAttachment(string id)
        {
            // Null or empty ids and ids other than the three handled here return null.
            if (!string.IsNullOrEmpty(id))
            {
                if (id.Equals("ImageInfo"))
                {
                    // Select is deferred, so the returned sequence reflects _imgInfoList at the
                    // time it is enumerated, not at the time of this call.
                    return _imgInfoList.Select(item => item.Name);
                }

                if (id.Equals("MarkerInfo"))
                {
                    // This may be null after a marker update on an empty marker list.
                    return _visibleMarkerProperties;
                }

                if (id.Equals(("IR Image")))
                {
                    // For the IR image the only attachment is the palette toggle text, present
                    // only while the palette is on; otherwise an empty list is returned.
                    if (IsPallateAdded)
                    {
                        return new List<string>{
                        "Show Palette and Temperature Scale"
                    };
                    }

                    return new List<string>();
                }
            }

            return null;
        }

        /// <summary>
        /// The SetUpResources.
        /// </summary>
        public void SetUpResources()
        {
            try
            {
                string fileContent = string.Empty;
                // The whole settings file is read into memory from the application base directory
                // before any parsing starts.
                using (var sr = new StreamReader(AppDomain.CurrentDomain.BaseDirectory + FILE_PATH))
                {
                    // Read the stream to a string.
                    fileContent = sr.ReadToEnd();
                }

                // An empty file skips all setup and leaves the collections empty and
                // imageInfoStackPanel null.
                if (!string.IsNullOrEmpty(fileContent))
                {
                    // The lists must be filled before the list boxes are built. Any allowed
                    // image-info names must already be stored through SetInitialValues, or
                    // SetUpImageInfo puts every image item in the removed list.
                    _sampleData = JsonConvert.DeserializeObject<SampleTemplateData>(fileContent);
                    SetUpBasicInfo();
                    SetUpImageInfo();
                    SetUpMarkerInfo();
                    GetDynamicListBox();
                    GetDynamicImageListBox();
                    // A failure inside GetDynamicMarkerListBox is logged there and does not reach
                    // the catch blocks below.
                    GetDynamicMarkerListBox();
                }
            }
            catch (IOException ex)
            {
                // IO and other exceptions are logged and then rethrown, so callers still see the
                // failure.
                ZenmeRexLogger.Logger.LogException("IO Exception", ex);
                throw ex;
            }
            catch (Exception exc)
            {
                ZenmeRexLogger.Logger.LogException("Exception", exc);
                throw exc;
            }
        }

        /// <summary>
        /// The SetPallete.
        /// </summary>
        /// <param name="value">The <see cref="bool"/>.</param>
        public void SetPallete(bool value)
        {
            // This sets only the palette choice used by GetIrImage and IsPallateAdded; it raises
            // no change event, unlike the IR branch of UpdateSource.
            _needPalatte = value;
        }

        /// <summary>
        /// The GetVisibleImage.
        /// </summary>
        /// <returns>The <see cref="string"/>.</returns>
        public string GetVisibleImage()
        {
            return _sampleData?.VisibleImageLink;
        }

        /// <summary>
        /// Sets the info status.
        /// </summary>
        /// <param name="imageInfo">if set to <c>true</c> [image information].</param>
        public void SetInfoStatus(bool imageInfo)
        {
            _hasImageInfo = imageInfo;
        }

        /// <summary>
        /// Defines the <see cref="IsImageInfoAdded"/>.
        /// </summary>
        public bool IsImageInfoAdded => _hasImageInfo;

        /// <summary>
        /// Sets the initial values.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="allowedTypes">The allowed types.</param>
        public void SetInitialValues(string type, IEnumerable<string> allowedTypes)
        {
            // Only the "ImageInfo" type stores the allowed names; any other type is ignored and
            // leaves _allowedTypes unchanged.
            if (!string.IsNullOrEmpty(type) && type.Equals("ImageInfo"))
            {
                _allowedTypes = allowedTypes;
            }
        }

        /// <summary>
        /// The GetBasicInfoImgSource.
        /// </summary>
        /// <param name="id">The <see cref="string"/>.</param>
        /// <returns>The <see cref="BitmapSource"/>.</returns>
        public BitmapSource GetBasicInfoImgSource(string id)
        {
            // id must be non-null because Equals is called on it; the checks run in order and an
            // unknown id returns null.
            if (id.Equals("ImageInfo"))
            {
                return GetImgInfoImgSource();
            }

            if (id.Equals("Photo Notes Image"))
            {
                return GetPhotoNoteImage();
            }

            if (id.Equals("MarkerInfo"))
            {
                return GetMarkerInfoImgSource();
            }

            if (id.Equals(TemplateConstants.VL_IMAGE))
            {
                return GetVlImage();
            }

            if (id.Equals(TemplateConstants.IR_IMAGE))
            {
                return GetIrImage();
            }

            if (id.Equals("Notes"))
            {
                return GetNotesImage();
            }

            if (id.Equals("Annotations"))
            {
                return GetAnnotationsImage();
            }

            if (id.Equals("Measurement Titles"))
            {
                return GetMeasurementImage();
            }

            return null;
        }

        /// <summary>
        /// Gets the BasicInfoList.
        /// </summary>
        public ObservableCollection<KeyValueViewModel> BasicInfoList => _basicInfoList;

        /// <summary>
        /// Gets the MarkerInfoList.
        /// </summary>
        public ObservableCollection<MarkerInfoDisplay> MarkerInfoList => _markerInfoList;

        /// <summary>
        /// Gets the ImageInfoList.
        /// </summary>
        public ObservableCollection<KeyValueViewModel> ImageInfoList => _imgInfoList;

        /// <summary>
        /// Gets the ImageInfoList List.
        /// </summary>
        /// <param name="property">The <see cref="string"/>.</param>
        /// <param name="value">The <see cref="bool"/>.</param>
        /// <returns>The <see cref="string"/>.</returns>
        public string UpdateSource(string property, bool value)
        {
            // The category decides which list is changed; an empty category, from an empty name,
            // skips everything and is returned as is.
            var category = GetCategoryByName(property);
            if (!string.IsNullOrEmpty(category))
            {
                IEnumerable<KeyValueViewModel> aggregateItems = null;
                if (category.Equals("Basic"))
                {
                    // For example, hiding a basic item whose name is in BASIC_INFO_LIST moves it
                    // to _removedBasicItems, and the non-null list returned leads to one
                    // OnDataBoundListChanged("Basic").
                    aggregateItems = UpdateBasicInfoList(property, value);
                }
                else if (category.Equals("ImageInfo"))
                {
                    aggregateItems = UpdateImageInfoList(property, value);
                }
                else if (category.Equals("MarkerInfo"))
                {
                    aggregateItems = UpdateMarkerInfoList(property, value);
                    // The visible-column names are taken from the rebuilt list; a null result,
                    // from an empty marker list, sets them to null.
                    _visibleMarkerProperties = aggregateItems?.Select(item => item.Name);
                }
                else if (category.Equals(TemplateConstants.IR_IMAGE))
                {
                    // The IR and visible-light branches raise the event here themselves, because
                    // aggregateItems stays null for them and the check below does not fire again.
                    _needPalatte = value;
                    OnDataBoundListChanged?.Invoke(this, category);
                }
                else if (category.Equals(TemplateConstants.VL_IMAGE))
                {
                    OnDataBoundListChanged?.Invoke(this, category);
                }

                // Basic and image-info updates return their whole list whenever it exists, so this
                // event fires even when no item actually moved.
                if (aggregateItems != null)
                {
                    OnDataBoundListChanged?.Invoke(this, category);
                    return category;
                }
            }

            // The category is returned whether or not anything changed, so the caller learns which
            // kind of item the name belonged to.
            return category;
        }

        public void ResetImageInfoStatus(string category, IEnumerable<string> allowedTypes)
        {
            if (!string.IsNullOrEmpty(category))
            {
                // Both image lists are cleared before the rebuild, and the new allowed names are
                // stored before SetUpImageInfo runs, because that method appends and filters by
                // _allowedTypes.
                if (category.Equals("ImageInfo"))
                {
                    _imgInfoList?.Clear();
                    _removedImageItems?.Clear();

                    SetInitialValues("ImageInfo", allowedTypes);

                    // Reset image information
                    SetUpImageInfo();
                }else if (category.Equals("MarkerInfo"))
                {
                    // The marker branch resets only column visibility and, unlike Update, does not
                    // set the marker-info flag.
                    ResetMarkers(allowedTypes);
                }
             }
        }

        /// <summary>
        /// The Update.
        /// </summary>
        /// <param name="tag">The <see cref="string"/>.</param>
        /// <param name="allowedTypes">The <see cref="IEnumerable{string}"/>.</param>
        public void Update(string tag, IEnumerable<string> allowedTypes)
        {
            // Each tag sets the matching status flag read by the Is* properties; an unlisted tag
            // changes nothing.
            switch (tag)
            {
                case "ImageInfo":
                    {
                        // Image info
                        if (allowedTypes != null && allowedTypes != null && allowedTypes.Count() > 0)
                        {
                            // Image info is rebuilt only when allowed names are supplied; a null
                            // or empty set leaves the lists and the image-info flag untouched.
                            SetInitialValues(tag, allowedTypes);
                            SetInfoStatus(true);

                            _imgInfoList?.Clear();
                            _removedImageItems?.Clear();

                            SetUpImageInfo();
                        }

                        break;
                    }
                case "IR Image":
                    {
                        if (allowedTypes != null && allowedTypes != null && allowedTypes.Count() > 0)
                        {
                            // Both palette flags are set, so IsPallateAdded becomes true and
                            // GetIrImage switches to the palette image.
                            this.SetPalatteStatus(true);
                            this._needPalatte = true;
                        }

                        break;
                    }
                case "Notes":
                    {
                        SetNote(true);
                        break;
                    }
                case "Photo Notes Image":
                    SetPhotoNote(true);
                    break;
                case "MarkerInfo":
                    {
                        // Marker info
                        SetMarkerInfo(true);
                        // The marker flag is set even when allowedTypes is null or empty, in which
                        // case ResetMarkers leaves column visibility unchanged.
                        ResetMarkers(allowedTypes);

                        break;
                    }
                case "Visible Light Image":
                    SetVisibleLightImageStatus(true);
                    break;
                case "Measurement Titles":
                    SetMeasurementTitle(true);
                    break;
                case "Annotations":
                    SetAnnotations(true);
                    break;
            }
        }

        /// <summary>
        /// Resets markers.
        /// </summary>
        /// <param name="allowedTypes">The allowed types.</param>
        private void ResetMarkers(IEnumerable<string> allowedTypes)
        {
            // Nothing changes for a null or empty set, so existing column visibility survives such
            // a call.
            if (allowedTypes != null
                    && allowedTypes != null
                    && allowedTypes.Count() > 0)
            {
                // All columns are switched off first, so only the names in allowedTypes end up
                // visible, in the fixed column order of UpdateMarkerInfoList.
                ResetMarkerInfoListVisibility();

                IEnumerable<KeyValueViewModel> aggregateItems = null;
                foreach (var item in allowedTypes)
                {
                    // Each call switches one column on and returns all visible columns, so the
                    // last result holds the full set. For example, {"Maximum", "Average"} yields
                    // the names of the Max and Average items.
                    aggregateItems = UpdateMarkerInfoList(item, true);
                }

                // An empty marker list makes every call return null, which leaves
                // _visibleMarkerProperties null.
                _visibleMarkerProperties = aggregateItems?.Select(item => item.Name);
            }
        }

        /// <summary>
        /// Dispose the origin object.
        /// </summary>
        public void Dispose()
        {
            // The default column list is restored so a later session starts with every marker
            // property visible.
            _visibleMarkerProperties = TemplateConstants.MARKER_INFO_PROPERTY_LIST;
            _sampleData = null;
            this._removedBasicItems?.Clear();
            // The collections are cleared rather than replaced, so any list boxes still bound to
            // them show empty lists.
            this._basicInfoList?.Clear();
            this._imgInfoList?.Clear();
            this._removedImageItems?.Clear();
            this._markerInfoList?.Clear();
            // The panel and list box references are dropped, so rendering bitmaps needs
            // SetUpResources to load the data and rebuild the panels again.
            this.imageInfoStackPanel = null;
            this.listBox = null;
            this.imageListBox = null;
            this.markerListBox = null;
            this.markerStackPanel = null;
            // All status flags return to false, so every Is* property reports false until Update
            // or the setters run again.
            this._needPalatte = false;
            this._hasImageInfo = false;
            this._isMarkerInfoAdded = false;
            this._hasVisibleImage = false;
            this._hasPallete = false;
            this._hasPhotoNotes = false;
            this._hasNotes = false;
            this._hasMeasurementTitle = false;
            this._hasAnnotations = false;
        }
    }
}
