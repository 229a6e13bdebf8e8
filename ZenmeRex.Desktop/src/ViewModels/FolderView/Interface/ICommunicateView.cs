/*
 * Exposes a standard EventHandler event named for updating file selection.
 */
using System;

namespace ZenmeRex.Desktop.ViewModels.FolderView.Interface
{
    public interface ICommunicateView
    {
        event EventHandler UpdateFileSelection;
    }
}
