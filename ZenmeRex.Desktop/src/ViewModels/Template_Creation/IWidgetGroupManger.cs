/*
 * Declares a disposable manager that sets the widget group for a page id.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public interface IWidgetGroupManger: IDisposable
    {
         void SetWidgetGroup(string pageId);
    }
}
