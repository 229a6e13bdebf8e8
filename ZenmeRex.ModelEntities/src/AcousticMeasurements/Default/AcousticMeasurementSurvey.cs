/*
 * Survey entry tied to a measurement detail. It records the survey name, measurement name, survey
 * date and an integer sequence number; Dispose does nothing.
 */
using System;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementSurvey : IAcousticMeasurementSurvey
    {
        public string SurveyId { get; set; }

        public string AcousticMeasurementDetailId { get; set; }

        public string SurveyName { get; set; }
        public string MeasurementName { get; set; }

        public DateTime SurveyDate { get; set; }

        public int SequenceNumber { get; set; }

        public void Dispose()
        {
        }
    }
}
