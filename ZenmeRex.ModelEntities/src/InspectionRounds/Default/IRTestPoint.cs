/*
 * A test point that can hold nested selected test points, forming a tree that Clone copies through
 * each child's own Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class IRTestPoint : IRBaseAsset, IIRTestPoint
    {
        public IList<IIRTestPoint> SelectedTestPoints { get; set; }

        public IIRTestPoint this[string testPointId]
        {
            // Searches only the direct children and returns the first one with a matching Id, or
            // null.
            get { return SelectedTestPoints.FirstOrDefault(x => x.Id == testPointId); }
        }

        public IRTestPoint(string id, string name, bool isSelected,
            IList<IIRTestPoint> selectedTestPoints = null) : base(id, isSelected)
        {
            // A null argument becomes an empty list, so the indexer and Clone can enumerate it. A
            // list that is passed in is kept by reference, not copied.
            if (selectedTestPoints == null)
            {
                selectedTestPoints = new List<IIRTestPoint>();
            }
            Name = name;
            SelectedTestPoints = selectedTestPoints;
        }

        /// <summary>
        /// Each child's Clone clones its own children in turn, so the copy's lists are separate
        /// from the original's.
        /// </summary>
        public object Clone()
        {
            var clonedObject = (IRTestPoint) MemberwiseClone();
            clonedObject.SelectedTestPoints = new List<IIRTestPoint>();

            foreach (var testPoint in SelectedTestPoints)
            {
                clonedObject.SelectedTestPoints.Add((IIRTestPoint) testPoint.Clone());
            }
            return clonedObject;
        }
    }
}
