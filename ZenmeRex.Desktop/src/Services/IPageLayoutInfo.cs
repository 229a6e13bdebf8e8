/*
 * Disposable contract for placing graphic objects on a template page. It reports where a graphic
 * can go, whether and how many can be added by graphic or id, and which item tags a graphic
 * affects, and it deletes by id.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ZenmeRex.Desktop.ViewModels.Template_Creation.Default;

namespace ZenmeRex.Desktop.Services
{

    internal interface IPageLayoutInfo : IDisposable
    {
        Point GetPlacementPosition(GraphicObject graphic);

        bool CanAdd(GraphicObject graphic);

        bool CanAdd(string id);

        int GetAddItemCount(GraphicObject graphic);

        int GetAddItemCount(string id);

        IEnumerable<string> GetAffectedItemTags(GraphicObject graphic);

        Point GetPlacementPosition(GraphicObject graph, bool updateTag = true);

        void Delete(string actualId);
    }
}
