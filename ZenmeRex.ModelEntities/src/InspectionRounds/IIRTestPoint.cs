/*
 * A cloneable test point that can hold nested selected test points, each found by id through its
 * indexer.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.InspectionRounds
{
    public interface IIRTestPoint : IIRBaseAsset, ICloneable
    {
        IList<IIRTestPoint> SelectedTestPoints { get; set; }

        IIRTestPoint this[string testPointId] { get; }
    }
}
