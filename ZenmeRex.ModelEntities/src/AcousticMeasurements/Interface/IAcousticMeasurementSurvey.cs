/*
 * Survey that a measurement detail belongs to: survey and measurement names, the survey date and a
 * sequence number.
 */
using System;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Interface
{
    public interface IAcousticMeasurementSurvey : IDisposable
    {
        string SurveyId { get; set; }
        string AcousticMeasurementDetailId { get; set; }
        string SurveyName { get; set; }
        string MeasurementName { get; set; }
        DateTime SurveyDate { get; set; }
        int SequenceNumber { get; set; }
    }
}
