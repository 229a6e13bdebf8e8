// Stand-in for the maker's thermal-image SDK (not served): the plug-in contracts of the SmartView
// component model.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.SmartView.Components
{
    public enum ImageLoadingConfidence
    {
        NONE = 0,
        LOW,
        MEDIUM,
        HIGH,
        Sure
    }

    public partial interface IPlugInTool
    {
    }

    public partial interface IDownloadSource
    {
    }

    public partial interface ICameraConnection
    {
    }

    public partial interface IImageLoaderPlugIn
    {
        string Name { get; }
        string FileFilter { get; }
        string IRReferenceImageFileFilter { get; }
        string Description { get; }
        Version Version { get; }
        ImageTypes ImageType { get; }
        ImageLoadingConfidence GetConfidenceToLoadImage(object imageReference);
        IsiImage LoadImage(object imageReference, IDebuggingLogger log, bool showProgressBar);
        bool ImportIRBFile(string sourceFileName, ref string destinationFileName, IDebuggingLogger log, bool showProgressBar);
        void SaveImage(IsiImage image, IDebuggingLogger log, bool showProgressBar);
        void SaveImageAs(IsiImage image, object imageReference, IDebuggingLogger log, bool showProgressBar);
        List<IPlugInTool> GetPlugInTools();
        bool PluginSupportedOnThisOS { get; }
        List<IDownloadSource> GetDownloadSources();
        List<Control> GetPlugInPreferencesControls();
    }

    /// <summary>A small progress window: description, current item, a counter out of a total and
    /// a Cancel button.</summary>
    public partial class ProgressDialog : Form
    {
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly Label _current = new Label { Dock = DockStyle.Top, Height = 24 };
        private readonly ProgressBar _bar = new ProgressBar { Dock = DockStyle.Top };
        private readonly Button _cancel = new Button { Text = "Cancel", Dock = DockStyle.Bottom };

        public event EventHandler CancelClicked;

        public ProgressDialog()
        {
            Width = 400;
            Height = 160;
            Controls.Add(_cancel);
            Controls.Add(_bar);
            Controls.Add(_current);
            Controls.Add(_description);
            _cancel.Click += (s, e) => CancelClicked?.Invoke(this, EventArgs.Empty);
        }

        private void OnUi(Action action)
        {
            if (IsHandleCreated && InvokeRequired)
            {
                Invoke(action);
            }
            else
            {
                action();
            }
        }

        public string DescriptionText
        {
            get { return _description.Text; }
            set { OnUi(() => _description.Text = value); }
        }

        public string CurrentProgressText
        {
            get { return _current.Text; }
            set { OnUi(() => _current.Text = value); }
        }

        public int Total
        {
            get { return _bar.Maximum; }
            set { OnUi(() => _bar.Maximum = Math.Max(0, value)); }
        }

        public int Counter
        {
            get { return _bar.Value; }
            set { OnUi(() => _bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum, value))); }
        }

        public void HideThreadSafe()
        {
            OnUi(Hide);
        }
    }
}
