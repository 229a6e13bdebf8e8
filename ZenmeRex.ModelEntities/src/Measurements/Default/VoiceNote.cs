/*
 * Voice note record linked to an object by ObjectId and ObjectType, with file name, local path,
 * duration and dates; unlike TextNote it has no DataStatus rule.
 */
using ZenmeRex.Base.Default;
using System;

namespace ZenmeRex.ModelEntities.Measurements.Default
{
    public class VoiceNote : ZenmeRexSavableModelBase, IVoiceNote
    {
        public string VoiceNoteId { get; set; }
        public string VoiceNoteName { get; set; }
        public string VoiceNoteFile { get; set; }
        public string LocalFilePath { get; set; }
        public int Duration { get; set; }
        public string ObjectId { get; set; }
        public string ObjectType { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public string ObjectStatusId { get; set; }
        public ZenmeRex.ModelEntities.ObjectStatus ObjectStatus { get; set; }

    }
}
