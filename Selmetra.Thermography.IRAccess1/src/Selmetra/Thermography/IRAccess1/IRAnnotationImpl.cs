/*
 * Holds one annotation of an annotation block: a validated name, a point or area type, and its
 * named values. The values sit in a SortedList keyed by value name with ordinal comparison, so
 * index order and iteration order follow ordinal key order. Selected and unselected values are
 * walked with first/next calls, and each GetNext continues from the cursor in _valueIterators that
 * the matching GetFirst or GetNext left. Once UnlinkFromAnnotationBlock clears the block link,
 * every member guarded by CheckValidity throws InvalidOperationException. Names and value names
 * must pass IsValidAnnotationContent before they are stored.
 */
using System;
using System.Collections.Generic;
using Selmetra.Thermography.IRAccess;
using System.Runtime.InteropServices;

namespace Selmetra.Thermography.IRAccess1
{
    internal class IRAnnotationImpl : IRAnnotation
    {
        private IR_ANNOTATION_TYPE _type;
        private String _name;
        private IRAnnotationsBlockObject _block; // link to an annotation block
        /// <summary>
        /// Because the comparer is ordinal, keys that differ only in case are distinct, and
        /// Values[i] is the value of the i-th key in ordinal order.
        /// </summary>
        private SortedList<String, IRAnnotationValueImpl> _values;
        /// <summary>
        /// Holds four cursors, one per iteration slot: 0 and 1 for the public selected and
        /// unselected calls, 2 and 3 for other callers. Each holds the index of the last match, or
        /// -1 after a scan found nothing.
        /// </summary>
        private int[] _valueIterators; // size is fixed (equals to the number of get/first/next methods
        
        // c-tor
        internal IRAnnotationImpl(IR_ANNOTATION_TYPE annotationType, String name, IRAnnotationsBlockObject block)
        {
            // Only point and area annotations are accepted; any other enum value is rejected
            // before any field is set.
            switch (annotationType)
            {
                case IR_ANNOTATION_TYPE.ANNOTATION_TYPE_IR_ANNOTATION_POINT:
                case IR_ANNOTATION_TYPE.ANNOTATION_TYPE_IR_ANNOTATION_AREA:
                    break; // OK

                default:
                    throw new ArgumentException("Invalid IR annotation type parameter");
            }

            if (block == null)
                throw new ArgumentNullException("IR annotation block == nullptr");

            // The name is validated before any field is assigned. A null or empty name throws
            // ArgumentNullException, and a blank name or one with markup characters throws
            // ArgumentException.
            CheckAnnotationContent(name); //throws exception
            _type = annotationType;
            _name = String.Copy(name);
            _block = block;

            _values = new SortedList<string, IRAnnotationValueImpl>(StringComparer.Ordinal);

            //setup iterators
            _valueIterators = new int[4];
            ResetFirstNextIterators();
        }

        /// <summary>
        /// Rescans the values from index 0 and leaves the chosen slot's cursor on the first value
        /// whose IsSelected equals selectFlag. Example: with values A (unselected) and B
        /// (selected), GetFirst(true, true) uses slot 0, skips A, stops at index 1 and returns B.
        /// If nothing matches, including when there are no values, the slot becomes -1 and null is
        /// returned, so a following GetNext on that slot throws.
        /// </summary>
        internal IRAnnotationValueImpl GetFirst([MarshalAs(UnmanagedType.U1)]Boolean selectFlag, [MarshalAs(UnmanagedType.U1)]Boolean childCall)
        {
            CheckValidity();

            int iterIdx = 0;
            IRAnnotationValueImpl firstValue = null;
            int idx;
            IList<IRAnnotationValueImpl> valuesVector = _values.Values;

            // A childCall of true maps to slot 0 (selected) or 1 (unselected), and false maps to
            // slot 2 or 3. The public and other iterations therefore keep separate cursors and do
            // not move each other's position.
            if (childCall)
            {
                iterIdx = !selectFlag ? 1 : 0;
            }
            else
            {
                iterIdx = (selectFlag == false) ? 3 : 2;
            }

            // The loop writes the cursor as it scans, so on break the cursor holds the index of
            // the returned value.
            for (_valueIterators[iterIdx] = 0, idx = _valueIterators[iterIdx]; idx < valuesVector.Count; _valueIterators[iterIdx]++, idx = _valueIterators[iterIdx])
            {
                firstValue = valuesVector[idx];
                if (firstValue != null && firstValue.IsSelected == selectFlag)
                    break;
                else
                    firstValue = null; //to indicate error
            }

            if (firstValue == null)
                _valueIterators[iterIdx] = -1;

            return firstValue;
        }

