using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    /// <summary>
    /// Base for preview toolbars that keeps the page number and total page count as display strings
    /// alongside their integer values.
    /// </summary>
    public abstract class EditorPreviewToobarViewModelBase : ModuleViewModelBase<string>, IPreviewToolbarControl, ITemplateModuleBase<int>
    {
        /// <summary>
        /// Private field holds the actual page number
        /// </summary>
        protected int _actualPageNumber = -1;

        /// <summary>
        /// Private field holds the actual total pages
        /// </summary>
        protected int _actualTotalPages;

        /// <summary>
        /// Private field holds the page number
        /// </summary>
        string _pageNumber;

        /// <summary>
        /// Private field holds the total pages
        /// </summary>
        string _totalPages;

        /// <summary>
        /// Private field tells if the page number is enabled
        /// </summary>
        bool _isEnablePageNumber;

        #region Events

        /// <summary>
        /// Event handler which is raised to set the report preview viewmodel to change the page.
        /// This event will be raised when the page number is changed.
        /// </summary>
        public abstract event EventHandler<int> OnPageChangeRequested;
        #endregion

        /// <summary>
        /// Public constructor to intilize the properties of the base class
        /// </summary>
        /// <param name="id"></param>
        /// <param name="title"></param>
        public EditorPreviewToobarViewModelBase(string id, string title) : base(id, title)
        {

        }

        /// <summary>
        /// Public property holds the page number of the current page from the preview page.
        /// Commonly used to set the page no of the report viewer user control in preview page
        /// </summary>
        public String PageNumber
        {
            get
            {
                return _pageNumber;
            }
            set
            {
                _pageNumber = value;
                RaisePropertyChanged("PageNumber");

            }
        }

        /// <summary>
        /// THis property hold the total pages of a document. 
        /// </summary>
        public String TotalPages
        {
            get
            {
                return _totalPages;
            }
            set
            {
                _totalPages = value;
                RaisePropertyChanged("TotalPages");
            }
        }

        /// <summary>
        /// This property toggles
        /// </summary>
        public bool IsEnablePageNumber
        {
            get
            {
                return _isEnablePageNumber;
            }
            set
            {
                _isEnablePageNumber = value;
                RaisePropertyChanged("IsEnablePageNumber");
            }
        }

        /// <summary>
        /// data is zero-based. Example: data 0 with 5 total pages shows "1"; data 5 would give "6",
        /// which exceeds 5, so the text is left unchanged.
        /// </summary>
        public virtual void Notify(object sender,int data)
        {
            _actualPageNumber = data;
            /// increase the page number by 1 since the document state index starts from scrach not from 1
            if (data + 1 <= _actualTotalPages)
                PageNumber = (data+1).ToString();
        }

        /// <summary>
        /// Negative counts are ignored; zero is accepted and blocks every page number update in
        /// Notify.
        /// </summary>
        public void SetTotalPageCount(object sender,int pageNumber)
        {
            if(pageNumber >=0)
            {
                _actualTotalPages = pageNumber;
                TotalPages = pageNumber.ToString();
            }
        }

        public abstract void Notify(object sender, Dictionary<string, object> data);

    }
}
