/*
 * Keeps a report's data objects and controls in step with edits made in its print preview's
 * editable fields. The constructor subscribes to the printing system's EditingFieldChanged event
 * and Dispose removes that subscription. For a text field whose ID contains '$', the handler finds
 * a measurement in the report's data source and writes the edited value, turning display strings
 * into enum values through small setter methods. A text field without '$' updates the label with
 * the same ID, and an image field updates the picture box with the same ID. Each handled edit
 * raises EditingFieldChangedEvent with a flag saying whether the layout may need re-rendering.
 */
namespace ZenmeRex.Desktop.ViewModels.DevExpressReports
{
    using ZenmeRex.Desktop.ViewModels.DevExpressReports.Interface;
    using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
    using DevExpress.XtraPrinting;
    using DevExpress.XtraReports.UI;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.Linq;
    using ZenmeRex.Utils;

    /// <summary>
    /// DevExpress report editing event handler class.
    /// </summary>
    public class DevExpressReportEditingHandler : IDevExpressReportEditingHandler, IDisposable
    {
        /// <summary>
        /// The comparison report name selects pair-aware lookup; the next three names are
        /// properties that belong to the comparison pair itself rather than to one of its
        /// measurements.
        /// </summary>
        private const string ComparisonReport = "ComparisonReport";
        private const string RecommendedAction = "RecommendedAction";
        private const string PotentialProblem = "PotentialProblem";
        private const string RepairPriority = "RepairPriority";

        /// <summary>
        /// Report watched by this handler; it supplies the printing system whose event is
        /// subscribed, the data source for bound edits and the controls searched for label and
        /// image edits.
        /// </summary>
        private XtraReport _report;

        /// <summary>
        /// Explicit new operater to initialise the object.
        /// </summary>
        /// <param name="report">Parameter for xml report document.</param>
        public DevExpressReportEditingHandler(XtraReport report)
        {
            // The report's printing system holds a delegate to this handler until Dispose removes
            // it, so each instance should be disposed when its report is no longer previewed.
            this._report = report;
            this._report.PrintingSystem.EditingFieldChanged += this.PrintingSystem_EditingFieldChanged;
        }

        /// <summary>
        /// Event declaration for editing re-rendering.
        /// </summary>
        public event EditingFieldChanged EditingFieldChangedEvent;