        /// <summary>
        /// Continues from the slot's cursor. It returns null when no further match exists, and
        /// throws if the cursor is -1.
        /// </summary>
        internal IRAnnotationValueImpl GetNext([MarshalAs(UnmanagedType.U1)]Boolean selectFlag, [MarshalAs(UnmanagedType.U1)]Boolean childCall)
        {
            CheckValidity();
          
            int iterIdx = 0;
            IRAnnotationValueImpl nextValue = null;
            int idx;
            IList<IRAnnotationValueImpl> valuesVector = _values.Values;

            if (childCall)
            {
                iterIdx = !selectFlag ? 1 : 0;
            }
            else
            {
                iterIdx = (selectFlag == false) ? 3 : 2;
            }

            // Example with 3 values: a cursor at 2 passes the test (2 < 3), the loop finds no
            // further entry, and the call returns null.
            if (_valueIterators[iterIdx] >= 0 && _valueIterators[iterIdx] < valuesVector.Count)
            {
                // The cursor moves past the previous match before scanning, so the same value is
                // never returned twice. Example: A selected, B unselected, C selected, slot 0 at 0
                // after GetFirst(true, true): the cursor moves to 1, B fails the test, and the
                // loop stops at 2 and returns C.
                _valueIterators[iterIdx]++;
                for (idx = _valueIterators[iterIdx]; idx < valuesVector.Count; _valueIterators[iterIdx]++, idx = _valueIterators[iterIdx])
                {
                    nextValue = valuesVector[idx];
                    if (nextValue != null && nextValue.IsSelected == selectFlag)
                        break;
                    else
                        nextValue = null; //to indicate error
                }

                // An exhausted scan parks the cursor at -1, so further GetNext calls on this slot
                // throw until GetFirst restarts it.
                if (nextValue == null)
                    _valueIterators[iterIdx] = -1;

                return nextValue;
            }

            throw new InvalidOperationException("Invalid IRAnnotation object state: Either 'GetFirst...' method wasn't called first or IR annotation values were deleted/renamed/added during the iteration.");
        }

        /// <summary>
        /// Re-keys a value whose name has changed. The same value object is removed under the old
        /// key and added under the new one, so its index moves to the new key's ordinal position.
        /// Null names throw ArgumentNullException, and an unknown old name throws
        /// KeyNotFoundException before the list is touched.
        /// </summary>
        internal void ReportRenamedAnnotationValue(String prevIRAnnotationValue, String newIRAnnotationValue)
        {
            CheckValidity();

            if (prevIRAnnotationValue != null && newIRAnnotationValue != null)
            {
                int idx = _values.IndexOfKey(prevIRAnnotationValue);
                IRAnnotationValueImpl firstValue;
                if (idx < 0)
                {
                    throw new KeyNotFoundException("Impossible to rename IR annotation value: IR annotation value '" +
                                              prevIRAnnotationValue + "' does not exist");
                }
               
                firstValue = _values.Values[idx];
                _values.RemoveAt(idx);
                _values.Add(newIRAnnotationValue, firstValue);
                
                ResetFirstNextIterators();
            }
            else
            {
                throw new ArgumentNullException("prevIRAnnotationValue == nullptr || newIRAnnotationValue == nullptr");
            }
        }

        /// <summary>
        /// After this call, IsOrphan returns true and every member that calls CheckValidity
        /// throws.
        /// </summary>
        internal void UnlinkFromAnnotationBlock()
        {
            _block = null;
        }

        #region IRAnnotation Members

        public virtual String Name
        {
            get
            {
                CheckValidity();

                String copy = String.Copy(_name);
                // Keeps this instance reachable until the copy is made; the same call follows
                // reads throughout the class.
                System.GC.KeepAlive(this);

                return copy;
            }

            set
            {
                CheckValidity();

                // A failed check is rewrapped as ArgumentException with the original as inner
                // exception. A null or empty name therefore also surfaces as ArgumentException
                // here, not ArgumentNullException.
                try
                {
                    CheckAnnotationContent(value);
                }
                catch(Exception e)
                {
                    throw new ArgumentException("Impossible to rename IR annotation: Invalid IR annotation name", e);
                }

                // A name the block already knows is rejected before the block is told of any
                // change.
                if (_block.GetAnnotationByName(value) != null)
                    throw new ArgumentException("Duplicate IR annotation names are not permitted within a single IR annotation block");

                String tmp = String.Copy(value);
                // The block is notified while _name still holds the old name, and _name changes
                // only after that call returns. If the block throws, the annotation keeps its old
                // name.
                _block.ReportRenamedAnnotation(_name, value);
                _name = tmp;
            }
        }

        public virtual IR_ANNOTATION_TYPE AnnotationType
        {
            get
            {
                CheckValidity();
                return _type;
            }
        }

        public virtual IRAnnotationsBlock AnnotationsBlock
        {
            get
            {
                CheckValidity();
                return _block;
            }
        }

