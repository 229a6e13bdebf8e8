/*
 * Defines the measurement model tree and several flat data carriers. A Measurement owns lazily
 * created lists of headers, voice notes, text notes and tests, and each MeasurementHeader owns a
 * lazily created list of MeasurementDetail items. These child lists are excluded from Catel
 * serialization, so after an object is restored they are filled again through the Add methods or
 * the lists themselves. Measurement, MeasurementHeader and MeasurementDetail share one DataStatus
 * rule: once an object is New, a later Modified does not replace that status. The remaining
 * classes are plain property bags with no behavior of their own.
 */
using ZenmeRex.Base.Default;
using System;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    
    /// <summary>
    /// Root of a measurement: its own dates, group and equipment ids, plus four child collections.
    /// The child lists have no setters, so each instance keeps one list object for its lifetime and
    /// callers can only add to or edit it.
    /// </summary>
    public class Measurement:ZenmeRexSavableModelBase,IMeasurement
    {
        public DateTime DateCreated { get; set; }        
        public DateTime DateModified { get; set; }

		/// <summary>
		/// HasError, Error and HasEquipment are not written by the Catel serializer, so they carry
		/// in-memory state only.
		/// </summary>
		[Catel.Runtime.Serialization.ExcludeFromSerialization]
		public bool HasError { get; set; }
		[Catel.Runtime.Serialization.ExcludeFromSerialization]
        public string Error { get; set; }       
		[Catel.Runtime.Serialization.ExcludeFromSerialization]
        public bool HasEquipment { get; set; }
        public string MeasGroupId { get; set; }  
        
        #region Child Data Reconstruction
        /// <summary>
        /// Appends each voice note in order with no check for duplicates or nulls, and returns the
        /// list's total count afterwards, not the number added: with 2 notes already present,
        /// adding 3 returns 5. A null source throws NullReferenceException at the foreach.
        /// </summary>
        private int AddData(IEnumerable<IVoiceNote> source)
        {
            foreach (IVoiceNote voiceNote in source)
            {
                this.VoiceNotes.Add(voiceNote);
            }

            return VoiceNotes.Count;
        }

        /// <summary>
        /// Same pattern as the voice note overload: appends every text note and returns the new
        /// total of TextNotes.
        /// </summary>
        private int AddData(IEnumerable<ITextNote> source)
        {
            foreach (ITextNote note in source)
            {
                this.TextNotes.Add(note);
            }

            return TextNotes.Count;
        }


        /// <summary>
        /// Appends through the MeasurementHeaders getter, which creates the list on first use, and
        /// returns the total header count.
        /// </summary>
        private int AddData(IEnumerable<IMeasurementHeader> source)
        {
            foreach (IMeasurementHeader mHeader in source)
            {
                MeasurementHeaders.Add(mHeader);
            }

            return MeasurementHeaders.Count;
        }

        /// <summary>
        /// Appends tests and returns the total of MeasurementTests.
        /// </summary>
        private int AddData(IEnumerable<IMeasurementTest> source)
        {
            foreach (IMeasurementTest test in source)
            {
                MeasurementTests.Add(test);
            }

            return MeasurementTests.Count;
        }

        /// <summary>
        /// Stays null until MeasurementHeaders is first read; the getter then creates an empty List
        /// and keeps returning that same instance.
        /// </summary>
        private IList<IMeasurementHeader> _measurementHeaders;
        [Catel.Runtime.Serialization.ExcludeFromSerialization]
        public IList<IMeasurementHeader> MeasurementHeaders
        {
            get
            {
                if (_measurementHeaders == null) _measurementHeaders = new List<IMeasurementHeader>();
                return _measurementHeaders;
            }            
        }
        /// <summary>
        /// Reads through the getter, so on a new Measurement the count creates the empty list and
        /// returns 0 instead of failing on null.
        /// </summary>
        public int MeasurementHeaderCount => MeasurementHeaders.Count;

        private IList<IVoiceNote> _voiceNotes;
		[Catel.Runtime.Serialization.ExcludeFromSerialization]
		public IList<IVoiceNote> VoiceNotes
        {
            // The null-coalescing assignment creates the list once on first access, the same lazy
            // rule as MeasurementHeaders.
            get { return _voiceNotes ?? (_voiceNotes = new List<IVoiceNote>()); }
        }

        public int VoiceNotesCount => VoiceNotes.Count;
        private IList<ITextNote> _textNotes;
		[Catel.Runtime.Serialization.ExcludeFromSerialization]
		public IList<ITextNote> TextNotes
        {
            get { return _textNotes ?? (_textNotes = new List<ITextNote>()); }
        }

        public int TextNotesCount => TextNotes.Count;
        private IList<IMeasurementTest> _measurementTests;
		[Catel.Runtime.Serialization.ExcludeFromSerialization]
		public IList<IMeasurementTest> MeasurementTests
        {
            get { return _measurementTests ?? (_measurementTests = new List<IMeasurementTest>()); }
        }

        /// <summary>
        /// Add Voice Note List
        /// </summary>
        public int AddVoiceNotes(IEnumerable<IVoiceNote> list) => AddData(list);

        /// <summary>
        /// Each public Add method forwards to the private AddData overload whose element type
        /// matches, chosen at compile time, so the result is that collection's new total count.
        /// </summary>
        public int AddTextNote(IEnumerable<ITextNote> list) => AddData(list);

        public int AddMeasurementHeaders(IEnumerable<IMeasurementHeader> list) => AddData(list);

        public int AddMeasurementTests(IEnumerable<IMeasurementTest> list) => AddData(list);

        #endregion

        public string EquipmentId { get; set; }       
        public string OrganizationId { get; set; }
        public string ObjectStatusId { get; set; }
        public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }
        /// <summary>
        /// Written only by the DataStatus setter, so the New-preserving rule below applies to every
        /// change made through the property.
        /// </summary>
        private LocalDataStatus _dataStatus;
        public LocalDataStatus DataStatus
        {
            get
            {
                return _dataStatus;
            }
            set
            {
                // An object that is New and then edited keeps New: New then set Modified stays
                // New, while Modified then set New becomes New. Any other combination stores the
                // value as given.
                if (value == LocalDataStatus.Modified && _dataStatus == LocalDataStatus.New)
                {
                    value = LocalDataStatus.New;
                }
                _dataStatus = value;
            }
        }

		public bool IsSyncronizedWithCloud { get; set; }

		/// <summary>
		/// Starts each Measurement as not synchronized with the cloud; the child lists are still
		/// created only when first read.
		/// </summary>
		public Measurement()
		{
            IsSyncronizedWithCloud = false;
		}
	}

    /// <summary>
    /// Header within Measurement.MeasurementHeaders, holding ids for type, capture mode, test, work
    /// order, test point, device, group and asset, plus a lazily created MeasurementDetails list.
    /// </summary>
    public class MeasurementHeader : ZenmeRexSavableModelBase,IMeasurementHeader
    {
        #region Mapped Properties

        /// <summary>
        /// Properties marked IncludeInSerialization are written by the Catel serializer;
        /// MeasurementType below is excluded, so MeasTypeId is written but the IMeasurementType
        /// object is not.
        /// </summary>
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string MeasHeaderId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string MeasTypeId { get; set; }
        [Catel.Runtime.Serialization.ExcludeFromSerialization]
        public IMeasurementType MeasurementType { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string UserAccountId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public DateTime CaptureDate { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string CaptureModeId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string MeasTestId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string WorkOrderId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string TestPointId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string DeviceId { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string MeasGroupId { get; set; }
        /// <summary>
        /// Nullable, so a header may carry no phase number at all; readers must treat null apart
        /// from 0.
        /// </summary>
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public short? PhaseNum { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public DateTime CreatedDate { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public DateTime ModifiedDate { get; set; }
        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string AssetId { get; set; }


        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string AssetDescription { get; set; }

        [Catel.Runtime.Serialization.IncludeInSerialization]
        public string AssetContainerDescription { get; set; }


        #endregion

        #region Child Reconstruction
        /// <summary>
        /// Appends each detail to MeasurementDetails and returns the list's total count afterwards;
        /// duplicates are not checked and a null source throws NullReferenceException.
        /// </summary>
        private int AddData(IEnumerable<IMeasurementDetail> source)
        {
            foreach (IMeasurementDetail mDetail in source)
            {
                MeasurementDetails.Add(mDetail);
            }

            return MeasurementDetails.Count;
        }

        #endregion

        #region Model-Only properties

        /// <summary>
        /// Created empty on first read and never replaced; because the list is excluded from
        /// serialization, a restored header starts with no details.
        /// </summary>
        private IList<IMeasurementDetail> _measurementDetails;
        [Catel.Runtime.Serialization.ExcludeFromSerialization]
        public IList<IMeasurementDetail> MeasurementDetails
        {
            get
            {
                if (_measurementDetails == null) _measurementDetails = new List<IMeasurementDetail>();
                return _measurementDetails;
            }
        }

        /// <summary>
        /// Plain settable value, not computed from MeasurementDetails, so it keeps whatever a
        /// caller last assigned even after AddMeasurementDetails changes the list.
        /// </summary>
        public int MeasurementDetailCount { get; set; }
        public string ObjectStatusId { get; set; }
        public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }

        private LocalDataStatus _dataStatus;
        public LocalDataStatus DataStatus
        {
            get
            {
                return _dataStatus;
            }
            set
            {
                // Same rule as Measurement.DataStatus: Modified cannot replace New.
                if (value == LocalDataStatus.Modified && _dataStatus == LocalDataStatus.New)
                {
                    value = LocalDataStatus.New;
                }
                _dataStatus = value;
            }
        }



        #endregion

        /// <summary>
        /// Returns the new total detail count, not the number of items in list.
        /// </summary>
        public int AddMeasurementDetails(IEnumerable<IMeasurementDetail> list) => AddData(list);
    }

	/// <summary>
	/// Flat carrier of measurement summary values: dates, group, type and detail ids, file name and
	/// paths, asset and container names, model name and two values of Utils types. It has no logic,
	/// so every value is exactly what the filler assigned.
	/// </summary>
	public class MeasurementBaseData:IMeasurementBaseData
	{
		public MeasurementBaseData()
		{

		}

		public DateTime DateCaptured { get; set; }

		public DateTime DateModified { get; set; }

		public string MeasurementGroupId { get; set; }

		public string MeasurementTypeId { get; set; }

		public string MeasurementDetailId { get; set; }

		public string MeasurementFileName { get; set; }

		public string MeasurementAssetName { get; set; }

		public string MeasurementContainerPath { get; set; }
		public Utils.MeasurementTypeVariants MeasurementType { get; set; }
		public string ModelName { get; set; }
		public Utils.FcCloudMeasurement FcCloudMeasurement { get; set; }
        public string MeasFilePath { get; set; }
		public string MeasurementAssetId { get; set; }
		public string MeasurementAssetDescription { get; set; }
		public string MeasAssetContainerId { get; set; }
		public string MeasAssetContainerDescription { get; set; }

	}

	/// <summary>
	/// Leaf of the measurement tree, one per item in MeasurementHeader.MeasurementDetails, carrying
	/// file paths and hashes, values, upload state and asset descriptions.
	/// </summary>
	public class MeasurementDetail:ZenmeRexSavableModelBase,IMeasurementDetail
    {
		#region Mapped Properties

		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string MeasDetailId { get; set; }

		[Catel.Runtime.Serialization.IncludeInSerialization]
        public string MeasHeaderId { get; set; }
        /// <summary>
        /// Properties without a serialization attribute are left to the serializer's default rules
        /// instead of being forced in or out.
        /// </summary>
        public string MeasFilePath { get; set; }
        public string OriginalFileName { get; set; }
        public string Severity { get; set; }
        public string Comments { get; set; }
        [Catel.Runtime.Serialization.ExcludeFromSerialization]
        public bool HasError { get; set; }
        [Catel.Runtime.Serialization.ExcludeFromSerialization]	
        public string Error { get; set; }
        /// <summary>
        /// The preview image is excluded from serialization together with HasError and Error, so it
        /// exists only in memory.
        /// </summary>
        [Catel.Runtime.Serialization.ExcludeFromSerialization]		
        public System.Windows.Media.Imaging.BitmapSource Preview { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string MeasurementMagnitudeId { get; set; }

		[Catel.Runtime.Serialization.IncludeInSerialization]
		public DateTime CaptureDate { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string AggregationTypeId { get; set; }
		/// <summary>
		/// MeasValue and MeasDisplayValue are nullable, so a detail can exist without a value and
		/// consumers must check for null.
		/// </summary>
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public double? MeasValue { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public double? MeasDisplayValue { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string MetaData { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string MeasFile { get; set; }
        public string MeasFileHash { get; set; }
        /// <summary>
        /// IsS3UploadRequired and UploadRetryCount carry no serialization attribute and no logic
        /// here; they hold only what callers assign.
        /// </summary>
        public bool IsS3UploadRequired { get; set; }

        public int UploadRetryCount { get; set; }

		public string OriginalFileHash { get; set; }

		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string AnnotMeasFile { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public DateTime CreatedDate { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public DateTime ModifiedDate { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string ObjectStatusId { get; set; }

		#endregion

		#region Model-Only Properties

		public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }
        private LocalDataStatus _dataStatus;
        public LocalDataStatus DataStatus
        {
            get
            {
                return _dataStatus;
            }
            set
            {
                // Modified cannot replace New, the same rule as on Measurement and
                // MeasurementHeader.
                if (value == LocalDataStatus.Modified && _dataStatus == LocalDataStatus.New)
                {
                    value = LocalDataStatus.New;
                }
                _dataStatus = value;
            }
        }

		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string AssetId { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string AssetDescription { get; set; }
		[Catel.Runtime.Serialization.IncludeInSerialization]
		public string AssetContainerDescription { get; set; }

		/// <summary>
		/// Model-only values with no serialization attribute: the selection state, and MaxMeasValue
		/// and MinMeasValue, which nothing in this class derives from MeasValue.
		/// </summary>
		public bool IsSelected { get; set; }

		public double? MaxMeasValue { get; set; }

		public double? MinMeasValue { get; set; }

		public string DeviceType { get; set; }
		public string ModelName { get; set; }
		public Utils.FcCloudMeasurement FcCloudMeasurement { get; set; }

        #endregion
    }

	/// <summary>
	/// Minimal view of a detail, holding only its id, ObjectStatus and OriginalFileHash.
	/// </summary>
	public class MeasurementDetailHashData : IMeasurementDetailHashData
	{

		public string MeasDetailId{ get; set; }

		public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }

		public string OriginalFileHash { get; set; }

		public MeasurementDetailHashData()
		{ 

		}
	}

	/// <summary>
	/// Flat set of the ids linking a group, header and detail, with the object status id, local
	/// status and type id; nothing here checks that the ids belong together.
	/// </summary>
	public class MeasurementHeirarchyIds : IMeasurementHeirarchyId
	{
		public MeasurementHeirarchyIds()
		{

		}
		public string MeasurementGroupId { get; set; }

		public string MeasurementHeaderId { get; set; }

		public string MeasurementDetailId { get; set; }

		public string ObjectStatusId { get; set; }

		public LocalDataStatus LocalDataStatus { get; set; }

		public string MeasurementTypeId { get; set; }
	}

	/// <summary>
	/// Plain values of one capture: a date, three double values and a severity string, with no
	/// derived fields.
	/// </summary>
	public class MeasurementProperties : IMeasurementProperties

	{
		public MeasurementProperties()
		{

		}
		public DateTime CaptureDate { get; set; }
		public double HotPoint { get; set; }
		public double ColdPoint { get; set; }
		public double CenterPoint { get; set; }
		public string Severity { get; set; }
	}
}
