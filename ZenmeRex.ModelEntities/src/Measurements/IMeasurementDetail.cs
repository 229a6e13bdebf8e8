using System;
using System.Windows.Media.Imaging;
using ZenmeRex.Utils;

namespace ZenmeRex.ModelEntities.Measurements
{
	/// <summary>
	/// One measured reading or captured file belonging to a header, with its file hashes, preview
	/// and cloud-upload state.
	/// </summary>
	public interface IMeasurementDetail
	{
	    string MeasDetailId { get; set; }

		string MeasHeaderId { get; set; }

		string MeasurementMagnitudeId { get; set; }

		DateTime CaptureDate { get; set; }

		string AggregationTypeId { get; set; }

		double? MeasValue { get; set; }
		
		double? MeasDisplayValue { get; set; }

		string MetaData { get; set; }

		string MeasFile { get; set; }

        /// <summary>
        /// Hash of the stored file, kept apart from the hash of the file as first imported.
        /// </summary>
        string MeasFileHash { get; set; }

        string OriginalFileHash { get; set; }

		/// <summary>
		/// Annotated copy of the measurement file, held separately from the plain file.
		/// </summary>
		string AnnotMeasFile { get; set; }

		DateTime CreatedDate { get; set; }

		DateTime ModifiedDate { get; set; }

		string ObjectStatusId { get; set; }

		ObjectStatus ObjectStatus { get; set; }

        string MeasFilePath { get; set; }

        bool HasError { get; set; }

        string Error { get; set; }

        BitmapSource Preview { get; set; }

        LocalDataStatus DataStatus { get; set; }

        string OriginalFileName { get; set; }

        bool IsSelected { get; set; }

        string Severity { get; set; }

        string Comments { get; set; }

        string AssetId { get; set; }

        string AssetDescription { get; set; }

        string AssetContainerDescription { get; set; }

        double? MaxMeasValue { get; set; }

        double? MinMeasValue { get; set; }

        string DeviceType { get; set; }

        string ModelName { get; set; }

        /// <summary>
        /// Purpose is to verify whether measurement needs to upload to S3 or not
        /// </summary>
        bool IsS3UploadRequired { get; set; }

        /// <summary>
        /// Purpose is to check how many times S3 Upload was attempted to measurement detail.
        /// </summary>
        int UploadRetryCount { get; set; }

        /// <summary>
        /// ZenmeRex Cloud measurements.
        /// </summary>
        FcCloudMeasurement FcCloudMeasurement { get; set; }
	}
}
