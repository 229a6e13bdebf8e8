/*
 * Read-only page type, image title and description for one page; implementations must also be
 * disposable.
 */
using System;

namespace ZenmeRex.ModelEntities.ReportGeneration
{
    public interface IIsiPageDetails : IDisposable
    {
        PageType PageType { get; }

        string ImageTitle { get; }

        string Description { get; }
    }
}
