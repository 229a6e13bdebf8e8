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

            string selected = block.ToXml(true);
            Assert.Equal("<annotations><anncat><name>Severity</name><select>1</select><it>High</it></anncat></annotations>", selected);

            var loaded = new IRAnnotationsBlockObject(new object(), IR_OBJECT_TYPE.IRT_OBJECT_TYPE_IRIMAGE, selected);
            IRAnnotation back = loaded.GetAnnotationByName("Severity");
            Assert.Equal(IR_ANNOTATION_TYPE.IRA_TYPE_UNIQUE_MULTIPLE_CHOICE, back.AnnotationType);
            Assert.True(back.GetAnnotationValueByName("High").IsSelected);
            Assert.Equal(1, loaded.AnnotationsCount);
        }
    }
}