        /// <summary>
        /// True once the annotation has been unlinked from its block.
        /// </summary>
        public virtual Boolean IsOrphan
        {
            [return: MarshalAs(UnmanagedType.U1)]            
            get
            {
                return (_block == null ? true : false);
            }
        }

        public virtual int ValuesCount
        {
            get
            {
                CheckValidity();

                int tmp = _values.Count;
                System.GC.KeepAlive(this);

                return tmp;
            }
        }

        /// <summary>
        /// Stops at the first selected value; an annotation with no values reports false.
        /// </summary>
        public virtual Boolean HasSelectedValues
        {
            [return: MarshalAs(UnmanagedType.U1)]            
            get
            {
                CheckValidity();

                int i;
                Boolean hasSelectedElements = false;
                IList<IRAnnotationValueImpl> valuesVector = _values.Values;
                
                for (i = 0; i < valuesVector.Count; i++)
                {
                    if (valuesVector[i].IsSelected)
                    {
                        hasSelectedElements = true;
                        break;
                    }
                }

                System.GC.KeepAlive(this);
                return hasSelectedElements;
            }
        }

        /// <summary>
        /// The index is a position in ordinal key order and is valid from 0 to ValuesCount - 1.
        /// With keys b and A, index 0 is A because uppercase letters sort before lowercase ones in
        /// ordinal order. Any other index throws IndexOutOfRangeException.
        /// </summary>
        public virtual IRAnnotationValue GetAnnotationValueByIndex(int idx)
        {
            CheckValidity();            

            if (idx >= 0 && idx < _values.Count)
            {
                IRAnnotationValueImpl tmp = _values.Values[idx];
                System.GC.KeepAlive(this);
                return tmp;
            }
            else
            {
                throw new IndexOutOfRangeException("Invalid IR annotation value index: " + idx);
            }
        }

        /// <summary>
        /// Uses an exact ordinal lookup, so Temp does not find temp. A missing name returns null,
        /// and a null name throws ArgumentNullException.
        /// </summary>
        public virtual IRAnnotationValue GetAnnotationValueByName(String irAnnotationValueName)
        {
            IRAnnotationValueImpl value = null;
            CheckValidity();

            if (irAnnotationValueName == null)
                throw new ArgumentNullException("irAnnotationValueName==null");

            value = null;

            if (_values.TryGetValue(irAnnotationValueName, out value) == false)
            {
                System.GC.KeepAlive(this);
                return null;
            }

            return value;
        }

        /// <summary>
        /// The public selected iteration uses slot 0, and GetNextSelectedValue continues it; the
        /// unselected pair below uses slot 1.
        /// </summary>
        public virtual IRAnnotationValue GetFirstSelectedValue()
        {
            return GetFirst(true, true);
        }

        public virtual IRAnnotationValue GetNextSelectedValue()
        {
            return GetNext(true, true);
        }

        public virtual IRAnnotationValue GetFirstUnselectedValue()
        {
            return GetFirst(false, true);
        }

        public virtual IRAnnotationValue GetNextUnselectedValue()
        {
            return GetNext(false, true);
        }

        /// <summary>
        /// Validates the name, adds a new value object under it, and only then selects it when
        /// appendAsSelected is set, so a failed add leaves nothing selected. SortedList.Add throws
        /// ArgumentException on an existing key, which is rethrown with a message about duplicates.
        /// Names that differ only in case count as different.
        /// </summary>
        public virtual IRAnnotationValue CreateAnnotationValue(String valueName, String checkedValue, [MarshalAs(UnmanagedType.U1)]Boolean appendAsSelected)
        {
            CheckValidity();

            CheckAnnotationContent(valueName); //throws if invalid

            IRAnnotationValueImpl valueObj = new IRAnnotationValueImpl(valueName, this, false);
            try
            {
                _values.Add(valueName, valueObj);
            }
            catch (ArgumentException)
            {
                throw new ArgumentException("Duplicate IR annotation values are not allowed within a single IRAnnotation object");
            }

            ResetFirstNextIterators();

            if (appendAsSelected)
            {
                valueObj.Select(true);
            }

            System.GC.KeepAlive(this);
            return valueObj;
        }

        /// <summary>
        /// Accepts only a value that is still linked and whose Annotation is this object. Anything
        /// else, including a same-named value from another annotation, throws ArgumentException.
        /// The deletion itself is then done by name through DeleteAnnotationValueByName.
        /// </summary>
        public virtual void DeleteAnnotationValue(IRAnnotationValue irAnnotationValue)
        {
            CheckValidity();
            
            if (irAnnotationValue == null)
                throw new ArgumentNullException("irAnnotationValue == nullptr");

            // The value must still be linked, and to this annotation.
            if (irAnnotationValue.IsOrphan == false && irAnnotationValue.Annotation == this)
            {
                if (DeleteAnnotationValueByName(irAnnotationValue.Value) == false)
                {
                    throw new ArgumentException("Failed to locate IR annotation value '" +
                            irAnnotationValue.Value + "'");
                }

                System.GC.KeepAlive(this);
            }
            else
            {
                throw new ArgumentException("IR Annotation value parameter is either invalid or belongs to a different IR annotation object");
            }
        }