        /// <summary>
        ///  Editing field Changed event
        /// </summary>
        /// <param name="sender"> The sender </param>
        /// <param name="e"> The event handler</param>
        private void PrintingSystem_EditingFieldChanged(object sender, EditingFieldEventArgs e)
        {
            // Text and image edits are handled by two separate checks; a field of any other type
            // raises no EditingFieldChangedEvent.
            if (e.EditingField is TextEditingField)
            {
                bool isSizeChanged = false;
                // A bound field ID has the form measurement id, '$', property name; for example
                // "M42$Severity" gives id "M42" and property "Severity", and any segments after
                // the second are not used here.
                var editingParts = e.EditingField.ID.Split('$');
                // An ID with no '$' splits into one part, which marks a plain label edit handled
                // in the else branch.
                if (editingParts.Count() > 1)
                {
                    string id = editingParts[0];
                    string propertyName = editingParts[1];
                    // The data source must be an ObservableCollection of IMeasurementData; the
                    // 'as' cast gives null for any other collection type.
                    var dataSource = this._report.DataSource as ObservableCollection<IMeasurementData>;
                    IMeasurementData targetObject;
                    // In the comparison report each data row is a pair of measurements, so the id
                    // can name the pair or a measurement inside either side; other reports hold
                    // measurements directly.
                    if (this._report.Name == ComparisonReport)
                    {
                        this.ComparisonReportEditingFieldChange(editingParts, id, propertyName, dataSource, out targetObject);
                    }
                    else
                    {
                        // Only the first measurement with a matching MeasurementId is updated, so
                        // duplicate ids in the data source share one edited row.
                        targetObject = dataSource.FirstOrDefault(x => x.MeasurementId.Equals(id));
                    }

                    // These named cases handle display labels that differ from property names or
                    // need string-to-enum mapping, and apply only to AcousticMeasurementData;
                    // TextNotes edits write just the first note in the list.
                    if (propertyName == "TextNotes" && targetObject is AcousticMeasurementData)
                    {
                        (targetObject as AcousticMeasurementData).TextNotes[0].Note = e.EditingField.EditValue.ToString();
                    }
                    else if (propertyName == "Asset Type" && targetObject is AcousticMeasurementData)
                    {
                        (targetObject as AcousticMeasurementData).AssetType = e.EditingField.EditValue.ToString();
                    }
                    else if (propertyName == "Asset Inspection Status" && targetObject is AcousticMeasurementData)
                    {
                        // Each Set* helper compares exact, case-sensitive strings; text it does
                        // not recognise leaves the property as it was.
                        this.SetAssetInspection(e.EditingField.EditValue.ToString(), targetObject);
                    }
                    else if (propertyName == "Action Requirement" && targetObject is AcousticMeasurementData)
                    {
                        this.SetActionRequirement(e.EditingField.EditValue.ToString(), targetObject);
                    }
                    else if (propertyName == "Action Priority" && targetObject is AcousticMeasurementData)
                    {
                        this.SetActionPriority(e.EditingField.EditValue.ToString(), targetObject);
                    }
                    else if (propertyName == "Severity" && targetObject is AcousticMeasurementData)
                    {
                        this.SetSeverity(e.EditingField.EditValue.ToString(), targetObject);
                    }
                    else if (propertyName == "Operating Frequency" && targetObject is AcousticMeasurementData)
                    {
                        (targetObject as AcousticMeasurementData).OperatingFrequencyPDQ = e.EditingField.EditValue.ToString();
                    }
                    else if (propertyName == "Component Type" && targetObject is AcousticMeasurementData)
                    {
                        this.SetComponentType(e.EditingField.EditValue.ToString(), targetObject);
                    }
                    else
                    {
                        // Any other property name, or a named case on a non-acoustic object, is
                        // set by reflection on the object's runtime type with EditValue passed
                        // unconverted, so the property's type must accept the edited value as it
                        // is.
                        var prop = targetObject.GetType().GetProperty(propertyName);
                        prop.SetValue(targetObject, e.EditingField.EditValue);
                    }
  
                    // Every data-bound edit reports a size change, so the subscriber re-renders
                    // the whole report after the data object changes.
                    isSizeChanged = true;
                }
                else
                {
                    // Plain label edits are matched by the label's EditOptions.ID; if no label
                    // matches, nothing changes and the event is still raised with false.
                    var labelControl = this._report?.AllControls<XRLabel>().FirstOrDefault(x => x.EditOptions.ID == e.EditingField.ID);
                    if (labelControl != null)
                    {
                        string newText = e.EditingField.EditValue.ToString();

                        // check the Band is Header Band or not, so we can change size of the Headerband to fit.
                        var parentBand = labelControl.Band;

                        // Get the string height, width from new string using label font.
                        SizeF fontBounds = BestSizeEstimator.GetBoundsToFitText(labelControl, newText);
                        // Heights are rounded before comparing, so a text needing 20.4 in a
                        // 20.0-high label (both round to 20) is not a change, while 20.6 rounds to
                        // 21 and is; labels in top or bottom margin bands always report a change,
                        // and a shorter text never does.
                        if (Math.Round(fontBounds.Height) > Math.Round(labelControl.HeightF) || parentBand is TopMarginBand || parentBand is BottomMarginBand)
                        {
                            isSizeChanged = true;
                        }

                        // The text is applied after measuring, and only the measured height
                        // decides the flag.
                        labelControl.Text = newText;
                    }
                }

                // Raised once per text edit, carrying the flag from whichever branch ran.
                this.EditingFieldChangedEvent?.Invoke(isSizeChanged);
            }

            if (e.EditingField is ImageEditingField)
            {
                // The first picture box whose EditOptions.ID equals the field ID takes the image
                // source, alignment and sizing mode chosen in the editor.
                var picture = this._report?.AllControls<XRPictureBox>().FirstOrDefault(x => x.EditOptions.ID == e.EditingField.ID);
                if (picture != null)
                {
                    ImageEditingField imageEditingField = e.EditingField as ImageEditingField;
                    picture.ImageSource = imageEditingField.ImageSource;
                    picture.ImageAlignment = imageEditingField.ImageAlignment;
                    picture.Sizing = imageEditingField.ImageSizeMode;
                }

                // Image edits always report false, since the picture box keeps its own bounds and
                // only its content and sizing mode change.
                this.EditingFieldChangedEvent?.Invoke(false);
            }
        }

