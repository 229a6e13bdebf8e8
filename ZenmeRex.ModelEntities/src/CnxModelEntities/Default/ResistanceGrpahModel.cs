using ZenmeRex.ModelEntities.CnxModelEntities.Interface;
using System;

namespace ZenmeRex.ModelEntities.CnxModelEntities.Default
{
    /// <summary>
    /// Graph model for each resistance and its capture time
    /// Implements the <see cref="ZenmeRex.ModelEntities.CnxModelEntities.Interface.IResistanceGraphModel" />
    /// </summary>
    /// <seealso cref="ZenmeRex.ModelEntities.CnxModelEntities.Interface.IResistanceGraphModel" />
    public class ResistanceGrpahModel : IResistanceGraphModel
    {
        /// <summary>
        /// Gets or sets the magnitude.
        /// </summary>
        /// <value>The magnitude.</value>
        public String Magnitude { get; set; }

        /// <summary>
        /// Gets or sets the measure value.
        /// </summary>
        /// <value>The measure value.</value>
        public double MeasValue { get; set; }

        /// <summary>
        /// Gets or sets the date modified.
        /// </summary>
        /// <value>The date modified.</value>
        public DateTime ModifiedDate { get; set; }
    }
}