        /// <summary>
        /// Returns false with no change when no value has that name. Otherwise the value is
        /// deselected, removed from the list under its own name and then unlinked, in that order,
        /// so the deselection happens while it is still attached to this annotation.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual Boolean DeleteAnnotationValueByName(String annotationValue)
        {
            CheckValidity();

            if (annotationValue == null)
                throw new ArgumentNullException("annotationValue == nullptr");

            IRAnnotationValue irValueObj = GetAnnotationValueByName(annotationValue);

            if (irValueObj == null)
            {
                return (false);
            }

            irValueObj.Select(false);
            _values.Remove(irValueObj.Value);

            ((IRAnnotationValueImpl)irValueObj).UnlinkFromAnnotation();

            ResetFirstNextIterators();

            return true;
        }

        /// <summary>
        /// Returns the number of values held before the call, which is 0 when the annotation has
        /// none.
        /// </summary>
        public virtual int DeleteAllAnnotationValues()
        {
            CheckValidity();

            IList<IRAnnotationValueImpl> valuesVector = _values.Values;
            int numValuesDeleted = _values.Count;
            // Each value is deselected and unlinked inside the loop, and the list is cleared only
            // afterwards. Values is a live view of the SortedList, and changing the list during
            // foreach would throw InvalidOperationException.
            foreach (IRAnnotationValueImpl valueObj in valuesVector)
            {
                valueObj.Select(false); //deselect all
                valueObj.UnlinkFromAnnotation();
            }

            _values.Clear();

            ResetFirstNextIterators();

            return (numValuesDeleted);
        }
       
        #endregion

        /// checks annotation content text
        /// returns 0 if the argument is valid
        /// returns -1 if parameter is null or empty
        /// returns -2 if parameter consists of blanks only
        /// returns -3 if parameter contains any of the characters '<', '>', '&'
        public static int IsValidAnnotationContent(String contentText)
        {
            if (contentText == null)
                return (-1);

            if (contentText.Length == 0)
                return (-1); //empty string is treated as invalid equally to null

            // The checks run on the trimmed text. Trim removes only whitespace, so a markup
            // character anywhere is still caught: " a&b " returns -3 and "   " returns -2.
            String strippedText = contentText.Trim();
            if (strippedText.Length == 0)
                return (-2);

            if (strippedText.IndexOf('<') >= 0 ||
                strippedText.IndexOf('>') >= 0 ||
                strippedText.IndexOf('&') >= 0)
            {
                return (-3);
            }
            
            return 0;
        }

        /// <summary>
        /// Checks if given text is valid or not
        /// </summary>
        /// <exception cref="ArgumentNullException">if content is Empty</exception>
        /// <exception cref="ArgumentException">if cotent is not valid</exception>
        public static void CheckAnnotationContent(String contentText)
        {
            int validationStatus = IsValidAnnotationContent(contentText);
            switch (validationStatus)
            {
                case 0:
                    //validation was successful
                    break;
                case -3:
                    throw new ArgumentException("Neither IR annotation nor IR annotation value are permitted to have any of the following characters: '<', '>', '&'");

                case -2:
                    throw new ArgumentException("Neither IR annotation nor IR annotation value can consist only of spaces/blanks");

                // The -1 code covers both null and the empty string, so an empty name throws
                // ArgumentNullException rather than ArgumentException.
                case -1:
                    throw new ArgumentNullException();
                default:
                    throw new ArgumentException("Invalid annotation content");
            }
        }

        /// <summary>
        /// Checks if currect object has become invalid and thus 
        /// rejects further calls
        /// </summary>
        private void CheckValidity()
        {
            // Only the block link is tested. IsOrphan does not call this method, so it stays
            // readable after unlinking.
            if (IsOrphan == true)
                throw new InvalidOperationException("Invalid IRAnnotation object state: No method/property calls are allowed on a deleted IR annotation object.");
        }

        //Mapping between FIRST/NEXT iterators and GetFirstSelected/GetNextSelected/GetFirstUnselected/GetNextUnselected API calss
        private int GetFirstNextIteratorIndex([MarshalAs(UnmanagedType.U1)]Boolean selectFlag, [MarshalAs(UnmanagedType.U1)]Boolean publicItfCall)
        {
            if (publicItfCall)
            {
                return (!selectFlag ? 1 : 0);
            }

            return (!selectFlag ? 3 : 2);
        }

        private void ResetFirstNextIterators()
        {
        }
    }
}
