/*
 * Represents one acoustic measurement group: ids for the user account, measurement type, device,
 * header and asset, one measurement detail, and three note lists. Each note list is created on the
 * first read of its property, so the getter never returns null and its count reads 0 before
 * anything is added. The public Add methods pass the incoming sequence to one of three private
 * AddData overloads, chosen by element type. Each overload appends the items and returns the new
 * total. Dispose only passes on to the detail.
 */
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.ModelEntities.BaseMeasurementData.Default;
using ZenmeRex.ModelEntities.Measurements;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementGroup : BaseMeasurementGroup, IAcousticMeasurementGroup
    {
        public string UserAccountId { get; set; }

        public IMeasurementType MeasurementType { get; set; }

        public string MeasTypeId { get; set; }

        public string DeviceId { get; set; }

        public IAcousticMeasurementDetail AcousticMeasurementDetail { get; set; }

        public string MeasurementHeaderId { get; set; }

        //Shared between entites
        public IList<IVoiceNote> VoiceNotes
        {
            get
            {
                // The ?? with assignment builds the list once and reuses it on later reads. With
                // no setter, items enter through this list or the Add methods.
                return _voiceNotes ?? (_voiceNotes = new List<IVoiceNote>());
            }
        }

        /// <summary>
        /// Reading the count also creates the empty list if it does not yet exist.
        /// </summary>
        public int VoiceNotesCount => VoiceNotes.Count;

        public IList<ITextNote> TextNotes
        {
            get
            {
                return _textNotes ?? (_textNotes = new List<ITextNote>());
            }
        }

        public int TextNotesCount => TextNotes.Count;

        public IList<IPhotoNote> PhotoNotes
        {
            get
            {
                return _photoNotes ?? (_photoNotes = new List<IPhotoNote>());
            }
        }

        public int PhotoNotesCount => PhotoNotes.Count;

        public string AssetId { get; set; }

        public string AssetDescription { get; set; }

        public string AssetContainerDescription { get; set; }

        private IList<IVoiceNote> _voiceNotes;
        private IList<ITextNote> _textNotes;
        private IList<IPhotoNote> _photoNotes;

        /// <summary>
        /// Returns the total count after appending, not the number added: with 2 notes present and
        /// 3 passed in, the result is 5.
        /// </summary>
        public int AddVoiceNotes(IEnumerable<IVoiceNote> list)
        {
            return AddData(list);
        }

        public int AddTextNote(IEnumerable<ITextNote> list)
        {
            return AddData(list);
        }

        public int AddPhotoNote(IEnumerable<IPhotoNote> list)
        {
            return AddData(list);
        }

        /// <summary>
        /// Items are appended in the order the sequence yields them, with duplicates and nulls
        /// included. A null sequence throws as soon as foreach starts.
        /// </summary>
        private int AddData(IEnumerable<IVoiceNote> source)
        {
            foreach (IVoiceNote sourceItem in source)
            {
                VoiceNotes.Add(sourceItem);
            }

            return VoiceNotes.Count;
        }

        private int AddData(IEnumerable<ITextNote> source)
        {
            foreach (ITextNote sourceItem in source)
            {
                TextNotes.Add(sourceItem);
            }

            return TextNotes.Count;
        }

        private int AddData(IEnumerable<IPhotoNote> source)
        {
            foreach (IPhotoNote sourceItem in source)
            {
                PhotoNotes.Add(sourceItem);
            }

            return PhotoNotes.Count;
        }

        #region IDisposable Implementation

        /// <summary>
        /// Only the detail is disposed here; the three note lists keep their items.
        /// </summary>
        public void Dispose()
        {
            AcousticMeasurementDetail?.Dispose();
        }
        #endregion
    }
}
