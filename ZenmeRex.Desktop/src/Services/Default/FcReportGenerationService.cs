/*
 * Builds the parts of a thermal measurement report (preview bitmap, reference image, photo notes,
 * camera info, image and marker info, annotations) by passing each request to one thermal image
 * data manager. InitializeDataPreparation must run first, because it picks that manager and every
 * Prepare or Retrieve call reads from it. CleanupData ends the cycle by disposing the manager.
 */
using Catel.Collections;
using Catel.IoC;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.Reports;
using ZenmeRex.Services.Reports.Default;
using ZenmeRex.Services.Settings;
using System;
using System.Collections.Generic;
using System.Windows;
using Selmetra.Thermography.IRAccess.ProtocolBuffers;
using System.Windows.Media.Animation;
using ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ThermalImaging.Plugin;
using ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport;
using System.Windows.Media.Imaging;

namespace ZenmeRex.Desktop.Services.Default
{
	public class FcReportGenerationService : IReportGenerationService
	{
		private readonly ISettingsManager _settingsManager;
		private TEMP_UNIT _tempUnit;
		private IThermalImageDataManager _thermalImageDataManager;

		/// <summary>
		/// Maps the settings unit to the plugin unit: Celsius gives ABS_C, Kelvin gives ABS_K, and
		/// any other setting falls through to Fahrenheit.
		/// </summary>
		private TEMP_UNIT PrepareTemperatureUnit()
		{
			if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Celsius)
			{
				return TEMP_UNIT.TEMP_UNIT_ABS_C;
			}
			if (_settingsManager.SpecifiedTemparatureUnit == TemparatureUnit.Kelvin)
			{
				return TEMP_UNIT.TEMP_UNIT_ABS_K;
			}
			return TEMP_UNIT.TEMP_UNIT_ABS_F;
		}

		/// <summary>
		/// Resolves the settings manager once, through the Catel service locator; the unit itself
		/// is only read later, at initialization.
		/// </summary>
		public FcReportGenerationService()
		{
			IServiceLocator serviceLocator = this.GetServiceLocator();
			_settingsManager = serviceLocator.ResolveType<ISettingsManager>();
		}

		public void InitializeDataPreparation(IMeasurementDetail measurementDetail, IThermalImageDataManager thermalImageDataManager)
		{
			// Recomputed on every initialization, so a unit change in settings applies to the next
			// report.
			_tempUnit = PrepareTemperatureUnit();
			// A supplied manager is used as is, and the computed unit is not passed to it; only
			// when it is null is a new manager built from measurementDetail and the unit.
			if (thermalImageDataManager != null)
			{
				_thermalImageDataManager = thermalImageDataManager;
				return;
			}
			_thermalImageDataManager = new ThermalImageDataManager(measurementDetail, _tempUnit);
		}

		public BitmapSource RetrieveMeasurementDetailPreview(bool isIncludeTemperatureScale)
		{
			return _thermalImageDataManager.RetrieveMeasurementDetailPreview(isIncludeTemperatureScale);
		}

		public ReportRefererenceImageModel PrepareVisualReferenceImage()
		{
			return _thermalImageDataManager.GetRefImgInfo();
		}

		public IList<BitmapImageProcess> PreparePhotoNotes()
		{
			return _thermalImageDataManager.RetrievePhotoNotes();
		}

		public ZenmeRex.ModelEntities.ReportGeneration.AdvanceReport.AdvanceReportCameraInfo PrepareCameraInfo()
		{
			return _thermalImageDataManager.GetCameraInfo();
		}

		public IEnumerable<KeyValueModel> PrepareImageInfoData(AdvanceReportMeasurementOptions advanceReportMeasurementOptions)
		{
			return _thermalImageDataManager.GetImageInfoModel(advanceReportMeasurementOptions);
		}

		public IEnumerable<MarkerInfoDisplayModel> PrepareMarkerInfoData(AdvanceReportMeasurementOptions advanceReportMeasurementOptions)
		{
			return _thermalImageDataManager.GetMarkerInfoModel(advanceReportMeasurementOptions);
		}

		/// <summary>
		/// Disposes the manager only if it implements IDisposable, including a supplied one; the
		/// field keeps its reference, so initialize again before further calls.
		/// </summary>
		public void CleanupData()
		{
			(_thermalImageDataManager as IDisposable)?.Dispose();
		}

		public IEnumerable<AnnotationModel> PrepareAnnotationsData()
		{
			return _thermalImageDataManager.PrepareAnnotationsData();
		}
	}
}
