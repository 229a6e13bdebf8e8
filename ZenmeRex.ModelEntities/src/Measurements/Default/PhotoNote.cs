/*
 * Photo note record tied by id to a measurement detail and group, with names, paths and dates.
 * Unlike TextNote and VoiceNote it does not derive from ZenmeRexSavableModelBase, so its only
 * behavior is the DataStatus rule.
 */
using ZenmeRex.Base.Default;
using System;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class PhotoNote: IPhotoNote
    {
        public string PhotoNoteId { get; set; }
        public string MeasurementDetailId { get; set; }
        public string PhotoNoteName { get; set; }
        public string PhotoNotePath { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string MeasurementGroupId { get; set; }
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
                // Keeps New when Modified is assigned, so a photo note that is still New stays New
                // after edits.
                if (value == LocalDataStatus.Modified && _dataStatus == LocalDataStatus.New)
                {
                    value = LocalDataStatus.New;
                }
                _dataStatus = value;
            }
        }

        public string PhotoNoteRelativePath { get; set; }
    }
}
