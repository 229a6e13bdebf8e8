/*
 * Extends the widget control with footer and border flags and an event that reports an id, a token
 * and a boolean status.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public delegate void OnItemStatusChanged(string id, string token, bool value);
    public interface IPageDecoratorCommand: ICommandableWidgetControl, ITemplateModuleBase<string>, IDisposable
    {
        bool HasNoFooter { get; }

        bool HasIncludedBorder { get; }

        event OnItemStatusChanged OnItemStatusChanged;
	}
}
