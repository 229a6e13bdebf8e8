/*
 * A selectable, cloneable asset with selected test points and an indexer that looks one up by id.
 */
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.InspectionRounds
{
   public interface IIRAsset : IIRBaseAsset, ICloneable
    {
        IList<IIRTestPoint> SelectedTestPoints { get; set; }

        IIRTestPoint this[string testPointId] { get; }
    }
}
