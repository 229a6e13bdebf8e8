/*
 * Declares the editing mode of the asset list. It adds commands for adding groups, deleting,
 * moving and finishing edits, select-all and layout properties, and events for deleted assets and
 * deselection.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Assets
{
    public interface IAssetEditListViewModel : IAssetListViewModel, IDisposable
    {
        ICommand AddAssetGroupCommand { get; }
        ICommand AssetDeleteCommand { get; }
        ICommand AssetEditDoneCommand { get; }
        Thickness CheckBoxMargin { get; set; }
        bool IsAllAssetSelected { get; set; }
        bool IsScrollVisbile { get; set; }
        ICommand MoveCommand { get; }

        event AssetDeleted AssetDeletedEvent;

        event EventHandler DeselectSelected;
    }
}
