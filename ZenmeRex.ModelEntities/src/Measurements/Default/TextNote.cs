/*
 * Text note record, linked to an object by ObjectId and ObjectType and to a measurement group and
 * detail, with author and date fields.
 */
using ZenmeRex.Base.Default;
using System;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class TextNote : ZenmeRexSavableModelBase, ITextNote
    {
        public string TextNoteId { get; set; }
        public string MeasurementGroupId { get; set; }
        public string TextTitle { get; set; }
        public string Note { get; set; }
        public string ObjectId { get; set; }
        public string ObjectType { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }              
        public string CreatedByName { get; set; }
        public DateTime ModifiedDate { get; set; }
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
                // A note that is still New keeps that status when set to Modified; every other
                // assignment is stored as given, for example Modified then set New becomes New.
                if (value == LocalDataStatus.Modified && _dataStatus == LocalDataStatus.New)
                {
                    value = LocalDataStatus.New;
                }
                _dataStatus = value;
            }
        }
        /// <summary>
        /// MeasurementDetailId is separate from ObjectId, and nothing here keeps the two
        /// consistent.
        /// </summary>
        public string MeasurementDetailId { get; set; }


    }
}
