// Stand-in for the maker's thermal-image SDK (not served): the COM-style interfaces of an image's
// annotations, reference images, sensor field of view and clone, which the IRAccess1 library (016)
// implements. Only declarations; the implementations are 016's.
namespace Selmetra.Thermography.IRAccess
{
    /// <summary>An annotation picks one value (unique multiple choice) or any number of them (multiple choice).</summary>
    public enum IR_ANNOTATION_TYPE
    {
        ANNOTATION_TYPE_IR_ANNOTATION_POINT,
        ANNOTATION_TYPE_IR_ANNOTATION_AREA,
        IRA_TYPE_UNIQUE_MULTIPLE_CHOICE = ANNOTATION_TYPE_IR_ANNOTATION_POINT,
        IRA_TYPE_MULTIPLE_CHOICE = ANNOTATION_TYPE_IR_ANNOTATION_AREA
    }

    public enum IR_OBJECT_TYPE
    {
        IRT_OBJECT_TYPE_NONE,
        IRT_OBJECT_TYPE_IRIMAGE,
        IRT_OBJECT_TYPE_IRBMP,
        IR_IMAGE,
        IR_SPEC_OBJTYPE_IR_IMAGE,
        IR_OBJECT_TYPE_MARKER_COL_ELEM
    }

    public partial interface IRAnnotation
    {
        IR_ANNOTATION_TYPE AnnotationType { get; }
        IRAnnotationsBlock AnnotationsBlock { get; }
        bool HasSelectedValues { get; }
        bool IsOrphan { get; }
        string Name { get; }
        int ValuesCount { get; }
        IRAnnotationValue CreateAnnotationValue(string valueName, string checkedValue, bool appendAsSelected);
        IRAnnotationValue GetAnnotationValueByIndex(int idx);
        IRAnnotationValue GetAnnotationValueByName(string irAnnotationValueName);
    }

    public partial interface IRAnnotationValue
    {
        IRAnnotation Annotation { get; }
        bool IsOrphan { get; }
        bool IsSelected { get; }
        string Value { get; }
        IRAnnotationValue Select(bool selectFlag);
    }

    public partial interface IRAnnotationsBlock
    {
        int AnnotationsCount { get; }
        bool HasSelectedAnnotations { get; }
        IRAnnotation GetAnnotationByIndex(int index);
        IRAnnotation GetFirstSelectedAnnotation();
    }

    public partial interface IImageCloning
    {
    }

    public partial interface ReferenceImage_Visible
    {
    }

    public partial interface ISensorFOV
    {
        System.Drawing.Rectangle SensorLocation { get; }
    }
}
