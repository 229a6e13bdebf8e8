/*
 * Drives page navigation in the preview. Four commands raise OnPageChangeRequested with a
 * zero-based target page, computed from the current page and total page count held in the base
 * class. First and Previous share one enabled check, as do Next and Last. So the first two are
 * disabled on page 0, and the last two on the final page.
 */
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ZenmeRex.Desktop.ViewModels.Template_Creation.Default
{
    public class EditorPreviewToolbar : EditorPreviewToobarViewModelBase
    {
        #region Members

        int _cachePageNumber = 0;

        #endregion

        #region Events

        public override event EventHandler<int> OnPageChangeRequested;

        #endregion

        #region View Commands

        public ICommand FirstCommand { get; }
        public ICommand PreviousCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand LastCommand { get; }

        #endregion

        #region Command Callbacks

        void OnFirstCommand(object value)
        {
            OnPageChangeRequested?.Invoke(this, 0);
        }

        void OnPreviousCommand(object value)
        {
            // The guard repeats the enabled check, so a direct Execute on page 0 raises no
            // request.
            if (_actualPageNumber - 1 >= 0)
            {
                OnPageChangeRequested?.Invoke(this, _actualPageNumber - 1);
            }
        }

        void OnNextCommand(object value)
        {
            if (_actualPageNumber + 1 <= _actualTotalPages)
            {
                OnPageChangeRequested?.Invoke(this, _actualPageNumber + 1);
            }
        }

        void OnLastCommand(object value)
        {
            OnPageChangeRequested?.Invoke(this, _actualTotalPages - 1);
        }

        bool CanCallPreviousCommand(object value)
        {
            if (_actualPageNumber <= 0)
            {
                return false;
            }
            return true;
        }

        bool CanCallNextCommand(object value)
        {
            // Pages are zero-based: with 5 pages and current page 4, 4 + 1 >= 5, so Next and Last
            // are disabled.
            if (_actualPageNumber + 1 >= _actualTotalPages)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Constructor

        public EditorPreviewToolbar(string id, string title)
            : base(id, title)
        {
            FirstCommand = new RelayCommand(OnFirstCommand, CanCallPreviousCommand);
            PreviousCommand = new RelayCommand(OnPreviousCommand, CanCallPreviousCommand);
            NextCommand = new RelayCommand(OnNextCommand, CanCallNextCommand);
            LastCommand = new RelayCommand(OnLastCommand, CanCallNextCommand);
        }
        #endregion

        #region Methods
        public void SetPageText(int value)
        {
            // Stores the one-based number for display; a zero-based value of 0 is kept as 1.
            _cachePageNumber = value + 1;
        }

        public override void Notify(object sender, Dictionary<string, object> data)
        {

        }

        public override void Notify(object sender, string data)
        {

        }

        #endregion
    }
}
