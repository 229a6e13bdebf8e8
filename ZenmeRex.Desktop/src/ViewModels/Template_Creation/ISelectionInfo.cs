/*
 * Declares the selection info panel of the template editor. It is told when a template graphic is
 * added or selected and receives property status values for an id. It raises requests for update,
 * delete, page delete, measurement update and footer include.
 */
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation
{
    public delegate void OnFooterIncludeRequested(string id, bool shouldInclude);
    public interface ISelectionInfo : ITemplateModuleBase<string>, IDisposable
    {
        void NotifyItemAdded(ZenmeRex.Desktop.ViewModels.Template_Creation.Default.ITemplateGraphic graphic);

        void SetSelection(ZenmeRex.Desktop.ViewModels.Template_Creation.Default.ITemplateGraphic graphic);

        event EventHandler<object> OnUpdateRequested;
        event EventHandler<object> OnDeleteRequested;
        event EventHandler<string> OnDeletePageRequested;

        event EventHandler<object> OnMeasurementUpdateRequested;

        /// <summary>
        /// Values arrive as a string-keyed dictionary of untyped objects, so callers and
        /// implementers must agree on the keys and value types.
        /// </summary>
        void SetPropertiesStatus(string id, Dictionary<string, object> values);

        event OnFooterIncludeRequested OnFooterIncludeRequestedEvent;
    }
}
