using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Selmetra.Thermography.IRAccess;

namespace Selmetra.Thermography.IRAccess1
{
  /// <summary>
  /// Internal implementation of IRAnnotationValue interface
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "BCL lead decided not to implement IDisposable")]
  internal class IRAnnotationValueImpl : IRAnnotationValue
  {
    #region Private Data

    /// <summary>
    /// The name of the value
    /// </summary>
    private string _value;

    /// <summary>
    /// Flag indicating whether this annotation value is selected or not.
    /// If <c>true</c>, then this is a "current" value of its owner annotation.
    /// </summary>
    private bool _selected;

    /// <summary>
    /// Owner annotation
    /// </summary>
    private IRAnnotationImpl _annotation;

    #endregion

    #region Construction

    /// <summary>
    /// Standard constructor
    /// </summary>
    /// <param name="value">Annotation value name</param>
    /// <param name="annotation">Owner annotation</param>
    /// <param name="selectFlag">Flag indicating whether this annotation value is selected or not</param>
    /// <exception cref="ArgumentNullException">Thrown if any parameter is <c>null</c></exception>
    /// <exception cref="ArgumentException">Thrown if a value name is invalid (has no characters or only white spaces, 
    /// or contains any of the characters {'<', '>', '&'}).</exception>
    /// <remarks>This is an internal constructor to be used by the <see cref="IRAnnotation"/> (only).</remarks>
    internal IRAnnotationValueImpl(string value, IRAnnotationImpl annotation, [MarshalAs(UnmanagedType.U1)] bool selectFlag)
    {
      //  Validation of value name
      IRAnnotationImpl.CheckAnnotationContent(value);

      //  Validation of other parameters
      if (annotation == null)
        throw new ArgumentNullException("annotation==nullptr");

      //  Initialize fields
      _value = string.Copy(value);
      // The owner link is what IsOrphan and CheckValidity test; a null owner makes every checked
      // member throw.
      _annotation = annotation;
      _selected = selectFlag;
    }

    /// <summary>
    /// Unlinks this annotation value from its owner annotation
    /// </summary>
    /// <remarks>Once unlinked, this annotation value cannot be re-linked again</remarks>
    internal void UnlinkFromAnnotation()
    {
      // Clearing the owner is one-way: nothing in this type sets _annotation again, so the value
      // stays orphaned for good.
      _annotation = null;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Annotation value name
    /// </summary>
    /// <exception cref="ArgumentException">The set value is invalid (see <see cref="IRAnnotationValue"/>)</exception>
    /// <exception cref="InvalidOperationException">This annotation value object was removed from its IR annotation</exception>
    public virtual string Value
    {
      get
      {
        //  Ensure that this annotation value isn't destroyed
        CheckValidity();

        //  Retrieve the value
        string retVal = string.Copy(_value);

        // Keeps this instance reachable until the copy has been taken, so it cannot be finalized
        // partway through a call made through the interop wrapper.
        GC.KeepAlive(this);

        //  Done
        return retVal;
      }

      set
      {
        //  Ensure that this annotation value isn't destroyed
        CheckValidity();

        //  First, check the validity
        try
        {
          // Runs before the duplicate check so null, blank or markup-bearing names fail with an
          // ArgumentException that wraps the real cause.
          IRAnnotationImpl.CheckAnnotationContent(value);
        }
        catch (Exception ex)
        {
          throw new ArgumentException("Impossible to rename IR annotation value: Invalid value name", ex);
        }

        //  Value names must be unique per annotation
        if ((_annotation.GetAnnotationValueByName(value) != null))
          throw new ArgumentException("Duplicate IR annotation values are not permitted within a single IR annotation");

        //  Next, copy the passed value
        string prevValue = string.Copy(value);

        //  Notify about modification
        _annotation.ReportRenamedAnnotationValue(_value, value);

        //  Done
        _value = prevValue;
      }
    }

    /// <summary>
    /// Owner annotation
    /// </summary>
    /// <exception cref="InvalidOperationException">This annotation value object was removed from its IR annotation</exception>
    public virtual IRAnnotation Annotation
    {
      get
      {
        //  Ensure that this annotation isn't destroyed
        CheckValidity();

        //  Done
        return _annotation;
      }
    }

    /// <summary>
    /// Indicates if this IR annotation value was removed from its annotation
    /// </summary>
    /// <remarks>
    /// You can stay assured that when 'IsOrphan' property yields 'false',
    /// the instance object remains valid. In other words, if your current calls
    /// using this interface reference get a 'true', that won't cease to
    /// be true due to inter-threads related race conditions.
    /// </remarks>
    public virtual bool IsOrphan
    {
      // U1 marshalling makes COM clients see a one-byte boolean instead of the default four-byte
      // BOOL.
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        //  An annotation value is considered to be disconnected/removed from its
        //  annotation when its parent is either 'null' or invalid (wasn't removed from valid annotation)
        //  The lack of synchronization mechanism isn't a problem here because:
        //  a) Any annotations deletions/renamings are handled by 'IRAnnotationImpl' itself
        //  b) An annotation value can be deleted only by its owner annotation
        //  c) Returning 'false' stays valid, because the caller has to take in mind that deletions by another
        //     thread might ruin this whenever, so such a race condition is never an issue
        
        bool retVal;
        // A value also counts as orphaned when its owner annotation was itself removed from its
        // block, even though _annotation is still set.
        bool deleted = (_annotation == null) || _annotation.IsOrphan;

        if (deleted)
          retVal = true;
        else
          retVal = false;

        // Keeps the instance alive until the result is computed, for the same interop reason as in
        // the Value getter.
        GC.KeepAlive(this);

        return retVal;
      }
    }

    /// <summary>
    /// Specifies whether this IR annotation value is "selected" (<c>true</c>) or not
    /// </summary>
    /// <exception cref="InvalidOperationException">This annotation value object was removed from its IR annotation</exception>
    public virtual bool IsSelected
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        //  Ensure that this annotation value isn't destroyed
        CheckValidity();

        //  Done
        return _selected;
      }
    }

    #endregion

    #region IRAnnotationValue interface implementation
    /// <summary>
    /// Selects or un-selects this IR annotation value
    /// </summary>
    /// <param name="selectFlag">Specify <c>true</c> to select or <c>false</c> to un-select</param>
    /// <exception cref="InvalidOperationException">This annotation value object was removed from its IR annotation</exception>
    public virtual IRAnnotationValue Select([MarshalAs(UnmanagedType.U1)] bool selectFlag)
    {
      // Runs first so that an orphaned value throws before _annotation is dereferenced below.
      CheckValidity();

      //  Only annotations other than multiple-choice ones keep a single "current" value
      if (selectFlag && (_annotation.AnnotationType != IR_ANNOTATION_TYPE.IRA_TYPE_MULTIPLE_CHOICE))
      {
        //  Retrieve the first selected IR annotation value
        IRAnnotationValueImpl annValue = this._annotation.GetFirst(true, false);

        // When this value is already the first selected one, nothing gets unselected and null is
        // returned, so re-selecting a value leaves the state unchanged.
        if (annValue != null && annValue != this)
          annValue.Select(false); //  Un-select the previously selected IR annotation value 
        else
          annValue = null;

        // Set only after the previous holder is unselected, so GetFirst above cannot return this
        // value as a competitor.
        _selected = selectFlag;

        // The caller receives the value that lost its selection, or null if there was none, for
        // example after switching from A to B it gets A.
        return annValue;
      }
      else
      {
        // Multiple-choice annotations, and any unselect request, change only this flag and
        // displace nothing.
        _selected = selectFlag;

        return null;
      }
    }
    #endregion

    #region Private Implementation

    /// <summary>
    /// Checks if the specified string consists of characters that are permitted within annotation content
    /// </summary>
    /// <param name="contentText">Text to ensure</param>
    /// <returns>Zero on success, otherwise negative on error</returns>
    public static int IsValidAnnotationContent(string contentText)
    {
      // Return codes: -1 for null or empty, -2 for whitespace only, -3 for markup characters, 0
      // for a valid string; CheckAnnotationContent maps each code to an exception.
      if (contentText == null || contentText.Length == 0)
        return -1;  //  null or empty string passed

      // Leading and trailing whitespace is accepted but ignored by the check, so "  a  " passes
      // while "   " returns -2.
      string trimmedCntText = contentText.Trim();
      if (trimmedCntText.Length == 0)
        return -2;  //  no "printable" characters

      // These three characters are refused because names and values are later written as XML
      // element text.
      if (trimmedCntText.IndexOf('<') >= 0 || trimmedCntText.IndexOf('>') >= 0 || trimmedCntText.IndexOf('&') >= 0)
        return -3;  //  text contains invalid characters

      return 0; //  success
    }

    /// <summary>
    /// Checks if the specified string consists of characters that are permitted within annotation content
    /// </summary>
    /// <param name="contentText">Text to ensure</param>
    /// <exception cref="ArgumentNullException">Passed text is <c>null</c> or empty</exception>
    /// <exception cref="ArgumentException">Passed text consists only of space characters/blanks</exception>
    /// <exception cref="ArgumentException">Invalid text (contains any of characters {'<', '>', '&'})</exception>
    public static void CheckAnnotationContent(string contentText)
    {
      // Any unexpected code lands in the default branch and gets a generic ArgumentException.
      int chkRes = IsValidAnnotationContent(contentText);

      switch (chkRes)
      {
        default:
          throw new ArgumentException("Invalid annotation content");

        case -1:
          // A null or empty string both come out as ArgumentNullException, not ArgumentException.
          throw new ArgumentNullException();

        case -2:
          throw new ArgumentException("Neither IR annotation nor IR annotation value can consist only of spaces/blanks");

        case -3:
          throw new ArgumentException("Neither IR annotation nor IR annotation value are permitted to have any of the following characters: '<', '>', '&'");

        case 0: //  SUCCESS; no check needed
          break;
      }
    }

    /// <summary>
    /// Ensures that this annotation value isn't destroyed
    /// </summary>
    /// <exception cref="InvalidOperationException"><see cref="IsOrphan"/> returns <c>true</c></exception>
    private void CheckValidity()
    {
      // Every member that touches _annotation depends on this guard to avoid a null dereference
      // once the value has been unlinked.
      if (IsOrphan)
        throw new InvalidOperationException("Invalid IRAnnotationValue state: Either IR annotation value or IR annotation object itself was deleted");
    }

    #endregion
  }
}
