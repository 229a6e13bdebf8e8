namespace ZenmeRex.UserControls
{
    public partial class MessageBox
    {
        /// <summary>
        /// Whether the box's close button may be used; the desktop turns it off while a download
        /// runs.
        /// </summary>
        public bool IsCloseButtonEnabled { get; set; } = true;

        /// <summary>
        /// Whether right-clicking the title bar opens the system menu.
        /// </summary>
        public bool ShowSystemMenuOnRightClick { get; set; } = true;
    }
}
