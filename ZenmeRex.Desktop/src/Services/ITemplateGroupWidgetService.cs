/*
 * Declares a lookup that returns the commandable widget controls of a group, given the group's id.
 */
using ZenmeRex.Desktop.ViewModels.Template_Creation;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.Services
{
    public interface ITemplateGroupWidgetService
    {
        IEnumerable<ICommandableWidgetControl> GetGroupWidgets(string id);
    }
}
