/*
 * Pairs one category value with a list of annotation strings. The empty constructor leaves both
 * null, so callers must assign the list before adding to it.
 */
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class AnnotationModel
    {
        #region Properties
        public string CategoryValue { get; set; }

        public IList<string> AnnotationValue { get; set; }
        #endregion Properties

        #region Constructor
        public AnnotationModel()
        { }
        #endregion Constructor
    }
}
