using Selmetra.Thermography.IRAccess;
using Xunit;

namespace Selmetra.Thermography.IRAccess1.Tests
{
    public class AnnotationTests
    {
        [Fact]
        public void SelectedAnnotationsSavedAsXmlComeBackSelected()
        {
            var block = new IRAnnotationsBlockObject();
            IRAnnotation severity = block.CreateAnnotation("Severity", IR_ANNOTATION_TYPE.IRA_TYPE_UNIQUE_MULTIPLE_CHOICE);
            severity.CreateAnnotationValue("Low", null, false);
            severity.CreateAnnotationValue("High", null, true);
            block.CreateAnnotation("Area", IR_ANNOTATION_TYPE.IRA_TYPE_MULTIPLE_CHOICE).CreateAnnotationValue("Roof", null, false);

            // Only annotations with a selected value are written, and only their selected values:
            // "Area" and "Low" are left out.
            string selected = block.ToXml(true);
            Assert.Equal("<annotations><anncat><name>Severity</name><select>1</select><it>High</it></anncat></annotations>", selected);

            // Loading that XML restores the type and the selection, and only the one written
            // annotation comes back.
            var loaded = new IRAnnotationsBlockObject(new object(), IR_OBJECT_TYPE.IRT_OBJECT_TYPE_IRIMAGE, selected);
            IRAnnotation back = loaded.GetAnnotationByName("Severity");
            Assert.Equal(IR_ANNOTATION_TYPE.IRA_TYPE_UNIQUE_MULTIPLE_CHOICE, back.AnnotationType);
            Assert.True(back.GetAnnotationValueByName("High").IsSelected);
            Assert.Equal(1, loaded.AnnotationsCount);
        }

        [Fact]
        public void WalkingTheSelectedItemsEndsWithNullAfterTheLastOne()
        {
            var block = new IRAnnotationsBlockObject();
            block.CreateAnnotation("Area", IR_ANNOTATION_TYPE.IRA_TYPE_MULTIPLE_CHOICE).CreateAnnotationValue("Roof", null, false);
            var severity = (IRAnnotationImpl)block.CreateAnnotation("Severity", IR_ANNOTATION_TYPE.IRA_TYPE_UNIQUE_MULTIPLE_CHOICE);
            // "High" sorts before "Low", so the selected "Low" is the last value in name order.
            severity.CreateAnnotationValue("High", null, false);
            severity.CreateAnnotationValue("Low", null, true);

            // Both the selected annotation and its selected value are the last ones in name order.
            Assert.Equal("Low", severity.GetFirstSelectedValue().Value);
            Assert.Null(severity.GetNextSelectedValue());
            Assert.Same(severity, block.GetFirstSelectedAnnotation());
            Assert.Null(block.GetNextSelectedAnnotation());
        }
    }
}
