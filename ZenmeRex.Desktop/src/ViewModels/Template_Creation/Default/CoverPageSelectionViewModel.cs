namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    /// <summary>
    /// Cover page entry that tracks footer and border flags and ignores any notifications sent to
    /// it.
    /// </summary>
    public class CoverPageSelectionViewModel : DynamicRenderControlViewModel
    {
        private bool _hasFooter;
        private bool _hasBorder;

        public CoverPageSelectionViewModel(string id, string title,bool hasFooter,bool hasPageBorder) : base(id, title,null)
        {
            // The stored flag is the inverse: HasNoFooter is true when the page has no footer.
            HasNoFooter = !hasFooter;
            HasIncludedBorder = hasPageBorder;
        }

        /// <summary>
        /// Public property that determines if the page has footer
        /// Also this property notified the UI to add the property ToString
        /// data binding to the Footer Text in child pages.
        /// </summary>
        public override bool HasNoFooter
        {
            get
            {
                return _hasFooter;
            }
            set
            {
                _hasFooter = value;
                RaisePropertyChanged("HasNoFooter");
                // Tells listeners whether FooterText should be shown, which is the opposite of
                // HasNoFooter.
                RaiseStatusChanged("FooterText", !_hasFooter);
            }
        }
        public override bool HasIncludedBorder
        {
            get
            {
                return _hasBorder;
            }
            set
            {
                _hasBorder = value;
                RaisePropertyChanged("HasIncludedBorder");
            }
        }
        public override void Notify(object sender, string data)
        {
            // this viewmodel will not respond for any notification request
        }
    }
}