        /// <summary>
        /// Set Asset Inspection time to the acoustic measurement data.
        /// </summary>
        /// <param name="editFieldValue">field value.</param>
        /// <param name="targetObject">target object.</param>
        private void SetAssetInspection(string editFieldValue, IMeasurementData targetObject)
        {
            // Maps the three accepted status labels onto AssetCalibrationStatus members of the
            // same name; any other text keeps the current status.
            if (editFieldValue == "Undetermined")
            {
                (targetObject as AcousticMeasurementData).AssetInspectionStatus = AssetCalibrationStatus.Undetermined;
                return;
            }

            if (editFieldValue == "AsFound")
            {
                (targetObject as AcousticMeasurementData).AssetInspectionStatus = AssetCalibrationStatus.AsFound;
                return;
            }

            if (editFieldValue == "AsLeft")
            {
                (targetObject as AcousticMeasurementData).AssetInspectionStatus = AssetCalibrationStatus.AsLeft;
                return;
            }
        }

        /// <summary>
        /// Set action required to the acoustic measurement data.
        /// </summary>
        /// <param name="editFieldValue"> field value. </param>
        /// <param name="targetObject"> target object. </param>
        private void SetActionRequirement(string editFieldValue, IMeasurementData targetObject)
        {
            // "Undetermined", "Yes" and "No" map to the ActionRequired member of the same name;
            // other text keeps the current value.
            if (editFieldValue == "Undetermined")
            {
                (targetObject as AcousticMeasurementData).ActionRequired = ActionRequired.Undetermined;
                return;
            }

            if (editFieldValue == "Yes")
            {
                (targetObject as AcousticMeasurementData).ActionRequired = ActionRequired.Yes;
                return;
            }

            if (editFieldValue == "No")
            {
                (targetObject as AcousticMeasurementData).ActionRequired = ActionRequired.No;
                return;
            }
        }

        /// <summary>
        /// Set action priority to the acoustic measurement data.
        /// </summary>
        /// <param name="editFieldValue"> field value. </param>
        /// <param name="targetObject"> target object. </param>
        private void SetActionPriority(string editFieldValue, IMeasurementData targetObject)
        {
            // Two label sets are accepted: "Low", "Medium" and "High" map to Normal, Intermediate
            // and Serious, and the enum's own names map to themselves; "Critical" and
            // "Undetermined" map directly.
            if (editFieldValue == "Undetermined")
            {
                (targetObject as AcousticMeasurementData).ActionPriority = ActionPriority.Undetermined;
                return;
            }

            if (editFieldValue == "Low" ||
                editFieldValue == "Normal")
            {
                (targetObject as AcousticMeasurementData).ActionPriority = ActionPriority.Normal;
                return;
            }

            if (editFieldValue == "Medium" ||
                editFieldValue == "Intermediate")
            {
                (targetObject as AcousticMeasurementData).ActionPriority = ActionPriority.Intermediate;
                return;
            }

            if (editFieldValue == "High" ||
                editFieldValue == "Serious")
            {
                (targetObject as AcousticMeasurementData).ActionPriority = ActionPriority.Serious;
                return;
            }

            // "Critical" is the last accepted label, so no return is needed after it; unmatched
            // text leaves ActionPriority unchanged.
            if (editFieldValue == "Critical")
            {
                (targetObject as AcousticMeasurementData).ActionPriority = ActionPriority.Critical;
            }
        }

        /// <summary>
        /// Set severity to the acoustic measurement data.
        /// </summary>
        /// <param name="editFieldValue">field value.</param>
        /// <param name="targetObject">target object.</param>
        private void SetSeverity(string editFieldValue, IMeasurementData targetObject)
        {
            // Four labels map one to one onto Severity members of the same name; any other string,
            // including different casing, keeps the current severity.
            if (editFieldValue == "Undetermined")
            {
                (targetObject as AcousticMeasurementData).Severity = Severity.Undetermined;
                return;
            }

            if (editFieldValue == "Low")
            {
                (targetObject as AcousticMeasurementData).Severity = Severity.Low;
                return;
            }

            if (editFieldValue == "Medium")
            {
                (targetObject as AcousticMeasurementData).Severity = Severity.Medium;
                return;
            }

            if (editFieldValue == "High")
            {
                (targetObject as AcousticMeasurementData).Severity = Severity.High;
                return;
            }
        }

        /// <summary>
        /// Set component type to acoustic measurement data.
        /// </summary>
        /// <param name="editFieldValue">field value.</param>
        /// <param name="targetObject">target object.</param>
        private void SetComponentType(string editFieldValue, IMeasurementData targetObject)
        {
            // Each accepted string equals the name of the MechanicalComponent member it selects,
            // checked in turn until one matches; unmatched text leaves the component unchanged.
            if (editFieldValue == "Actuator")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Actuator;
                return;
            }

