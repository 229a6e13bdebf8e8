using System.Collections.Generic;
using System.IO;
using DevExpress.XtraReports.UI;
using ZenmeRex.DevExpressTemplates.Common;
using ZenmeRex.ModelEntities.Assets;
using ZenmeRex.ModelEntities.DevExpressReports.LeakQ;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.ModelEntities.Measurements.DevExpressReports;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace ZenmeRex.DevExpressTemplates.SerializationHelper
{
    /// <summary>
    /// Measurement data and unit systems go through the allowlist binder. Metadata and report
    /// layouts do not, because they are read without embedded type names.
    /// </summary>
    public static class ReportSerializationHelper
    {
        // Used for dictionaries and simple types - does not need security binder
        static readonly JsonSerializerSettings _safeJsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.None // No type handling for safety
        };

        // SECURITY: Serialization settings with type validation and allowlist protection
        // TypeNameHandling.Objects is used for polymorphic serialization support
        // MeasurementDataSerializationBinder prevents arbitrary type deserialization attacks (RCE prevention)
        // Whitelist explicitly prevents System.IO.FileInfo, System.Diagnostics.Process, and other dangerous types
        static readonly JsonSerializerSettings _measurementDataSerializationSettings =
            new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Objects,  // Safe polymorphic serialization
                SerializationBinder = new MeasurementDataSerializationBinder()  // Strict type validation and allowlist
            };

        // Deserialization uses automatic type handling, restricted by the allowlist binder
        static readonly JsonSerializerSettings _measurementDataDeserializationSettings =
            new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                SerializationBinder = new MeasurementDataSerializationBinder()
            };

        /// <summary>
        /// Infers the measurement type from JSON structure by analyzing distinguishing properties.
        /// </summary>
        private static string InferMeasurementTypeFromJson(JObject jsonObject)
        {
            // ElectromechanicalMeasurementData: InspectionDate with PotentialProblem, Load, Equipment or EquipmentName
            if (jsonObject.ContainsKey("InspectionDate"))
            {
                // The order of checks matters. An object with InspectionDate and a key such as
                // Load is classified as electromechanical before any of the later acoustic,
                // insulation or comparison keys are considered.
                if (jsonObject.ContainsKey("PotentialProblem") || jsonObject.ContainsKey("Load") ||
                    jsonObject.ContainsKey("Equipment") || jsonObject.ContainsKey("EquipmentName"))
                {
                    // A bare type name is returned. Callers append ", ZenmeRex.ModelEntities" to
                    // make it assembly-qualified.
                    return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ElectromechanicalMeasurementData";
                }
                // DiagnosticMeasurementData: InspectionDate with Area, WeatherConditions or DewPointInside
                if (jsonObject.ContainsKey("Area") || jsonObject.ContainsKey("WeatherConditions") ||
                    jsonObject.ContainsKey("DewPointInside"))
                {
                    // An object with InspectionDate but none of these keys falls through to the
                    // checks below.
                    return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.DiagnosticMeasurementData";
                }
            }

            // AcousticMeasurementData: SoundPressurelevelAtSensor, LeakRateAtSource, SurveyName, LeakType
            if (jsonObject.ContainsKey("SoundPressurelevelAtSensor") ||
                jsonObject.ContainsKey("LeakRateAtSource") ||
                jsonObject.ContainsKey("SurveyName") ||
                jsonObject.ContainsKey("LeakType"))
            {
                return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.AcousticMeasurementData";
            }

            // InsulationMeasurementData: ResistanceValue, TestTag, PI, DAR
            if (jsonObject.ContainsKey("ResistanceValue") || jsonObject.ContainsKey("TestTag") ||
                jsonObject.ContainsKey("PI") || jsonObject.ContainsKey("DAR"))
            {
                return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.InsulationMeasurementData";
            }

            // ComparisonMeasurementData: FirstComparisonMeasurement, SecondComparisonMeasurement, ComparisonPairId
            if (jsonObject.ContainsKey("FirstComparisonMeasurement") ||
                jsonObject.ContainsKey("SecondComparisonMeasurement") ||
                jsonObject.ContainsKey("ComparisonPairId"))
            {
                // Comparison is tested after the acoustic and insulation keys, so a comparison
                // object that also holds, for example, "PI" is classified as insulation.
                return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ComparisonMeasurementData";
            }

            // NonThermalMeasurementData: VisibleLightImage, no MarkerDetails
            if (jsonObject.ContainsKey("VisibleLightImage") && !jsonObject.ContainsKey("MarkerDetails"))
            {
                // An object with both VisibleLightImage and MarkerDetails is treated as thermal by
                // the fallback below.
                return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.NonThermalMeasurementData";
            }

            // Default to ThermalMeasurementData as fallback
            return "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ThermalMeasurementData";
        }

        /// <summary>
        /// Recursively adds $type properties to nested objects in measurement data.
        /// </summary>
        private static void AddTypeMetadataToNestedObjects(JObject obj)
        {
            // Handle MarkerDetails array
            if (obj.ContainsKey("MarkerDetails"))
            {
                if (obj["MarkerDetails"] is JArray markerDetails)
                {
                    foreach (JToken item in markerDetails)
                    {
                        if (item is JObject markerObj && !markerObj.ContainsKey("$type"))
                        {
                            // AddFirst puts $type as the first property. Json.NET reads the type
                            // name most reliably when it comes first; an existing $type is left as
                            // written.
                            markerObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.Default.MarkerDetails, ZenmeRex.ModelEntities"));
                        }
                    }
                }
            }

            // Handle TextNotes
            if (obj.ContainsKey("TextNotes"))
            {
                if (obj["TextNotes"] is JArray textNotes)
                {
                    foreach (JToken item in textNotes)
                    {
                        if (item is JObject noteObj && !noteObj.ContainsKey("$type"))
                        {
                            noteObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.Default.TextNoteData, ZenmeRex.ModelEntities"));
                        }
                    }
                }
            }

            // Handle PhotoNotes
            if (obj.ContainsKey("PhotoNotes"))
            {
                if (obj["PhotoNotes"] is JArray photoNotes)
                {
                    foreach (JToken item in photoNotes)
                    {
                        if (item is JObject noteObj && !noteObj.ContainsKey("$type"))
                        {
                            noteObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.PhotoNoteData, ZenmeRex.ModelEntities"));
                        }
                    }
                }
            }

            // Handle IRPhotoNotes
            if (obj.ContainsKey("IRPhotoNotes"))
            {
                if (obj["IRPhotoNotes"] is JArray irPhotoNotes)
                {
                    foreach (JToken item in irPhotoNotes)
                    {
                        if (item is JObject noteObj && !noteObj.ContainsKey("$type"))
                        {
                            noteObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.IRPhotoNoteData, ZenmeRex.ModelEntities"));
                        }
                    }
                }
            }

            // Handle Annotations
            if (obj.ContainsKey("Annotations"))
            {
                if (obj["Annotations"] is JArray annotations)
                {
                    foreach (JToken item in annotations)
                    {
                        if (item is JObject annObj && !annObj.ContainsKey("$type"))
                        {
                            // AnnotationsData is only visited for categories that had no $type.
                            // Data items inside an already-typed category are not tagged here.
                            annObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.AnnotationCategory, ZenmeRex.ModelEntities"));

                            // Handle AnnotationsData within each annotation category
                            if (annObj.ContainsKey("AnnotationsData"))
                            {
                                if (annObj["AnnotationsData"] is JArray annData)
                                {
                                    foreach (JToken dataItem in annData)
                                    {
                                        if (dataItem is JObject dataObj && !dataObj.ContainsKey("$type"))
                                        {
                                            dataObj.AddFirst(new JProperty("$type",
                                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.AnnotationData, ZenmeRex.ModelEntities"));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Handle PrpdPlot
            if (obj.ContainsKey("PrpdPlot"))
            {
                if (obj["PrpdPlot"] is JArray prpdPlot)
                {
                    foreach (JToken item in prpdPlot)
                    {
                        if (item is JObject plotObj && !plotObj.ContainsKey("$type"))
                        {
                            plotObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.PrpdPlotData, ZenmeRex.ModelEntities"));
                        }
                    }
                }
            }

            // Handle AssetPathContainer
            if (obj.ContainsKey("AssetPathContainer"))
            {
                if (obj["AssetPathContainer"] is JObject assetContainer && !assetContainer.ContainsKey("$type"))
                {
                    assetContainer.AddFirst(new JProperty("$type",
                        "ZenmeRex.ModelEntities.Assets.AssetPathContainer, ZenmeRex.ModelEntities"));
                }
            }

            // Handle SelectedMeasurements
            if (obj.ContainsKey("SelectedMeasurements"))
            {
                if (obj["SelectedMeasurements"] is JArray selectedMeasurements)
                {
                    foreach (JToken item in selectedMeasurements)
                    {
                        if (item is JObject selObj && !selObj.ContainsKey("$type"))
                        {
                            selObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Assets.SelectedMeasurement, ZenmeRex.ModelEntities"));
                        }
                    }
                }
            }

            // Handle nested comparison measurements
            if (obj.ContainsKey("FirstComparisonMeasurement"))
            {
                // FirstComparisonMeasurement must be a JArray. A single object under this key is
                // not tagged.
                if (obj["FirstComparisonMeasurement"] is JArray firstComp)
                {
                    foreach (JToken item in firstComp)
                    {
                        if (item is JObject compObj && !compObj.ContainsKey("$type"))
                        {
                            // Nested comparison entries are always tagged as electromechanical,
                            // whatever keys they hold. The recursive call then tags their own
                            // notes, markers and further comparisons.
                            compObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ElectromechanicalMeasurementData, ZenmeRex.ModelEntities"));
                            // Recursively process nested objects
                            AddTypeMetadataToNestedObjects(compObj);
                        }
                    }
                }
            }

            if (obj.ContainsKey("SecondComparisonMeasurement"))
            {
                if (obj["SecondComparisonMeasurement"] is JArray secondComp)
                {
                    foreach (JToken item in secondComp)
                    {
                        if (item is JObject compObj && !compObj.ContainsKey("$type"))
                        {
                            compObj.AddFirst(new JProperty("$type",
                                "ZenmeRex.ModelEntities.Measurements.DevExpressReports.ElectromechanicalMeasurementData, ZenmeRex.ModelEntities"));
                            // Recursively process nested objects
                            AddTypeMetadataToNestedObjects(compObj);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds type metadata to JSON if missing to enable proper deserialization by type name handling.
        /// </summary>
        private static string EnsureTypeMetadata(string jsonData)
        {
            // Any parse failure returns the input unchanged, so malformed JSON surfaces later as a
            // Json.NET error from the deserializer instead of from here.
            try
            {
                JToken jsonToken = JToken.Parse(jsonData);
                
                // An array is the usual shape for the measurement list. Each object element
                // without $type gets an inferred measurement type. Non-object elements are passed
                // through untouched.
                if (jsonToken is JArray array)
                {
                    foreach (JToken item in array)
                    {
                        if (item is JObject obj)
                        {
                            if (!obj.ContainsKey("$type"))
                            {
                                string typeName = InferMeasurementTypeFromJson(obj);
                                obj.AddFirst(new JProperty("$type", $"{typeName}, ZenmeRex.ModelEntities"));
                            }
                            
                            // Recursively add type metadata to nested objects
                            AddTypeMetadataToNestedObjects(obj);
                        }
                    }
                    // The output is compact JSON; the original formatting is not kept.
                    return array.ToString(Formatting.None);
                }
                else if (jsonToken is JObject singleObj)
                {
                    if (!singleObj.ContainsKey("$type"))
                    {
                        string typeName = InferMeasurementTypeFromJson(singleObj);
                        singleObj.AddFirst(new JProperty("$type", $"{typeName}, ZenmeRex.ModelEntities"));
                    }
                    
                    // Recursively add type metadata to nested objects
                    AddTypeMetadataToNestedObjects(singleObj);
                    
                    // A single top-level object is returned still as an object. It is not wrapped
                    // into an array for the list deserializer.
                    return singleObj.ToString(Formatting.None);
                }
            }
            catch
            {
                // If parsing fails, return original data
            }
            
            // This is also reached when the JSON is a bare value, neither array nor object, and
            // when parsing fails.
            return jsonData;
        }

        /// <summary>
        /// Serializes only the template layout/structure (.repx file equivalent), without actual data bindings.
        /// Used for storing template definitions that can later be populated with measurement data.
        /// </summary>
        public static byte[] SerializeTemplateContent(XtraReport report)
        {
            byte[] output;
            using (var stream = new MemoryStream())
            {
                report.SaveLayoutToXml(stream);
                output = stream.ToArray();
            }

            return output;
        }

        /// <summary>
        /// Serializes the complete generated report including all data bindings and rendered content.
        /// Returns null if report creation is still in progress to avoid serializing incomplete documents.
        /// </summary>
        public static byte[] SerializeReportContent(XtraReport report)
        {
            // Returns null while the document is still being built, so callers must handle null
            // and retry once creation finishes.
            if (!report.PrintingSystem.Document.IsCreating)
            {
                byte[] output;
                using (var stream = new MemoryStream())
                {
                    // Saves the rendered document, not the layout. DeSerializeTemplateContent
                    // cannot read this output.
                    report.PrintingSystem.SaveDocument(stream);
                    output = stream.ToArray();
                }

                return output;
            }

            return null;
        }

        /// <summary>
        /// Deserializes template layout information from bytes, reconstructing the report structure with bindings.
        /// </summary>
        public static XtraReport DeSerializeTemplateContent(byte[] templateContents)
        {
            XtraReport report = new XtraReport();
            using (var stream = new MemoryStream(templateContents))
            {
                // Expects the XML written by SaveLayoutToXml in SerializeTemplateContent. A null
                // array makes the MemoryStream constructor throw.
                report.LoadLayoutFromXml(stream);
            }
            return report;
        }

        /// <summary>
        /// Serializes metadata dictionary to JSON using safe settings (no type handling for security).
        /// </summary>
        public static string SerializeMetaData(IDictionary<string, string[]> metaData)
        {
            return JsonConvert.SerializeObject(metaData, _safeJsonSettings);
        }

        /// <summary>
        /// Deserializes metadata dictionary from JSON using safe settings (no polymorphic types for security).
        /// </summary>
        public static IDictionary<string, string[]> DeSerializeMetaData(string metaData)
        {
            // Null JSON text makes JsonConvert throw. The JSON literal "null" yields null.
            return JsonConvert.DeserializeObject<Dictionary<string, string[]>>(metaData, _safeJsonSettings);
        }

        /// <summary>
        /// Serializes measurement data list using secure type handling to preserve polymorphic measurement types.
        /// </summary>
        public static string SerializeMeasurementsData(ObservableTypedList<IMeasurementData> data)
        {
            // TypeNameHandling.Objects writes $type on every object, including the list itself.
            // BindToType checks the same binder on load, so the list type must pass the allowlist
            // too.
            return JsonConvert.SerializeObject(data, _measurementDataSerializationSettings);
        }

        /// <summary>
        /// Deserializes measurement data list with automatic type metadata injection to handle various JSON formats.
        /// </summary>
        public static ObservableTypedList<IMeasurementData> DeSerializeMeasurementsData(string data)
        {
            // Missing $type entries are filled in by inference first. Afterwards every embedded
            // type name, supplied or inferred, must still pass the allowlist binder.
            return JsonConvert.DeserializeObject<ObservableTypedList<IMeasurementData>>(
                EnsureTypeMetadata(data), _measurementDataDeserializationSettings);
        }

        /// <summary>
        /// Serializes unit system configuration including unit settings and gas type with security binder protection.
        /// </summary>
        public static string SerializeUnitSystems(UnitSystem unitSystem)
        {
            return JsonConvert.SerializeObject(unitSystem, _measurementDataSerializationSettings);
        }

        /// <summary>
        /// Deserializes unit system configuration with security binder protection and type validation.
        /// </summary>
        public static UnitSystem DeSerializeUnitSystems(string data)
        {
            // Auto only honours $type where the declared member type differs, and every name found
            // is still checked by the binder.
            return JsonConvert.DeserializeObject<UnitSystem>(data, _measurementDataDeserializationSettings);
        }
    }
}
