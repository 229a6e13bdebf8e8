/*
 * Lets the user choose what a header or footer shows and publishes the resulting text through
 * OnDataUpdated. Setting SelectedIndex maps the choice to text: nothing, the user name, today's
 * date, or the current custom text. It also copies the index to the graphic's Flag and sets
 * HasCustomFooter, so custom editing is offered only for the custom option. Every CurText
 * assignment raises OnDataUpdated, including assignments made by SelectedIndex.
 */
using System;
using ZenmeRex.ModelEntities;
using GalaSoft.MvvmLight.Messaging;
using TemplateCreationLibrary;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class HeaderOrFooterSelectionViewModel : DynamicRenderControlViewModel
    {
        #region Members
        private ITemplateGraphic _grpahic;
        private string _curText
            ;
        private int _selectedIndex ;
        private bool _hasCustomFooter;
        private string _userName;
        /// <summary>
        /// These are the values SelectedIndex takes, and SetPageParams switches on them.
        /// </summary>
        private const int NONE = 0;
        private const  int CREATED_BY = 1;
        private const  int CREATED_AT = 2;
        private const int CUSTOM_FOOTER = 3;
        #endregion

        #region Methods

        private void SetPageParams(int index)
        {
            var textValue = string.Empty;
            // Only index 3 turns custom mode on. Any other index, including values outside 0–3,
            // turns it off, yet still reaches the default case below.
            if(index == CUSTOM_FOOTER)
            { 
                HasCustomFooter = true;
            }
            else
            {
                HasCustomFooter = false;
            }
            switch (index)
            {
                case CREATED_BY:
                    textValue = _userName;
                    break;
                case CREATED_AT:
                    // The date is read at selection time and is refreshed only when the index is
                    // set again.
                    textValue = DateTime.Now.Date.ToShortDateString();
                    break;
                case NONE:
                    textValue = "";
                    break;
                default:
                    // Reuses the text already held. Other options overwrite _curText through
                    // CurText, so after choosing CREATED_BY and then custom, the custom text
                    // starts as the user name.
                    textValue = _curText;
                    break;
            }
            if(_grpahic != null)
                _grpahic.Flag = index;
            CurText = textValue;
        }
        #endregion

        #region Events

        public override event EventHandler<object> OnDataUpdated;

        #endregion
        #region Properties
        public int SelectedIndex
        {
            get => _selectedIndex;
            // There is no equality check, so setting the same index again still recomputes the
            // text and raises OnDataUpdated.
            set
            {
                _selectedIndex = value;
                RaisePropertyChanged("SelectedIndex");
                SetPageParams(_selectedIndex);
            }
        }

        public bool HasCustomFooter
        {
            get => _hasCustomFooter;
            set
            {
                if (_hasCustomFooter != value)
                {
                    _hasCustomFooter = value;
                    RaisePropertyChanged(nameof(HasCustomFooter));
                }
            }
        }

        public string CurText
        {
            get => _curText;
            set
            {
                _curText = value;
                RaisePropertyChanged("CurText");
                OnDataUpdated?.Invoke(this, _curText);
            }
        }
        #endregion

        public System.Windows.Input.ICommand DeleteCommand
        {
            get;
            set;
        }

        #region Constructors
        public HeaderOrFooterSelectionViewModel(string id, string title, string curText, string userName,
            ITemplateGraphic graphic, System.Windows.Input.ICommand ICommand, System.Windows.Input.ICommand deleteCommand) :
    base(id, title, null)
        {
            // Fields are set directly rather than through CurText, so no OnDataUpdated event fires
            // during construction.
            this._curText = curText;
            this._userName = userName;
            this._grpahic = graphic;
            DeleteCommand = deleteCommand;
        }
        #endregion

    }
}
