/*
 * Exposes an image's file name and saves the image back, forwarding both to the wrapped
 * IIsiImageFile.
 */
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.SmartView.Components;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Default
{
    internal class IsiImageFileWrapper : IIsiImageFileWrapper
    {
        private IIsiImageFile _isiImageFile = null;
        internal IsiImageFileWrapper(IIsiImageFile isiImageFile)
        {
            _isiImageFile = isiImageFile;
        }
        public string FileName { get { return _isiImageFile.FileName; } }
        /// <summary>
        /// Passes the logger and the progress-bar flag to the image file's own save; where and how
        /// the file is written is decided there.
        /// </summary>
        public void SaveFile(IDebuggingLogger log, bool showProgressBar)
        {
            _isiImageFile.SaveFile(log, showProgressBar);
        }

        public void Dispose()
        {
        }
    }
}
