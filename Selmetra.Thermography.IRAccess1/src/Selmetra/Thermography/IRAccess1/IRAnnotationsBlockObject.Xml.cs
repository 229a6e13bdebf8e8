using System.Xml;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
  public sealed partial class IRAnnotationsBlockObject
  {
    /// <summary>
    /// Reads a block as <see cref="ToXml" /> writes it: an "anncat" element per annotation with its
    /// "name", its "select" kind ("1" for unique multiple choice, else multiple choice) and an "it"
    /// element per value. Annotations and values already in the block are kept; the values read
    /// are selected when <paramref name="selectValues" /> is set.
    /// </summary>
    internal void InitFromXml(string annotationsBlockXml, bool selectValues)
    {
      var doc = new XmlDocument();
      doc.LoadXml(annotationsBlockXml);
      foreach (XmlElement category in doc.DocumentElement.SelectNodes("anncat"))
      {
        string name = category["name"]?.InnerText;
        if (string.IsNullOrEmpty(name))
          continue;
        IRAnnotation annotation = this.GetAnnotationByName(name)
          ?? this.CreateAnnotation(name, category["select"]?.InnerText == "1" ? IR_ANNOTATION_TYPE.IRA_TYPE_UNIQUE_MULTIPLE_CHOICE : IR_ANNOTATION_TYPE.IRA_TYPE_MULTIPLE_CHOICE);
        foreach (XmlElement item in category.SelectNodes("it"))
        {
          IRAnnotationValue value = annotation.GetAnnotationValueByName(item.InnerText);
          if (value == null)
            annotation.CreateAnnotationValue(item.InnerText, null, selectValues);
          else if (selectValues)
            value.Select(true);
        }
      }
    }
  }
}
