/*
 * Keeps seven named string properties, each keyed by a fixed GUID, and stores them as named text
 * segments through an IS2Loader. Values are cached per instance: reading loads the segment on
 * first access, setting only changes the cache, and PrepareForSave writes the cache back to the
 * file. Deleting removes the segment at once. The cache is copied on first use from a static
 * template in the same index order, so a GUID's position in the template also locates it in the
 * copy.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Selmetra.Thermography.IRAccess;
using Selmetra.Thermography.IRData;
using Selmetra.Thermography.IS2;

namespace Selmetra.Thermography.IRAccess1
{
    internal class PrivatePropertiesContainer : IPrivatePropertiesContainer
    {
        protected static readonly Guid ImageHeaderGuid;
        protected static readonly Guid _aGuid;
        protected static readonly Guid _cGuid;
        protected static readonly Guid _rGuid;
        protected static readonly Guid _annOldGuid;
        protected static readonly Guid GraphConfigurationGuid;
        protected static readonly Guid _presentationSettingsGuid;
        /// <summary>
        /// The static constructor fills this template. After that it is only read, as the source of
        /// each instance's copy and for GUID lookups; its value slots stay null.
        /// </summary>
        private static readonly KnownPrivateProperty[] _knownProperties = new KnownPrivateProperty[] { new KnownPrivateProperty(), new KnownPrivateProperty(), new KnownPrivateProperty(), new KnownPrivateProperty(), new KnownPrivateProperty(), new KnownPrivateProperty(), new KnownPrivateProperty() };
        protected Selmetra.Thermography.IS2.IS2Loader _loader;
        /// <summary>
        /// Per-instance cache, null until first access. In a value slot, null means not loaded or
        /// set, an empty string means absent or cleared (its segment is deleted on save), and any
        /// other text is written on save.
        /// </summary>
        private KnownPrivateProperty[] _privateProperties;

        static PrivatePropertiesContainer()
        {
            Guid guid = new Guid("{A1A8F6E9-7F79-4463-85E7-E957A19662F8}");
            _cGuid = guid;
            guid = new Guid("{4F0A615D-D113-460F-8F0F-15E86AD808B9}");
            ImageHeaderGuid = guid;
            guid = new Guid("{C3847FA3-8A36-4E24-BF4F-AC4F70A0F1AC}");
            _rGuid = guid;
            guid = new Guid("{1B020FBC-437C-42C2-A1A7-33D0FBA9BFB2}");
            _aGuid = guid;
            guid = new Guid("{937D797C-95D5-4D03-AB41-0057B6E54C29}");
            _annOldGuid = guid;
            guid = new Guid("{0A7A7980-2B57-4d91-82D2-584EB2A8BD0F}");
            GraphConfigurationGuid = guid;
            guid = new Guid("{FA74C14D-1763-41d7-B0F8-F38B015CF398}");
            _presentationSettingsGuid = guid;
            // GetGuidPropertyIndex searches in this index order, and the per-instance copy keeps
            // it; only ReferenceImages (index 2) is flagged as not exposed as public.
            _knownProperties[0]._propertyGuid = _cGuid;
            _knownProperties[0]._exposedAsPublic = true;
            _knownProperties[0]._propertyName = "Comments";
            _knownProperties[0]._propertyValue = null;
            _knownProperties[1]._propertyGuid = ImageHeaderGuid;
            _knownProperties[1]._exposedAsPublic = true;
            _knownProperties[1]._propertyName = "ImageHeader";
            _knownProperties[1]._propertyValue = null;
            _knownProperties[2]._propertyGuid = _rGuid;
            _knownProperties[2]._exposedAsPublic = false;
            _knownProperties[2]._propertyName = "ReferenceImages";
            _knownProperties[2]._propertyValue = null;
            _knownProperties[3]._propertyGuid = _aGuid;
            _knownProperties[3]._exposedAsPublic = true;
            _knownProperties[3]._propertyName = "UserAnnotations";
            _knownProperties[3]._propertyValue = null;
            _knownProperties[4]._propertyGuid = GraphConfigurationGuid;
            _knownProperties[4]._exposedAsPublic = true;
            _knownProperties[4]._propertyName = "GraphConfiguration";
            _knownProperties[4]._propertyValue = null;
            _knownProperties[5]._propertyGuid = _presentationSettingsGuid;
            _knownProperties[5]._exposedAsPublic = true;
            _knownProperties[5]._propertyName = "PresentationSettings";
            _knownProperties[5]._propertyValue = null;
            _knownProperties[6]._propertyGuid = _annOldGuid;
            _knownProperties[6]._exposedAsPublic = true;
            _knownProperties[6]._propertyName = "UserAnnotations_Converted";
            _knownProperties[6]._propertyValue = null;
        }

        /// <summary>
        /// The loader is stored for later segment access, and no segment is read here.
        /// </summary>
        protected PrivatePropertiesContainer(Selmetra.Thermography.IS2.IS2Loader loader)
        {
            this._loader = loader;
            this._privateProperties = null;
        }

        private void AllocatePrivateProperties()
        {
            if (this._privateProperties == null)
            {
                // KnownPrivateProperty is a struct, so Array.Copy copies each entry's fields, and
                // writes to this instance's value slots leave the static template untouched.
                this._privateProperties = new KnownPrivateProperty[_knownProperties.Length];
                int length = _knownProperties.Length;
                KnownPrivateProperty[] destinationArray = this._privateProperties;
                Array.Copy(_knownProperties, destinationArray, length);
                GC.KeepAlive(this);
            }
        }

        public virtual void DeletePrivateProperty(Guid propertyGuid)
        {
            this.DeletePrivatePropertyInternal(propertyGuid, true);
        }

        protected void DeletePrivatePropertyInternal(Guid propertyGuid, bool internalCaller)
        {
            // The template gives the same index as the per-instance copy, and the lookup works
            // before the copy exists.
            int guidPropertyIndex = GetGuidPropertyIndex(_knownProperties, propertyGuid);
            if (guidPropertyIndex < 0)
            {
                throw new ArgumentException();
            }
            this.AllocatePrivateProperties();
            // The public methods pass true, so this check applies only to callers that pass false;
            // for them, every entry except ReferenceImages is refused with
            // InvalidOperationException.
            if (!internalCaller && this._privateProperties[guidPropertyIndex]._exposedAsPublic)
            {
                throw new InvalidOperationException();
            }
            // The cache slot is set to null, not empty, so a later read reloads from the file and
            // PrepareForSave skips this slot.
            this._privateProperties[guidPropertyIndex]._propertyValue = null;
            DeleteNamedTextSegment(this._loader, this._privateProperties[guidPropertyIndex]._propertyName);
            GC.KeepAlive(this);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        protected static bool DeleteNamedTextSegment(Selmetra.Thermography.IS2.IS2Loader loader, string segmentName)
        {
            // A null or empty name returns false without touching the loader.
            if (string.IsNullOrEmpty(segmentName))
            {
                return false;
            }
            int index = loader.FindNamedTextSegment(segmentName);
            if (index < 0)
            {
                return false;
            }
            // Because && short-circuits, the delete is tried a second time only when the first
            // attempt returns nonzero, and false comes back only if both attempts return nonzero.
            if ((loader.DeleteSegment(loader.GetTextDataSegment(index)) != 0) && (loader.DeleteSegment(loader.GetTextDataSegment(index)) != 0))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Does nothing here; it is virtual so derived containers can act once saving is done.
        /// </summary>
        internal virtual void DoAfterSaveProcessing()
        {
        }

        public virtual string GetPrivateProperty(Guid propertyGuid) => 
            this.GetPrivatePropertyInternal(propertyGuid, true);

        /// <summary>
        /// Returns an existing segment with this name if one is found; otherwise it returns null,
        /// or adds and names a new text segment when createIfNotExists is true.
        /// </summary>
        protected static Selmetra.Thermography.IRData.IStringProperty CreateOrGetPropertySegment(Selmetra.Thermography.IS2.IS2Loader loader, string segmentName, bool createIfNotExists)
        {
            int idx = 0;
            int index = loader.FindNamedTextSegment(segmentName);
            if (index >= 0)
            {
                return loader.GetTextDataSegment(index);
            }
            if (!createIfNotExists)
            {
                return null;
            }
            TextDataSegment segment = loader.AddTextDataSegment(SegmentType.SEGMENT_TEXT, ref idx);
            if (segment == null)
            {
                throw new IRAccessLibException();
            }
            if (segment.SetPropertyName(segmentName) != 0)
            {
                // The new segment is removed before throwing, so a failed naming leaves no unnamed
                // segment behind.
                loader.DeleteSegment(segment);
                throw new IRAccessLibException();
            }
            return segment;
        }

        private static int GetGuidPropertyIndex(KnownPrivateProperty[] propContainer, Guid propertyGuid)
        {
            for (int i = 0; i < propContainer.Length; i++)
            {
                if (propContainer[i]._propertyGuid == propertyGuid)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Walks the cache in table order and leaves alone any slot that is still null, since it
        /// was never read or set. If a write fails, IRAccessLibException is thrown, and slots
        /// written before it stay written.
        /// </summary>
        internal virtual void PrepareForSave(bool persistingToDisk)
        {
            int index = 0;
            KnownPrivateProperty[] privateProperties = this._privateProperties;
            if (privateProperties != null)
            {
                for (index = 0; index < privateProperties.Length; index++)
                {
                    string s = privateProperties[index]._propertyValue;
                    if (s != null)
                    {
                        // Example: SetPrivateProperty(guid, null) stores "", so this branch
                        // removes the segment; if no such segment exists, DeleteNamedTextSegment
                        // simply returns false.
                        if (string.IsNullOrEmpty(s))
                        {
                            DeleteNamedTextSegment(this._loader, this._privateProperties[index]._propertyName);
                        }
                        else if (CreateOrGetPropertySegment(this._loader, this._privateProperties[index]._propertyName, true).SetPropertyValue(s) != 0)
                        {
                            throw new IRAccessLibException();
                        }
                    }
                }
                GC.KeepAlive(this);
            }
        }

        protected string GetPrivatePropertyInternal(Guid propertyGuid, bool internalCaller)
        {
            int guidPropertyIndex = GetGuidPropertyIndex(_knownProperties, propertyGuid);
            if (guidPropertyIndex < 0)
            {
                throw new ArgumentException();
            }
            this.AllocatePrivateProperties();
            if (!internalCaller && this._privateProperties[guidPropertyIndex]._exposedAsPublic)
            {
                throw new InvalidOperationException();
            }
            // On first access a null slot triggers a read from the file; if no segment exists or
            // it yields null, "" is cached so later reads skip the loader.
            string propertyValue = this._privateProperties[guidPropertyIndex]._propertyValue;
            if (propertyValue == null)
            {
                Selmetra.Thermography.IRData.IStringProperty property = CreateOrGetPropertySegment(this._loader, this._privateProperties[guidPropertyIndex]._propertyName, false);
                if (property != null)
                {
                    this._privateProperties[guidPropertyIndex]._propertyValue = property.GetPropertyValue();
                }
                propertyValue = this._privateProperties[guidPropertyIndex]._propertyValue;
                if (propertyValue == null)
                {
                    this._privateProperties[guidPropertyIndex]._propertyValue = string.Empty;
                    propertyValue = string.Empty;
                }
            }
            return propertyValue;
        }

        public virtual void SetPrivateProperty(Guid propertyGuid, string propertyValue)
        {
            this.SetPrivatePropertyInternal(propertyGuid, propertyValue, true);
        }

        protected void SetPrivatePropertyInternal(Guid propertyGuid, string propertyValue, bool internalCaller)
        {
            int guidPropertyIndex = GetGuidPropertyIndex(_knownProperties, propertyGuid);
            if (guidPropertyIndex < 0)
            {
                throw new ArgumentException();
            }
            // Values longer than 65535 characters (ushort.MaxValue) are refused before anything is
            // cached; null and empty values pass.
            if (!string.IsNullOrEmpty(propertyValue) && (propertyValue.Length > ushort.MaxValue))
            {
                throw new ArgumentException();
            }
            this.AllocatePrivateProperties();
            if (!internalCaller && this._privateProperties[guidPropertyIndex]._exposedAsPublic)
            {
                throw new InvalidOperationException();
            }
            // Null becomes "", which marks the property for deletion at the next PrepareForSave;
            // nothing reaches the loader until then.
            this._privateProperties[guidPropertyIndex]._propertyValue = string.IsNullOrEmpty(propertyValue) ? string.Empty : propertyValue;
            GC.KeepAlive(this);
        }

        /// <summary>
        /// One table row holds the GUID key, the segment name, the exposed-as-public flag and the
        /// cached value.
        /// </summary>
        private struct KnownPrivateProperty
        {
            public Guid _propertyGuid;
            public bool _exposedAsPublic;
            public string _propertyName;
            public string _propertyValue;
        }
    }
}
