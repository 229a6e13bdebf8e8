/*
 * Named, versioned profile that owns one settings object. Disposing the profile cascades into
 * those settings, which in turn dispose and empty their child lists.
 */
using System;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;

namespace ZenmeRex.ModelEntities.AcousticMeasurements.Default
{
    public class AcousticMeasurementProfile : IAcousticMeasurementProfile
    {
        public string ProfileId { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }

        public IAcousticMeasurementProfileSettings AcousticMeasurementProfileSettings { get; set; }
        /// <summary>
        /// A second string identifier that sits alongside ProfileId; the class never relates the
        /// two.
        /// </summary>
        public string Id { get; set; }

        public void Dispose()
        {
            // The null check lets a profile without settings be disposed without throwing a
            // NullReferenceException.
            if (AcousticMeasurementProfileSettings != null)
            {
                AcousticMeasurementProfileSettings.Dispose();
            }
        }
    }
}
