/*
 * Backs the property pane for whichever report widget is selected. LoadDataFromSelectedWidget
 * copies the widget's values into bindable properties and shows the matching panel, and the
 * property setters then push user edits straight back into that widget. A single isValueFromSource
 * flag, raised only during loading, stops those setters from writing the loaded values back.
 * Header and footer choices go through SetPageParams, which turns the selected kind into display
 * text. Delete hides the panels and raises RaiseSelectedViewModelDeleteEvent, and the file picker
 * copies a chosen image and assigns it as the logo.
 */
namespace ZenmeRex.Desktop.ViewModels
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Imaging;
  using Catel.MVVM;
  using ZenmeRex.Base.Default;
  using ZenmeRex.Desktop.ViewModels.Report_Generation;
  using ZenmeRex.ModelEntities;
  using ZenmeRex.ModelEntities.Membership;
  using ZenmeRex.Utils;
  using GalaSoft.MvvmLight;
  using Microsoft.Win32;
  using DevExpress.Xpf.CodeView;

  public class RightPaneViewModel : ZenmeRexViewModelBase
  {
    /// <summary>
    /// Header and footer kind codes. SetPageParams matches HeaderFooterSelectedIndex against these
    /// values and stores the same number in the widget's FooterType.
    /// </summary>
    private const int NONE = 0;

    private const int CREATED_BY = 1;

    private const int CREATED_AT = 2;

    private const int CUSTOM_FOOTER = 3;

    private string logo;

    private BitmapSource companyLogo;

    private string reportDateTime;

    private string pageTextbox;

    private ReportTemplateUtilizationViewModelBase selectedViewModel;

    private bool isBold;

    private bool isItalic;

    private bool isUnderLined;

    private bool isLeftAlign;

    private bool isCenerAlign;

    private bool isRightAlign;

    private System.Windows.Media.Color fontColor;

    private int fontSizeIndex;

    private int fontFamilyIndex;

    /// <summary>
    /// True only while LoadDataFromSelectedWidget runs. Setters check it so that values read from a
    /// widget are shown without being written back into it. Outside loading, each widget-bound
    /// setter casts selectedViewModel with as, which yields null for a widget of another type. Each
    /// setter must therefore be used only while a widget of its type is selected.
    /// </summary>
    private bool isValueFromSource = false;

    private string parentPageId;

    private bool pageTextboxVisibility = false;

    private bool reportDateTimeVisibility = false;

    private bool companyLogoVisibility = false;

    private bool headerFooterVisibility = false;

    private string headerFooterText;

    private int headerFooterSelectedIndex;

    private bool hasCustomFooter = false;

    private string userName = string.Empty;

    private bool reporDividerVisibility = false;

    /// <summary>
    /// The font indexes start at -1, so no family or size is selected before a widget is loaded.
    /// The user name is resolved once, here, from the authentication provider and is reused by
    /// every created-by footer.
    /// </summary>
    public RightPaneViewModel()
    {
      this.reportDateTime = DateTime.Now.Date.ToString();
      this.fontSizeIndex = -1;
      this.fontFamilyIndex = -1;
      this.ActionCommand = new RelayCommand(this.OnActionSelected);
      this.DeleteCommand = new RelayCommand(this.DeleteCommandMethod);

      var authenticationProvider = (IApplicationAuthenticationProvider)CatelServiceLocator.ResolveType(typeof(IApplicationAuthenticationProvider));

      this.userName = authenticationProvider.CurrentUser.FullName;
    }

    public event SelectedViewModelDelegate RaiseSelectedViewModelDeleteEvent;

    /// <summary>
    /// HeaderFooterText, ReportDateTime and PageTextbox all write the same DisplatText of the
    /// selected widget. Which one the user edits depends on the panel that
    /// LoadDataFromSelectedWidget made visible.
    /// </summary>
    public string HeaderFooterText
    {
      get => this.headerFooterText;

      set
      {
        this.headerFooterText = value;
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).DisplatText = value;
        }

        this.RaisePropertyChanged("HeaderFooterText");
      }
    }

    /// <summary>
    /// The setter runs SetPageParams every time, even while loading, so loading a header or footer
    /// rewrites the shown text from its kind. For example, with FooterType 2 the pane shows today's
    /// short date instead of the stored text. FooterType is also written back in every case,
    /// because that write is not guarded by isValueFromSource.
    /// </summary>
    public int HeaderFooterSelectedIndex
    {
      get => this.headerFooterSelectedIndex;

      set
      {
        this.headerFooterSelectedIndex = value;
        this.RaisePropertyChanged("HeaderFooterSelectedIndex");
        this.SetPageParams(this.headerFooterSelectedIndex);
      }
    }

    public bool HasCustomFooter
    {
      get
      {
        return this.hasCustomFooter;
      }

      set
      {
        // Notifies only on a real change, so repeated SetPageParams calls with the same kind raise
        // nothing.
        if (this.hasCustomFooter != value)
        {
          this.hasCustomFooter = value;
          this.RaisePropertyChanged("HasCustomFooter");
        }
      }
    }

    public System.Windows.Input.ICommand DeleteCommand { get; }

    public ICommand ActionCommand { get; set; }

    public IEnumerable<string> FontFamilies
    {
      get
      {
        return TemplateConstants.FONT_FAMILISE;
      }
    }

    public bool IsBold
    {
      get
      {
        return this.isBold;
      }

      set
      {
        this.isBold = value;
        this.RaisePropertyChanged("IsBold");

        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).TextFontWeight = value ? FontWeights.Bold : FontWeights.Normal;
        }
      }
    }

    public bool IsItalic
    {
      get
      {
        return this.isItalic;
      }

      set
      {
        this.isItalic = value;
        this.RaisePropertyChanged("IsItalic");
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).TextFontStyle = value ? FontStyles.Italic : FontStyles.Normal;
        }
      }
    }

    public bool IsUnderLinlined
    {
      get
      {
        return this.isUnderLined;
      }

      set
      {
        this.isUnderLined = value;
        this.RaisePropertyChanged("IsUnderLinlined");
        if (!this.isValueFromSource)
        {
          // Builds a new collection holding one underline decoration each time true is assigned;
          // false clears the widget's decorations by setting them to null.
          if (value)
          {
            TextDecorationCollection textDecorations = new TextDecorationCollection();
            TextDecoration textDecoration = new TextDecoration();
            textDecoration.Location = TextDecorationLocation.Underline;

            textDecorations.Add(textDecoration);
            (this.selectedViewModel as ReportTextViewModel).TextDecoration = textDecorations;
          }
          else
          {
            (this.selectedViewModel as ReportTextViewModel).TextDecoration = null;
          }
        }
      }
    }

    /// <summary>
    /// The three alignment flags behave like radio buttons. Making one true sets the other two
    /// false through their own setters. A false value triggers nothing further, and the equality
    /// check skips unchanged values, so these calls do not loop. For example, with center selected,
    /// IsLeftAlign = true sets left, IsCenterAlign = false clears center, and IsRightAlign = false
    /// does nothing. Setting a flag false directly selects no other alignment.
    /// </summary>
    public bool IsLeftAlign
    {
      get
      {
        return this.isLeftAlign;
      }

      set
      {
        if (this.isLeftAlign != value)
        {
          this.isLeftAlign = value;
          this.RaisePropertyChanged("IsLeftAlign");
          if (this.isLeftAlign)
          {
            this.IsCenterAlign = this.IsRightAlign = !this.isLeftAlign;

            if (!this.isValueFromSource)
            {
              (this.selectedViewModel as ReportTextViewModel).TextAllignment = HorizontalAlignment.Left;
            }
          }
        }
      }
    }

    public bool IsCenterAlign
    {
      get
      {
        return this.isCenerAlign;
      }

      set
      {
        if (this.isCenerAlign != value)
        {
          this.isCenerAlign = value;
          this.RaisePropertyChanged("IsCenterAlign");
          if (this.isCenerAlign)
          {
            this.IsLeftAlign = this.IsRightAlign = !this.isCenerAlign;

            if (!this.isValueFromSource)
            {
              (this.selectedViewModel as ReportTextViewModel).TextAllignment = HorizontalAlignment.Center;
            }
          }
        }
      }
    }

    public bool IsRightAlign
    {
      get
      {
        return this.isRightAlign;
      }

      set
      {
        if (this.isRightAlign != value)
        {
          this.isRightAlign = value;
          this.RaisePropertyChanged("IsRightAlign");
          if (this.isRightAlign)
          {
            this.IsLeftAlign = this.IsCenterAlign = !this.isRightAlign;

            if (!this.isValueFromSource)
            {
              (this.selectedViewModel as ReportTextViewModel).TextAllignment = HorizontalAlignment.Right;
            }
          }
        }
      }
    }

    public System.Windows.Media.Color TextFontColor
    {
      get
      {
        return this.fontColor;
      }

      set
      {
        // Only a changed colour is pushed, wrapped in a new SolidColorBrush for the widget.
        if (this.fontColor != value)
        {
          this.fontColor = value;
          this.RaisePropertyChanged("TextFontColor");

          if (!this.isValueFromSource)
          {
            (this.selectedViewModel as ReportTextViewModel).TextBrush = new SolidColorBrush(value);
          }
        }
      }
    }

    public int FontFamilyIndex
    {
      get
      {
        return this.fontFamilyIndex;
      }

      set
      {
        if (this.fontFamilyIndex != value)
        {
          this.fontFamilyIndex = value;
          this.RaisePropertyChanged("FontFamilyIndex");
        }

        // The widget write sits outside the change check, so assigning the same index again still
        // sets the family again. The family name is taken by position from FontFamilies through
        // ElementAtOrDefault.
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).TextFontFamily = new FontFamily(this.FontFamilies.ElementAtOrDefault(value));
        }
      }
    }

    public int FontSizeIndex
    {
      get
      {
        return this.fontSizeIndex;
      }

      set
      {
        if (this.fontSizeIndex != value)
        {
          this.fontSizeIndex = value;
          this.RaisePropertyChanged("FontSizeIndex");
        }

        // The size is taken by position from FontSizes; an index outside that list gives 0 from
        // ElementAtOrDefault.
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).TextFontSize = this.FontSizes.ElementAtOrDefault(value);
        }
      }
    }

    public IEnumerable<int> FontSizes
    {
      get
      {
        return TemplateConstants.FONT_SIZES;
      }
    }

    public BitmapSource CompanyLogo
    {
      get
      {
        return this.companyLogo;
      }

      // Outside loading, the picture goes to the selected ReportImageViewModel, so the picker must
      // run only while an image widget is selected.
      set
      {
        this.companyLogo = value;
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportImageViewModel).Source = value;
        }

        this.RaisePropertyChanged("CompanyLogo");
      }
    }

    public bool CompanyLogoVisibility
    {
      get
      {
        return this.companyLogoVisibility;
      }

      set
      {
        this.companyLogoVisibility = value;
        this.RaisePropertyChanged("CompanyLogoVisibility");
      }
    }

    public string Logo
    {
      get
      {
        return this.logo;
      }

      set
      {
        this.logo = value;
        this.RaisePropertyChanged("Logo");
      }
    }

    public string ReportDateTime
    {
      get
      {
        return this.reportDateTime;
      }

      set
      {
        this.reportDateTime = value;
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).DisplatText = value;
        }

        this.RaisePropertyChanged("ReportDateTime");
      }
    }

    public bool ReportDateTimeVisibility
    {
      get
      {
        return this.reportDateTimeVisibility;
      }

      set
      {
        this.reportDateTimeVisibility = value;
        this.RaisePropertyChanged("ReportDateTimeVisibility");
      }
    }

    public string PageTextbox
    {
      get
      {
        return this.pageTextbox;
      }

      set
      {
        this.pageTextbox = value;
        if (!this.isValueFromSource)
        {
          (this.selectedViewModel as ReportTextViewModel).DisplatText = value;
        }

        this.RaisePropertyChanged("PageTextbox");
      }
    }

    public bool PageTextboxVisibility
    {
      get
      {
        return this.pageTextboxVisibility;
      }

      set
      {
        this.pageTextboxVisibility = value;
        this.RaisePropertyChanged("PageTextboxVisibility");
      }
    }

    public bool HeaderFooterVisibility
    {
      get
      {
        return this.headerFooterVisibility;
      }

      set
      {
        this.headerFooterVisibility = value;
        this.RaisePropertyChanged("HeaderFooterVisibility");
      }
    }
    
    public bool ReporDividerVisibility
    {
      get
      {
        return this.reporDividerVisibility;
      }

      set
      {
        this.reporDividerVisibility = value;
        this.RaisePropertyChanged("ReporDividerVisibility");
      }
    }

    /// <summary>
    /// Every panel is hidden first, so a null selection leaves all of them hidden. That early
    /// return also keeps the previous selectedViewModel and parentPageId, so a later delete still
    /// names the previous widget.
    /// </summary>
    public void LoadDataFromSelectedWidget(object selectedViewModel, string pageId)
    {
      this.PageTextboxVisibility = false;
      this.ReportDateTimeVisibility = false;
      this.CompanyLogoVisibility = false;
      this.HeaderFooterVisibility = false;
      this.ReporDividerVisibility = false;
      if (selectedViewModel == null)
      {
        return;
      }

      this.parentPageId = pageId;

      // This direct cast throws for any object that is not a
      // ReportTemplateUtilizationViewModelBase.
      this.selectedViewModel = (ReportTemplateUtilizationViewModelBase)selectedViewModel;

      this.isValueFromSource = true;
      // The type checks run in order and only the first match is loaded, so a widget matching
      // several of these types is treated as the first one.
      if (this.selectedViewModel is ReportDateViewModel)
      {
        this.ReportDateTime = (this.selectedViewModel as ReportDateViewModel).DisplatText;
        this.ReportDateTimeVisibility = true;
      }
      else if (this.selectedViewModel is ReportHeaderFooterViewModel)
      {
        this.HeaderFooterVisibility = true;
        // The text is assigned before the index because setting the index calls SetPageParams, and
        // for the custom kind that keeps the text just loaded.
        this.HeaderFooterText = (this.selectedViewModel as ReportHeaderFooterViewModel).DisplatText;
        this.HeaderFooterSelectedIndex = (this.selectedViewModel as ReportHeaderFooterViewModel).FooterType;
        this.Title = (this.selectedViewModel as ReportHeaderFooterViewModel).Id;
      }
      else if (this.selectedViewModel is ReportTextViewModel)
      {
        ReportTextViewModel selectedWidget = (ReportTextViewModel)this.selectedViewModel;

        this.PageTextbox = selectedWidget.DisplatText;
        this.PageTextboxVisibility = true;
        // Families are matched by name, ignoring case.
        this.FontFamilyIndex = this.FontFamilies.IndexOf(item => string.Equals(item, selectedWidget.TextFontFamily?.ToString(), StringComparison.CurrentCultureIgnoreCase));

        this.IsBold = selectedWidget.TextFontWeight == FontWeights.Bold ? true : false;

        this.IsItalic = selectedWidget.TextFontStyle == FontStyles.Italic ? true : false;
        this.IsUnderLinlined = selectedWidget.HasTextDecoration;

        // Sizes are matched on the widget size truncated to an int, so 12.5 matches 12.
        this.FontSizeIndex = this.FontSizes.IndexOf(item => item == (int)selectedWidget.TextFontSize);

        // The brush must be a SolidColorBrush here, because the direct cast throws otherwise.
        this.TextFontColor = ((SolidColorBrush)selectedWidget.TextBrush).Color;

        // An alignment other than left, center or right leaves the flags from the previously
        // loaded widget unchanged.
        if (selectedWidget.TextAllignment == HorizontalAlignment.Left)
        {
          this.IsLeftAlign = true;
        }
        else if (selectedWidget.TextAllignment == HorizontalAlignment.Center)
        {
          this.IsCenterAlign = true;
        }
        else if (selectedWidget.TextAllignment == HorizontalAlignment.Right)
        {
          this.IsRightAlign = true;
        }
      }
      else if (this.selectedViewModel is ReportImageViewModel)
      {
        this.CompanyLogo = (this.selectedViewModel as ReportImageViewModel).Source;
        this.CompanyLogoVisibility = true;
      }
      else if (this.selectedViewModel is ReportDividerViewModel)
      {
        this.ReporDividerVisibility = true;
      }

      // Cleared again so that later edits in the pane reach the widget.
      this.isValueFromSource = false;
    }

    /// <summary>
    /// Maps a kind to text: 1 gives the current user's full name, 2 gives today's date as a short
    /// date string, 0 gives an empty string, and 3 or any other value keeps the current
    /// headerFooterText. Only 3 turns on HasCustomFooter. The kind is written to the selected
    /// widget by a direct cast, which throws unless that widget is a ReportHeaderFooterViewModel.
    /// The resulting text then passes through HeaderFooterText, which pushes it to the widget when
    /// not loading.
    /// </summary>
    private void SetPageParams(int index)
    {
      string text = string.Empty;
      if (index == CUSTOM_FOOTER)
      {
        this.HasCustomFooter = true;
      }
      else
      {
        this.HasCustomFooter = false;
      }

      switch (index)
      {
        case CREATED_BY:
          text = this.userName;
          break;
        case CREATED_AT:
          text = DateTime.Now.Date.ToShortDateString();
          break;
        case NONE:
          text = string.Empty;
          break;
        default:
          text = this.headerFooterText;
          break;
      }

      if (this.selectedViewModel != null)
      {
        ((ReportHeaderFooterViewModel)this.selectedViewModel).FooterType = index;
      }

      this.HeaderFooterText = text;
    }

    /// <summary>
    /// Hides every panel but keeps selectedViewModel. The event subscribers receive the widget and
    /// its page id.
    /// </summary>
    private void DeleteCommandMethod(object param)
    {
      this.PageTextboxVisibility = false;
      this.ReportDateTimeVisibility = false;
      this.CompanyLogoVisibility = false;
      this.HeaderFooterVisibility = false;
      this.ReporDividerVisibility = false;

      this.RaiseSelectedViewModelDeleteEvent?.Invoke(this.selectedViewModel, this.parentPageId);
    }

    private void OnActionSelected(object obj)
    {
      this.OnFilePickRequested();
    }

    /// <summary>
    /// The chosen file is copied to an app path built from its file name only; if the copy fails,
    /// the original path is used instead. The image is then loaded from whichever path was kept and
    /// assigned through CompanyLogo, which sends it to the selected image widget.
    /// </summary>
    private void OnFilePickRequested()
    {
      OpenFileDialog openFileDialog = new OpenFileDialog();

      openFileDialog.Title = ZenmeRex.Language.LanguageLookup.GetString("COVERPAGE_TITLE");
      // Each filter entry pairs a label with its patterns. The first entry, which the dialog
      // offers by default, accepts jpg, jpeg and png together.
      openFileDialog.Filter = "All supported graphics|*.jpg;*.jpeg;*.png|JPEG (*.jpg;*.jpeg)|*.jpg;*.jpeg|Portable Network Graphic (*.png)|*.png";

      if (openFileDialog.ShowDialog() == true)
      {
        string filePath = FileUtils.GetAppSpecialFilePath(openFileDialog.SafeFileName);
        string sourceFileName = openFileDialog.FileName;
        if (FileUtils.Copy(sourceFileName, filePath))
        {
          this.Logo = filePath;
        }
        else
        {
          this.Logo = sourceFileName;
        }

        BitmapImage logo = new BitmapImage();
        logo.BeginInit();
        logo.UriSource = new Uri(this.logo);
        logo.EndInit();
        this.CompanyLogo = logo;
      }
    }
  }
}
