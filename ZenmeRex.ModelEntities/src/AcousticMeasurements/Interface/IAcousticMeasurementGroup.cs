/*
 * Groups one acoustic measurement detail with the account, device, measurement type and asset it
 * belongs to, and exposes voice, text and photo notes as lists with matching counts.
 */
using ZenmeRex.ModelEntities.BaseMeasurementData;
using ZenmeRex.ModelEntities.Measurements;
using System.Collections.Generic;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementGroup : IBaseMeasurementGroup, IZenmeRexBaseData, System.IDisposable
    {
        string UserAccountId { get; set; }
        IMeasurementType MeasurementType { get; set; }
        string MeasTypeId { get; set; }
        string DeviceId { get; set; }
        IAcousticMeasurementDetail AcousticMeasurementDetail { get; set; }
        string MeasurementHeaderId { get; set; }
        IList<IVoiceNote> VoiceNotes { get; }
        int VoiceNotesCount { get; }
        IList<ITextNote> TextNotes { get; }
        int TextNotesCount { get; }
        IList<IPhotoNote> PhotoNotes { get; }
        int PhotoNotesCount { get; }

        /// <summary>
        /// The note lists have no setter, so notes come in through these Add methods, each taking a
        /// batch and returning an int.
        /// </summary>
        int AddVoiceNotes(IEnumerable<IVoiceNote> list);
        int AddTextNote(IEnumerable<ITextNote> list);
        int AddPhotoNote(IEnumerable<IPhotoNote> list);
        string AssetId { get; set; }
        string AssetDescription { get; set; }
        string AssetContainerDescription { set; get; }
    }
}
