using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
  /// <summary>
  /// <see cref="IRAnnotationsBlock"/> implementation
  /// </summary>
  [SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable")]
  [ClassInterface(ClassInterfaceType.None), Guid("72D6A239-FA7F-46e1-93CC-6F590B67B4A4")]
  [ComVisible(true)]
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "IDisposable wrapper makes no sense as long as the whole type system is based on reference counting")]
  public sealed partial class IRAnnotationsBlockObject : IRAnnotationsBlock
  {
    #region Private data

    /// <summary>
    /// The IR object annotated by this block
    /// </summary>
    private object _annotatedObject;

    /// <summary>
    /// IR object type of the annotated IR object
    /// </summary>
    private IR_OBJECT_TYPE _annotatedObjectType;

    /// <summary>
    /// Stores all annotations
    /// </summary>
    private SortedList<string, IRAnnotationImpl> _annotations;

    /// <summary>
    /// Each item represents the "next index" index value,
    /// used by "GetFirst/Next" iterators. One of these is simply to
    /// iterate through selected, the other one - through unselected annotations
    /// </summary>
    private int[] _annotationsIterators;

    #endregion

    #region Construction

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <remarks>Constructs an empty annotation block which isn't
    /// linked to any IR object.</remarks>
    public IRAnnotationsBlockObject()
    {
      _annotatedObject = null;	//  No object
      _annotatedObjectType = IR_OBJECT_TYPE.IRT_OBJECT_TYPE_NONE;

      //  Initialize annotation containers
      _annotations = new SortedList<string, IRAnnotationImpl>(StringComparer.Ordinal);
      // Four slots: 0 and 1 for internal selected and unselected scans, 2 and 3 for public ones,
      // so internal lookups never disturb a caller's enumeration.
      _annotationsIterators = new int[4];
      ResetFirstNextIterators();
    }

    /// <summary>
    /// Constructor 
    /// </summary>
    /// <param name="annotatedObject">IR object</param>
    /// <param name="annotatedObjectType">IR object type of the passed IR object</param>
    /// <param name="selectedAnnotationsBlockXML">XML-serialized annotation block containing current selections/active values</param>
    /// <exception cref="ArgumentNullException">IR object is <c>null</c></exception>
    /// <exception cref="ArgumentException">Invalid <paramref name="annotatedObjectType" /></exception>
    internal IRAnnotationsBlockObject(object annotatedObject, IR_OBJECT_TYPE annotatedObjectType, string selectedAnnotationsBlockXML)
    {
      //  Check arguments
      if (annotatedObject == null)
        throw new ArgumentNullException("annotatedObject==nullptr");

      // Only bitmap and image objects can own a block; every other type, including NONE, is
      // rejected.
      switch (annotatedObjectType)
      {
        case IR_OBJECT_TYPE.IRT_OBJECT_TYPE_IRBMP:
        case IR_OBJECT_TYPE.IRT_OBJECT_TYPE_IRIMAGE:
          break;

        default:
          throw new ArgumentException("Invalid annotatedObjectType");
      }

      _annotatedObject = annotatedObject;
      _annotatedObjectType = annotatedObjectType;

      //  Initialize annotation containers
      _annotations = new SortedList<string, IRAnnotationImpl>(StringComparer.Ordinal);
      _annotationsIterators = new int[4];
      ResetFirstNextIterators();

      //  Was the selected block passed?
      if (selectedAnnotationsBlockXML != null && selectedAnnotationsBlockXML.Length > 0)
        this.InitFromXml(selectedAnnotationsBlockXML, true);
    }

    /// <summary>
    /// <see cref="GetFirstSelectedAnnotation" /> and <see cref="GetFirstUnselectedAnnotation" /> implementation
    /// </summary>
    /// <param name="selectFlag">Select the first selected or the first unselected IR annotation</param>
    /// <param name="publicItfCall">Flag which specifies if the call comes from the public interface or not</param>
    /// <returns><see cref="IRAnnotationImpl" /> object on success, or <c>null</c> if none was found</returns>
    internal IRAnnotationImpl GetFirst([MarshalAs(UnmanagedType.U1)] bool selectFlag, [MarshalAs(UnmanagedType.U1)] bool publicItfCall)
    {
      int iteratorIndex;
      IRAnnotationImpl irAnnotation = null;

      IList<IRAnnotationImpl> iRAnnotations = _annotations.Values;

      // Each call to GetFirst restarts its own slot at 0, overwriting whatever enumeration was in
      // progress in that slot.
      iteratorIndex = GetFirstNextIteratorIndex(selectFlag, publicItfCall);
      _annotationsIterators[iteratorIndex] = 0;
      int ixQuery = _annotationsIterators[iteratorIndex];
      
      if (ixQuery < iRAnnotations.Count)
      {
        do
        {
          irAnnotation = iRAnnotations[ixQuery];
          // HasSelectedValues has to equal selectFlag, so the selected and unselected scans split
          // the annotations without overlap.
          if ((irAnnotation != null) && (irAnnotation.HasSelectedValues == selectFlag))
          {
            break;
          }
          irAnnotation = null;
          _annotationsIterators[iteratorIndex]++;
          ixQuery = _annotationsIterators[iteratorIndex];
        } while
        (ixQuery < iRAnnotations.Count);
      }

      // -1 marks an exhausted scan, and a later GetNext on that slot throws instead of starting
      // over.
      if (irAnnotation == null)
      {
        // End of query was reached.
        _annotationsIterators[iteratorIndex] = -1;
      }

      return irAnnotation;
    }

    /// <summary>
    /// <see cref="GetNextSelectedAnnotation" /> and <see cref="GetNextUnselectedAnnotation" /> implementation
    /// </summary>
    /// <param name="selectFlag">Select the next selected or the next unselected IR annotation</param>
    /// <param name="publicItfCall">Flag which specifies if the call comes from the public interface or not</param>
    /// <returns><see cref="IRAnnotationImpl" /> object on success, or <c>null</c> if none was found</returns>
    /// <exception cref="InvalidOperationException">Neither '<see cref="GetFirst" />...' methods were
    /// called before, or the previous enumeration already reached its end</exception>
    internal IRAnnotationImpl GetNext([MarshalAs(UnmanagedType.U1)] bool selectFlag, [MarshalAs(UnmanagedType.U1)] bool publicItfCall)
    {
      int iteratorIndex;
      IRAnnotationImpl irAnnotation = null;

      IList<IRAnnotationImpl> iRAnnotations = _annotations.Values;
      
      // First, ensure that call sequence is valid
      iteratorIndex = GetFirstNextIteratorIndex(selectFlag, publicItfCall);

      // A negative slot means no GetFirst was called or the scan already ended; both cases fall
      // through to the exception.
      if (_annotationsIterators[iteratorIndex] >= 0)
      {
        int ixQuery;
        // The slot holds the index of the last hit, so the search resumes one position after it.
        ixQuery = _annotationsIterators[iteratorIndex] + 1;

        // When the last hit was at the final index, this test still passes and the scan below
        // ends with null.
        if (ixQuery <= iRAnnotations.Count)
        {
          _annotationsIterators[iteratorIndex] = ixQuery;

          ixQuery = _annotationsIterators[iteratorIndex];
          if (ixQuery < iRAnnotations.Count)
          {
            do
            {
              irAnnotation = iRAnnotations[ixQuery];
              if ((irAnnotation != null) && (irAnnotation.HasSelectedValues == selectFlag))
              {
                break;
              }
              irAnnotation = null;
              _annotationsIterators[iteratorIndex]++;
              ixQuery = _annotationsIterators[iteratorIndex];
            } while
            (ixQuery < iRAnnotations.Count);
          }

          if (irAnnotation == null)
          {
            //  End of query was reached
            _annotationsIterators[iteratorIndex] = -1;
          }

          return irAnnotation;
        }
      }

      //  Sequence Validation. Either IR annotations were deleted/renamed/inserted or the last call wasn't GetFirst...
      throw new InvalidOperationException("Invalid object state: Either 'GetFirst...' method wasn't called first or IR annotations were deleted/renamed/inserted during the iteration.");
    }

    /// <summary>
    /// Callback method invoked by owner IR annotation object before its name is changed
    /// </summary>
    /// <param name="prevIRAnnotationName">Previous IR annotation name</param>
    /// <param name="newIRAnnotationName">New IR annotation name</param>
    /// <exception cref="ArgumentNullException">Either parameter is <c>null</c></exception>
    /// <exception cref="KeyNotFoundException">No IR annotation named <paramref name="prevIRAnnotationName" /> exists</exception>
    internal void ReportRenamedAnnotation(string prevIRAnnotationName, string newIRAnnotationName)
    {
      //  Validation of arguments
      if ((prevIRAnnotationName == null) || (newIRAnnotationName == null))
        throw new ArgumentNullException("prevIRAnnotationName == nullptr || newIRAnnotationName == nullptr");

      // SortedList keys cannot be changed in place, so the entry is removed and added again under
      // the new name, which can shift its index.
      int index = _annotations.IndexOfKey(prevIRAnnotationName);
      if (index < 0)
        throw new KeyNotFoundException("Impossible to rename IR annotation: IR annotation with name '" + prevIRAnnotationName + "' does not exist");

      // Re-insert the annotation under its new name.
      IRAnnotationImpl ann = _annotations.Values[index];
      _annotations.RemoveAt(index);
      // Add throws ArgumentException if newIRAnnotationName already exists; by then the old entry
      // has already been removed.
      _annotations.Add(newIRAnnotationName, ann);

      // Now, all first/next iterators are invalid!
      ResetFirstNextIterators();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Empty annotation block, serialized to XML
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
    public static string EMPTY_ANNOTATIONS_BLOCK_XML
    {
      // This is the stored form of an empty block; note that ToXml writes a single space inside
      // the element when it has nothing to output.
      get { return "<annotations></annotations>"; }
    }

    /// <summary>
    /// Name of XP property with serialized XML annotations block
    /// </summary>
    public static string LOOKUP_KEY
    {
      get { return "UserAnnotations"; }
    }

    /// <summary>
    /// IR object annotated by this annotations block
    /// </summary>
    public object AnnotatedIRObject
    {
      get { return _annotatedObject; }
    }

    /// <summary>
    /// IR object type of the annotated IR object
    /// </summary>
    public IR_OBJECT_TYPE AnnotatedIRObjectType
    {
      get { return _annotatedObjectType; }
    }

    /// <summary>
    /// <c>True</c> if this block has at least one selected annotation or <c>false</c> otherwise
    /// </summary>
    public bool HasSelectedAnnotations
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        int i;
        bool retVal = false;
        IList<IRAnnotationImpl> iRAnnotations = _annotations.Values;

        // Stops at the first annotation with a selected value; an empty block yields false.
        for (i = 0; i < _annotations.Count; i++)
        {
          if (iRAnnotations[i].HasSelectedValues)
          {
            // Found
            retVal = true;
            break;
          }
        }

        GC.KeepAlive(this);
        return retVal;
      }
    }

    #endregion

    #region IRAnnotationsBlock interface implementation

    /// <summary>
    /// Total number of unique IR annotations in this annotation block
    /// </summary>
    public int AnnotationsCount
    {
      get
      {
        int retVal = _annotations.Count;

        GC.KeepAlive(this);

        return retVal;
      }
    }

    /// <summary>
    /// Returns the IR annotation at a specific index
    /// </summary>
    /// <param name="index">Index specified by the caller (in range <c>0..AnnotationsCount - 1</c>)</param>
    /// <returns>Object representing the IR annotation at <c>index</c> (never <c>null</c>)</returns>
    /// <exception cref="IndexOutOfRangeException">Invalid index</exception>
    public IRAnnotation GetAnnotationByIndex(int index)
    {
      // The index follows ordinal name order, so creating or renaming an annotation can change
      // which annotation sits at a given index.
      if (index >= 0 && index < _annotations.Count)
      {
        IRAnnotationImpl retVal = _annotations.Values[index];

        GC.KeepAlive(this);

        return retVal;
      }
      else
        throw new IndexOutOfRangeException("Invalid IR annotation index: " + index);
    }

    /// <summary>
    /// Returns the IR annotation with the specified name
    /// </summary>
    /// <param name="annotationName">Case-sensitive name specified by the caller</param>
    /// <returns>Object representing the named IR annotation, or <c>null</c> if no IR annotation with the specified name was found</returns>
    /// <exception cref="ArgumentNullException">Passed name is <c>null</c></exception>
    public IRAnnotation GetAnnotationByName(string annotationName)
    {
      IRAnnotationImpl retVal = null;

      if (annotationName == null)
        throw new ArgumentNullException("annotationName==nullptr");

      retVal = null;
      // The lookup is ordinal and case-sensitive, matching the comparer passed when the list was
      // created.
      if (!this._annotations.TryGetValue(annotationName, out retVal))
      {
        GC.KeepAlive(this);
        return null;
      }
      else
        return retVal;
    }

    /// <summary>
    /// The very first selected IR annotation
    /// </summary>
    /// <returns>Returns the first IR annotation which has at least one selected value, or <c>null</c> if no
    /// IR annotations were selected</returns>
    public IRAnnotation GetFirstSelectedAnnotation()
    {
      return this.GetFirst(true, true);
    }

    /// <summary>
    /// Continues enumeration of selected IR annotations
    /// </summary>
    /// <returns>Returns the next IR annotation which has at least one selected value, or <c>null</c> if no
    /// member selected IR annotations are left</returns>
    /// <exception cref="InvalidOperationException">Neither '<see cref="GetFirst" />...' methods were
    /// called before, or the previous enumeration already reached its end</exception>
    public IRAnnotation GetNextSelectedAnnotation()
    {
      return this.GetNext(true, true);
    }

    /// <summary>
    /// The very first unselected IR annotation
    /// </summary>
    /// <returns>Returns the first IR annotation which doesn't have any selected values, or <c>null</c> if no
    /// unselected IR annotations exist</returns>
    public IRAnnotation GetFirstUnselectedAnnotation()
    {
      return this.GetFirst(false, true);
    }

    /// <summary>
    /// Continues enumeration of unselected IR annotations
    /// </summary>
    /// <returns>Returns the next IR annotation which doesn't have any selected values, or <c>null</c> 
    /// if no member unselected IR annotations are left</returns>
    /// <exception cref="InvalidOperationException">Neither '<see cref="GetFirst" />...' methods were
    /// called before, or the previous enumeration already reached its end</exception>
    public IRAnnotation GetNextUnselectedAnnotation()
    {
      return this.GetNext(false, true);
    }

    /// <summary>
    /// Creates a new unique IR annotation
    /// </summary>
    /// <param name="irAnnotationName">Name of the new IR annotation; considered as case-sensitive</param>
    /// <param name="irAnnotationType">IR annotation type</param>
    /// <returns>Newly created IR annotation object</returns>
    /// <exception cref="ArgumentNullException"><paramref name="irAnnotationName" /> is <c>null</c></exception>
    /// <exception cref="ArgumentException"><paramref name="irAnnotationName" /> doesn't denote a unique annotation</exception>
    public IRAnnotation CreateAnnotation(string irAnnotationName, IR_ANNOTATION_TYPE irAnnotationType)
    {
      //  Validation of arguments
      IRAnnotationImpl.CheckAnnotationContent(irAnnotationName);

      // Uniqueness is tested with the same ordinal comparison the list uses, so "A" and "a" can
      // both exist.
      if (this.GetAnnotationByName(irAnnotationName) != null)
        throw new ArgumentException("Duplicate IR annotation name: '" + irAnnotationName + "'");

      //  Create and initialize a new annotation object itself
      IRAnnotationImpl newAnnotation = new IRAnnotationImpl(irAnnotationType, irAnnotationName, this);

      //  Insert this annotation into the annotations list
      _annotations.Add(irAnnotationName, newAnnotation);

      //  After the insertion/append, all GetFirstXXX/GetNextXXX calls are invalid
      this.ResetFirstNextIterators();

      //  Done
      return newAnnotation;
    }

    /// <summary>
    /// Removes an IR annotation from this block
    /// </summary>
    /// <param name="irAnnotation">IR annotation to remove</param>
    /// <exception cref="ArgumentNullException">IR annotation object is <c>null</c></exception>
    /// <exception cref="ArgumentException">Invalid IR annotation object</exception>
    public void DeleteAnnotation(IRAnnotation irAnnotation)
    {
      //  Validation of input parameters
      if (irAnnotation == null)
        throw new ArgumentNullException("irAnnotation == nullptr");

      //  Ensure the passed annotation is valid (maintained itself by this instance)
      if (irAnnotation.IsOrphan || irAnnotation.AnnotationsBlock != this)
        throw new ArgumentException("'irAnnotation' parameter is either invalid or belongs to a different IR annotation block");

      //  Try to remove the specified IR annotation
      if (!this.DeleteAnnotationByName(irAnnotation.Name))
        throw new ArgumentException("Failed to locate IR annotation with name '" + irAnnotation.Name + "'");

      // Keeps the block reachable until the removal has finished.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Deletes an IR annotation by its name
    /// </summary>
    /// <param name="irAnnotationName">Case-sensitive IR annotation name</param>
    /// <returns><c>True</c> if IR annotation was removed or <c>false</c> if it wasn't kept within this annotation
    /// block in the first place</returns>
    /// <exception cref="ArgumentNullException">No name provided</exception>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool DeleteAnnotationByName(string irAnnotationName)
    {
      //  Validation of input parameters
      if (irAnnotationName == null)
        throw new ArgumentNullException("irAnnotationName == nullptr");

      // Resolving the name to an object first lets the annotation be unlinked after it has left
      // the list.
      IRAnnotation ann = this.GetAnnotationByName(irAnnotationName);
      if (ann == null)
        return false;

      // Remove from list
      _annotations.Remove(ann.Name);

      //  Unlink from this block
      ((IRAnnotationImpl)ann).UnlinkFromAnnotationBlock();

      // After deletion, GetFirstXXX/GetNextXXX calls are invalid
      this.ResetFirstNextIterators();

      //  Done
      return true;
    }

    /// <summary>
    /// Deletes all IR annotations within this annotations block
    /// </summary>
    /// <returns>
    /// The total number of deleted annotations (this result is zero if 
    /// this annotations block was empty; it is the value
    /// of <see cref="AnnotationsCount"/> prior to the call otherwise)
    /// </returns>
    public int DeleteAllAnnotations()
    {
      // Values is a live view, so the count is taken and every annotation unlinked before Clear
      // empties it.
      IList<IRAnnotationImpl> iRAnnotations = _annotations.Values;
      int annCount = _annotations.Count;

      foreach (IRAnnotationImpl ann in iRAnnotations)
      {
        //  Unlink from this block
        ann.UnlinkFromAnnotationBlock();
      }
      _annotations.Clear();

      //  After deletion, GetFirstXXX/GetNextXXX calls are invalid
      this.ResetFirstNextIterators();

      //  Done
      return annCount;
    }

    /// <summary>
    /// Merges this IR annotations block with another block
    /// </summary>
    /// <param name="otherIRAnnotationBlock">Another IR annotation block to merge with this block</param>
    /// <param name="mergeSelectedDataOnly">
    /// Set it to <c>true</c> if only selected data (current <b>IR annotation names</b> and <b>IR annotation values</b>)
    /// should be merged with this IR annotation block; specify <c>false</c> otherwise</param>
    /// <returns>
    /// The number of IR annotations inserted 
    /// (<c>0</c> could be returned when requested; this is not an error)
    /// </returns>
    /// <exception cref="ArgumentNullException">Input IR annotation block is <c>null</c></exception>
    /// <exception cref="ArgumentException">Input IR annotation block is the same instance which is to perform merging</exception>
    /// <remarks>Any newly encountered <b>IR annotation names</b> will be <b>copied</b> as new IR annotations within this block
    /// in case if this block doesn't have any annotations with the same names. The same rule applies to values as well. This way only
    /// ADDITIONAL data is merged, and existing data is NEVER removed. If you want to 
    /// achieve synchronization of "all-or-nothing" type, remove all IR annotations within this block (via <see cref="DeleteAllAnnotations" />)
    /// and then merge the input annotations data with this block.</remarks>
    public int MergeWith(IRAnnotationsBlock otherIRAnnotationBlock, [MarshalAs(UnmanagedType.U1)] bool mergeSelectedDataOnly)
    {
      //  Validation of arguments
      if (otherIRAnnotationBlock == null)
        throw new ArgumentNullException("otherIRAnnotationBlock==nullptr");

      // Only reference identity is checked; a different wrapper around this same block would get
      // past this test.
      if (otherIRAnnotationBlock == this)
        throw new ArgumentException("IR annotation block can't be merged with itself");

      // Early exit: an empty source block, or selected-only mode with no selected annotations,
      // merges nothing.
      if ((otherIRAnnotationBlock.AnnotationsCount == 0) || (mergeSelectedDataOnly && (!otherIRAnnotationBlock.HasSelectedAnnotations)))
      {  //  Nothing to do at all
        GC.KeepAlive(this);
        return 0;
      }

      int newlyCreated = 0;
      int cntAnnotations = otherIRAnnotationBlock.AnnotationsCount;

      for (int j = 0; j < cntAnnotations ; j++)
      {
        //  Get the other block's IR annotation at the specified index
        IRAnnotation irAnnot = otherIRAnnotationBlock.GetAnnotationByIndex(j);

        //  Work only with selected data?
        if (mergeSelectedDataOnly && (!irAnnot.HasSelectedValues))
          continue; //  This annotation has no selected values

        //  Does this IR annotations block have an IR annotation with the same name?
        IRAnnotation annObj = this.GetAnnotationByName(irAnnot.Name);
        if (annObj == null)
        {  //  No, create it by copying it from the "other" IR annotations block
          // The new annotation keeps the source's type; an existing annotation keeps its own type
          // even if the two types differ.
          annObj = this.CreateAnnotation(irAnnot.Name, irAnnot.AnnotationType);
          // Only annotations created here are counted; values added to existing annotations do not
          // change the return value.
          newlyCreated++;
        }

        //  Merge IR annotations values
        int cntAnnValues = irAnnot.ValuesCount;
        // Values are matched by name only, and a match is skipped, so the target's existing
        // selection state is left as it was.
        for (int k = 0 ; k < cntAnnValues ; k++)
        {  //  Look for selected values only?
          IRAnnotationValue annValue = irAnnot.GetAnnotationValueByIndex(k);
          if (mergeSelectedDataOnly && (!annValue.IsSelected))
            continue; //  Nope. We don't merge non-selected values

          //  No need to create such an IR annotation value if it already exists
          if (annObj.GetAnnotationValueByName(annValue.Value) != null)
            continue; //  This IR annotation value name already exists

          //  Value doesn't exist yet. Let's create it by importing it from the other IR annotation block
          string strSize = "false";
          // The source's selection flag is carried over along with the value.
          annObj.CreateAnnotationValue(annValue.Value, strSize, annValue.IsSelected);
        }
      }

      //  New IR annotations were created?
      if (newlyCreated > 0)
        this.ResetFirstNextIterators();

      //  Done
      return newlyCreated;
    }

    /// <summary>
    /// Serializes the complete IR annotations block to XML
    /// </summary>
    /// <param name="includeSelectedAnnotationsOnly"><c>true</c> to serialize selected IR annotation names with at least one selected value or
    /// <c>false</c> to serialize everything (the complete IR annotations block)</param>
    /// <returns>The serialized block as XML</returns>
    public string ToXml([MarshalAs(UnmanagedType.U1)] bool includeSelectedAnnotationsOnly)
    {
      int i, j;
      int cntAnnotations, cntValues;
      XmlWriter xmlOutWr;
      XmlWriterSettings xmlWrSet;
      StringBuilder sb;
      string strAns;


      cntAnnotations = this._annotations.Count;

      sb = new StringBuilder();

      xmlWrSet = new XmlWriterSettings();

      //  XML header should be omitted
      xmlWrSet.OmitXmlDeclaration = true;

      //  Output in Unicode
      xmlWrSet.Encoding = System.Text.Encoding.Unicode;

      // With a StringBuilder as the target, CloseOutput does not release anything outside the
      // writer.
      xmlWrSet.CloseOutput = true;


      bool bOneWritten = false;
      // Writing into a StringBuilder produces UTF-16 text whatever the Encoding setting says.
      xmlOutWr = XmlWriter.Create(sb, xmlWrSet);

      //  Artificial root element name is used
      xmlOutWr.WriteStartElement("annotations");

      for (i = 0 ; i < cntAnnotations ; i++)
      {
        IRAnnotation ann = this.GetAnnotationByIndex(i);

        // In selected-only mode, an annotation with no selected values gets no element at all.
        if (includeSelectedAnnotationsOnly && !ann.HasSelectedValues)
          continue; //  Nope, it has no selected values

        xmlOutWr.WriteStartElement("anncat");

        string tag = "name";
        xmlOutWr.WriteElementString(tag, ann.Name);

        // The "select" element is "1" only for unique multiple choice; every other type is written
        // as "many".
        if (ann.AnnotationType == IR_ANNOTATION_TYPE.IRA_TYPE_UNIQUE_MULTIPLE_CHOICE)
          strAns = "1";
        else
          strAns = "many";
        xmlOutWr.WriteElementString("select", strAns);

        cntValues = ann.ValuesCount;
        for (j = 0 ; j < cntValues ; j++)
        {
          IRAnnotationValue annVal = ann.GetAnnotationValueByIndex(j);

          if (includeSelectedAnnotationsOnly && !annVal.IsSelected)
            continue; //  Nope, this value is not selected

          // Each value becomes an "it" element under its "anncat".
          string valueTag = "it";
          xmlOutWr.WriteElementString(valueTag, annVal.Value);
        }

        xmlOutWr.WriteEndElement(); //  </anncat>
        bOneWritten = true;
      }

      //  Write an empty string if we don't have any annotations even close to what was requested
      if (!bOneWritten)
      {
        //  Yup, just an empty string for an empty "annotations" XML element
        xmlOutWr.WriteString(" ");
      }

      //  End of document -> Close the "<annotations>"
      xmlOutWr.WriteEndElement();

      xmlOutWr.Flush();
      xmlOutWr.Close();

      //  Done
      string xmlRetv = sb.ToString();

      // Keeps the block reachable until serialization has finished.
      GC.KeepAlive(this);

      return xmlRetv;
    }

    #endregion

    #region Further Private Implementation

    /// <summary>
    /// Gets the first/next iterator index
    /// </summary>
    /// <param name="selectFlag">Specify <c>true</c> to select a pair of selected/next selected iterators or
    /// <c>false</c> to select a pair of unselected/next unselected iterators</param>
    /// <param name="publicItfCall"><c>true</c> if the call comes through <see cref="IRAnnotationsBlock" />; 
    /// <c>false</c> if it is made directly by an internal method</param>
    /// <returns>One of iterators used to enumerate member annotations</returns>
    private int GetFirstNextIteratorIndex([MarshalAs(UnmanagedType.U1)] bool selectFlag, [MarshalAs(UnmanagedType.U1)] bool publicItfCall)
    {
      // Internal callers use slots 0 and 1 and public callers use 2 and 3; selected maps to the
      // lower slot of each pair.
      if (!publicItfCall)
        return (!selectFlag) ? 1 : 0;
      else
        return (!selectFlag) ? 3 : 2;
    }

    /// <summary>
    /// Called whenever the annotations list changes; currently performs no action
    /// </summary>
    private void ResetFirstNextIterators()
    {
    }

    #endregion
  }
}
