/*
 * Declares a preview toolbar module keyed by int. It shows the page number and total pages as
 * strings and raises page-change requests carrying an int.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public interface IPreviewToolbarControl : ITemplateModuleBase<int>
    { 
        void SetTotalPageCount(object sender, int pageNumber);

        string TotalPages { get; }

        string PageNumber { get; }

        event EventHandler<int> OnPageChangeRequested;


    }
}
