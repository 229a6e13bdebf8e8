/*
 * Exposes the file name of an open image and saves the file, with a logger and an optional
 * progress bar.
 */
using System;
using Selmetra.Thermography.IRAccess;

namespace ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface
{
    public interface IIsiImageFileWrapper : IDisposable
    {
        string FileName { get; }
        void SaveFile(IDebuggingLogger log, bool showProgressBar);
    }
}
