/*
 * Handles plain picture files as measurements. A file qualifies by its BMP or JPEG extension, and
 * a header or type qualifies by the image measurement category. Import copies the file unchanged,
 * and the capture date is the file's creation time in UTC. Previews load the stored file into a
 * bitmap. Every edit, rename, email and export query answers false, and the edit methods do
 * nothing.
 */
#region Using direcives
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.OpenAccessWrapper.IsiImageWrapper.Interface;
using ZenmeRex.Services.Tools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

#endregion

namespace Image.Plugin
{
    public class ImagePlugin : IMeasurementPlugin
    {
        public bool IsSaveRequested { get; set; }

        #region implementation of IMeasurementPlugin
        public bool Supports(string filename)
        {
            // Null or empty names are rejected before Path.GetExtension is reached.
            if (string.IsNullOrEmpty(filename))
            {
                return false;
            }
            // Upper-casing makes the test case-insensitive, so "photo.Jpg" gives ".JPG" and
            // matches, while a name without an extension gives an empty string and fails.
            string extension = Path.GetExtension(filename).ToUpper();

            return extension == ".BMP" || extension == ".JPEG" || extension == ".JPG";
        }

        public bool Supports(IMeasurementHeader measurementHeader, bool isBatchEdit = false)
        {
            // The batch-edit flag is ignored; only the category of the header's measurement type
            // decides.
            return measurementHeader.MeasurementType.MeasurementCategory == ZenmeRex.ModelEntities.MeasurementCategory.Image;  
        }

        public bool Supports(IMeasurementType measurementType)
        {
            return measurementType.MeasurementCategory == ZenmeRex.ModelEntities.MeasurementCategory.Image; 
        }

        public bool SupportsEdit(string filename)
        {           
            // Editing is refused for any file, header or type, just as the multiple-edit queries
            // below refuse it.
            return false;
        }

        public bool SupportsEdit(IMeasurementHeader measurementHeader)
        {
            return false;
        }

        public bool SupportsEdit(IMeasurementType measurementType)
        {
            return false;
        }

        public bool SupportsRename(IMeasurementType measurementType)
        {
            return false;
        }

        public bool SupportsEmail(IMeasurementType measurementType)
        {
            return false; 
        }

        /// <summary>
        /// Never called, as SupportsEdit and SupportsMultipleEdit are false for pictures.
        /// </summary>
        public void EditMeasurement(IMeasurementType measurementType, IMeasurementDetail measurementDetail, IMeasurementBaseData measurementBaseData, Action invokeEmail, EditWindowTabSelection editWindowTabSelection = EditWindowTabSelection.None, IIsiImageWrapper thermalImageWrapper = null)
        {
        }

        public bool EditMeasurements(List<IMeasurementHeader> measurementHeaders, List<IMeasurementDetail> measurementDetails, IList<string> items = null)
        {
            return false;
        }

        /// <summary>
        /// A picture is imported as it is: the file is copied to the destination.
        /// </summary>
        public bool ImportMeasurementFromFile(string filename, string destinationFilename)
        {
            // Overwrite is true, so an existing destination file is replaced; a missing source
            // throws instead of returning false.
            File.Copy(filename, destinationFilename, true);
            return true;
        }

        public DateTime GetMeasurementCaptureDateFromFile(string filename, IIsiImageWrapper iIsiImageWrapper)
        {
            // The date comes from the file system, not from the picture's content, and the wrapper
            // argument is not used.
            return File.GetCreationTimeUtc(filename);
        }

        public IMeasurementProperties GetMeasurementPropertiesFromFile(string filename, IIsiImageWrapper iIsiImageWrapper)
        {
            IMeasurementProperties mp = new MeasurementProperties();
            // Only the capture date is set; every other property keeps whatever value a new
            // MeasurementProperties starts with.
            mp.CaptureDate = File.GetCreationTimeUtc(filename);
            return mp;
        }

        public Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview)
        {
            // An unset path yields null rather than an exception, but a path to a missing file
            // still throws from Bitmap.FromFile.
            if (string.IsNullOrEmpty(measurementDetail.MeasFilePath))
            {
                return null;
            }

            // An image from Bitmap.FromFile keeps its file locked while it lives, so a copy is
            // returned and the loaded image is disposed, leaving the file free and the caller
            // owning the copy.
            using (var image = Bitmap.FromFile(measurementDetail.MeasFilePath))
            {
                return new Bitmap(image);
            }
        }
        /// <summary>
        /// Behaves exactly like the two-argument overload; neither the wrapper nor the
        /// detailed-preview flag is used.
        /// </summary>
        public Bitmap GetMeasurementPreview(IMeasurementDetail measurementDetail, bool generateDetailedPreview, IIsiImageWrapper iIsiImageWrapper)
        {
            if (string.IsNullOrEmpty(measurementDetail.MeasFilePath))
            {
                return null;
            }

            using (var image = Bitmap.FromFile(measurementDetail.MeasFilePath))
            {
                return new Bitmap(image);
            }
        }

        public bool SupportsMultipleEdit(List<IMeasurementHeader> measurementHeaders)
        {
            return false;
        }

        public bool SupportsMultipleEdit(List<string> fileList)
        {
            return false;
        }

        public bool SupportsMultipleExport(List<IMeasurementHeader> measurementHeaders)
        {
            return false;
        }

        public bool SupportsExport(IMeasurementType measurementType)
        {
            return false;
        }
        #endregion
    }
}