            if (editFieldValue == "Bearing_Drive")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_Drive;
                return;
            }

            if (editFieldValue == "Bearing_ElectricMotor")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_ElectricMotor;
                return;
            }

            if (editFieldValue == "Bearing_Fan")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_Fan;
                return;
            }

            if (editFieldValue == "Bearing_Idler")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_Idler;
                return;
            }

            if (editFieldValue == "Bearing_PillowBlock")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_PillowBlock;
                return;
            }

            if (editFieldValue == "Bearing_Pump")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_Pump;
                return;
            }

            if (editFieldValue == "Bearing_Roller")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Bearing_Roller;
                return;
            }

            if (editFieldValue == "Cam")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Cam;
                return;
            }

            if (editFieldValue == "Clutch")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Clutch;
                return;
            }

            if (editFieldValue == "Compressor")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Compressor;
                return;
            }

            if (editFieldValue == "Coupling")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Coupling;
                return;
            }

            if (editFieldValue == "Drive_Belt")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Drive_Belt;
                return;
            }

            if (editFieldValue == "Drive_Chain")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Drive_Chain;
                return;
            }

            if (editFieldValue == "ElectricMotor")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.ElectricMotor;
                return;
            }

            if (editFieldValue == "Gear")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Gear;
                return;
            }

            if (editFieldValue == "Gearbox")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Gearbox;
                return;
            }

            if (editFieldValue == "Lever")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Lever;
                return;
            }

            if (editFieldValue == "Linkage")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Linkage;
                return;
            }

            if (editFieldValue == "Piston")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Piston;
                return;
            }

            if (editFieldValue == "Pulley")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Pulley;
                return;
            }

            if (editFieldValue == "Pump")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Pump;
                return;
            }

            if (editFieldValue == "Trolley")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Trolley;
                return;
            }

            // "Other" is the final case; strings outside this list fall through without assigning
            // anything.
            if (editFieldValue == "Other")
            {
                (targetObject as AcousticMeasurementData).MechanicalComponent = MechanicalComponent.Other;
                return;
            }
        }

        /// <summary>
        /// Comparison report editing field change.
        /// </summary>
        /// <param name="editingParts"> editing field parts. </param>
        /// <param name="id"> editing field id. </param>
        /// <param name="propertyName"> editing field property name. </param>
        /// <param name="dataSource"> data source object. </param>
        /// <param name="targetObject"> target object. </param>
        private void ComparisonReportEditingFieldChange(string[] editingParts, string id, string propertyName, IList<IMeasurementData> dataSource, out IMeasurementData targetObject)
        {
            // Pair-level properties resolve to the ComparisonMeasurementData row itself, matched
            // on ComparisonPairId instead of a measurement id.
            if (propertyName.Equals(RecommendedAction) || propertyName.Equals(PotentialProblem) || propertyName.Equals(RepairPriority))
            {
                targetObject = dataSource.FirstOrDefault(x => (x as ComparisonMeasurementData).ComparisonPairId.Equals(id));
                return;
            }

            // Otherwise the id is searched among the first side of each pair, skipping pairs whose
            // first list is empty and looking only at the first measurement in each list.
            if (dataSource.Any(x => (x as ComparisonMeasurementData).FirstComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).FirstComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(id)))
            {
                targetObject = (dataSource.FirstOrDefault(x => (x as ComparisonMeasurementData).FirstComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).FirstComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(id)) as ComparisonMeasurementData)
                    .FirstComparisonMeasurement.FirstOrDefault();
            }
            else
            {
                // An id not found on the first side is looked up the same way on the second side
                // of each pair, again using only the first measurement of each non-empty list.
                targetObject = (dataSource.FirstOrDefault(x => (x as ComparisonMeasurementData).SecondComparisonMeasurement.Count != 0 && (x as ComparisonMeasurementData).SecondComparisonMeasurement.FirstOrDefault().MeasurementId.Equals(id)) as ComparisonMeasurementData)
                                .SecondComparisonMeasurement.FirstOrDefault();
            }
        }

        /// <summary>
        /// Disposing DevExpressReportEditingHandler.
        /// </summary>
        public void Dispose()
        {
            // Removing the subscription lets the report's printing system stop calling this
            // handler and no longer keep it alive through the event.
            if (this._report != null)
            {
                this._report.PrintingSystem.EditingFieldChanged -= this.PrintingSystem_EditingFieldChanged;
            }
        }
    }
}
