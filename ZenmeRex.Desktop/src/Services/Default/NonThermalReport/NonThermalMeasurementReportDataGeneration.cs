/*
 * Fills placeholders for non-thermal measurements from _measurementDetail, which the inherited
 * loading code provides. For each slot it fills the image preview, the notes and the title, and at
 * the end it disposes the keyed view models. Keys combine a fixed text with the slot number.
 */
using ZenmeRex.Desktop.Services.Base;
using ZenmeRex.Desktop.Services.Default.NonThermalReport.Interface;
using ZenmeRex.Desktop.ViewModels.Report_Generation;
using ZenmeRex.ModelEntities.ReportGeneration.MeasurementSelectionForReportGeneration.Default;
using ZenmeRex.Services.Factory.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using Catel.IoC;
using ZenmeRex.ModelEntities.ReportGeneration.Default;

namespace ZenmeRex.Desktop.Services.Default.NonThermalReport
{
    public class NonThermalMeasurementReportDataGeneration : ImageMeasurementReportDataGenerationService, INonThermalMeasurementReportDataGeneration
    {
        #region Override Methods
        protected override void PrepareData(int i)
        {
            PrepareIrImage(i);
            // Notes are looked up by the measurement's detail id and filled into the same slot.
            PrepareMeasurementNotes(_measurementDetail.MeasDetailId, i);
            PrepareMeasurementTitles(_measurementDetail.OriginalFileName, i);
        }

        private void PrepareIrImage(int i)
        {
            if (_thermalReportMeasurementViewModelData.TryGetValue("IR Image" + i, out var irImage))
            {
                // The preview is assigned as it is, with no decoding; a null preview removes the
                // placeholder, so the slot has no image entry.
                if (_measurementDetail.Preview != null)
                {
                    (irImage as ReportMeasurementImageViewModel).Source = _measurementDetail.Preview;
                }
                else
                {
                    _thermalReportMeasurementViewModelData.Remove("IR Image" + i);
                }
            }
        }
        #endregion

        #region Overrides
        protected override void OnDispose()
        {
            if (_thermalReportMeasurementViewModelData != null && _thermalReportMeasurementViewModelData.Any())
            {
                foreach (var key in _thermalReportMeasurementViewModelData.Keys)
                {
                    // Image keys are tested first, because "Photo Notes Image" also contains
                    // "Notes" and would otherwise be disposed as a notes view model.
                    if (key.Contains("IR Image") || key.Contains("Visible Light Image") || key.Contains("Photo Notes Image"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportMeasurementImageViewModel).Dispose();
                    }
                    else if (key.Contains("Notes"))
                    {
                        (_thermalReportMeasurementViewModelData[key] as ReportNotesViewModel).Dispose();
                    }
                }
            }
        }
        #endregion
    }
}
