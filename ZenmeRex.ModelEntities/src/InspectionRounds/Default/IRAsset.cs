/*
 * An inspection-round asset that holds the test points selected under it, with a lookup by test
 * point id and a deep Clone.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenmeRex.ModelEntities.InspectionRounds.Default
{
    public class IRAsset : IRBaseAsset, IIRAsset
    {
        public IList<IIRTestPoint> SelectedTestPoints { get; set; }

        public IIRTestPoint this[string testPointId]
        {
            // Returns the first test point with a matching Id, or null when none matches.
            get { return SelectedTestPoints.FirstOrDefault(x => x.Id == testPointId); }
        }

        /// <summary>
        /// Chains to the two-argument constructor, so the list exists before Name is set.
        /// </summary>
        public IRAsset(string id, string name, bool isSelected) : this(id, isSelected)
        {
            Name = name;
        }

        public IRAsset(string id, bool isSelected) : base(id, isSelected)
        {
            SelectedTestPoints = new List<IIRTestPoint>();
        }

        /// <summary>
        /// MemberwiseClone copies Id, Name and IsSelected. The list is then replaced with clones of
        /// each test point, so edits to the clone's points do not reach the original.
        /// </summary>
        public object Clone()
        {
            var clonedObject = (IRAsset) MemberwiseClone();
            clonedObject.SelectedTestPoints = new List<IIRTestPoint>();

            foreach (var testPoint in SelectedTestPoints)
            {
                clonedObject.SelectedTestPoints.Add((IIRTestPoint) testPoint.Clone());
            }
            return clonedObject;
        }
    }
}
