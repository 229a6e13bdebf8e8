/*
 * Builds an export of insulation measurements. RunExportAction queries InsulationMeasurementDetail
 * (alias IMD) with four Cnx measurement tables joined to it, filtered by the selected IMD ids. It
 * maps each row to a CnxExportModel and caches the list. Export hands that cached list to a
 * CsvExporter with a separator chosen from the export type. The cache is the only state the two
 * calls share, so RunExportAction must run before Export, and Dispose clears it.
 */
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.Export;
using ZenmeRex.Services.Export;
using ZenmeRex.Services.Export.Default;
using ZenmeRex.Utils;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace ZenmeRex.Desktop.Services.Default
{
    public class CnxExportService : ICnxExportService, IDisposable
    {
        #region Private Fields

        private readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Rows from the latest RunExportAction. Export reads them and Dispose sets them to null,
        /// so an Export before any run, or after Dispose, gives the exporter null rows.
        /// </summary>
        private IEnumerable<CnxExportModel> _result;

        /// <summary>
        /// Join kind passed to the data layer for every table from GetConnectingTables.
        /// </summary>
        private const string LEFT_JOIN = "LEFT JOIN";
        #endregion

        #region Constructor

        public CnxExportService(IDatabaseAccessFactory dbFactory) => _dataAccessLayer = dbFactory
            .GetDataAccessLayer<IDataAccessLayer>();

        #endregion

        #region Private Methods

        /// <summary>
        /// Reader callback handed to the data layer. Returns null when the reader is null, an empty
        /// list when there are no rows, and otherwise one model per row. Columns are read by the
        /// alias names defined in GetColums, so renaming an alias there needs the same change here.
        /// </summary>
        private IEnumerable<CnxExportModel> OnDataRecieved(DbDataReader reader)
        {
            List<CnxExportModel> measurementList = null;
            if (reader != null)
            {
                measurementList = new List<CnxExportModel>();
                while (reader.Read())
                {
                    // Combined fields are built by string concatenation. A primary DisplayValue of
                    // 12.5 with Magnitude M gives Ohms "12.5M", and capacitance appends value,
                    // magnitude and unit in that order. TestVoltage 1000 becomes "1000 V AC", and
                    // RampOn true maps to the localized ON text, otherwise to OFF.
                    var measurement = new CnxExportModel
                    {
                        TestTag = DataManagerUtils.SafelyGetString(reader, "ReadingTag"),
                        TestDuration =  DataManagerUtils.SafelyGetString(reader, "TestDuration"),
                        Pi = DataManagerUtils.SafelyGetString(reader, "MeasuredPI"),
                        Dar = DataManagerUtils.SafelyGetString(reader, "MeasuredDAR"),
                        ModelName = DataManagerUtils.SafelyGetString(reader, "ModelName"),
                        Ramp = DataManagerUtils.SafelyGetBoolean(reader, "RampOn", false) == true ? Language.LanguageLookup.GetString("ON") : Language.LanguageLookup.GetString("OFF"),
                        Test_Limit = DataManagerUtils.SafelyGetString(reader, "TimeLimit"),
                        Test_Ended = DataManagerUtils.SafelyGetString(reader, "ReasonForTestEnd"),
                        Voltage = DataManagerUtils.SafelyGetInt(reader, "TestVoltage").ToString() + " V AC",
                        Ohms = (DataManagerUtils.SafelyGetString(reader, "PrimaryValue") + DataManagerUtils.SafelyGetString(reader, "PrimaryMagnitude")),
                        V_DC = (DataManagerUtils.SafelyGetString(reader, "SecondaryValue") + DataManagerUtils.SafelyGetString(reader, "SecondaryMagnitude")),
                        A_DC = (DataManagerUtils.SafelyGetString(reader, "TertiaryValue") + DataManagerUtils.SafelyGetString(reader, "TertiaryMagnitude")),
                        Capacitance = (DataManagerUtils.SafelyGetString(reader, "MeasuredCapacitance") + DataManagerUtils.SafelyGetString(reader, "CapacitanceMagnitude") + DataManagerUtils.SafelyGetString(reader, "CapacitanceUnit"))
                    };
                    measurementList.Add(measurement);
                }
            }
            return measurementList;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Stores the result in _result so the next Export writes exactly these rows, and also
        /// returns the same list.
        /// </summary>
        public IEnumerable<CnxExportModel> RunExportAction(IEnumerable<string> selctedItems)
        {
            var result = CreateAndRunDbAction(selctedItems);
            _result = result;
            return result;
        }

        /// <summary>
        /// headerdata is invoked only here, and a null delegate passes a null header. Returns
        /// "failure" only for a null or empty path; otherwise it returns "success" once
        /// ExportToFile returns, and exceptions from the exporter reach the caller.
        /// </summary>
        public string Export(string filePath, Func<IDictionary<string, object>> headerdata, bool shouldAppend, CnxExportTypes exportType)
        {

            if (!string.IsNullOrEmpty(filePath))
            {
                var exporter = new CsvExporter<CnxExportModel>(_result, headerdata?.Invoke(), GetSeperator(exportType));
                exporter.ExportToFile(filePath, shouldAppend, true);
                return "success";
            }
            return "failure";
        }

        /// <summary>
        /// TSV gives a tab, CSV gives a semicolon, and any other value falls back to a comma.
        /// </summary>
        private string GetSeperator(CnxExportTypes exportType)
        {
            switch (exportType)
            {
                case CnxExportTypes.TSV:
                    return "\t";
                case CnxExportTypes.CSV:
                    return ";";
                default:
                    return ",";
            }
        }
        #endregion

        #region private Methods

        /// <summary>
        /// The main table is aliased IMD, and the filter matches IMD.Id against the selected ids
        /// with an empty subquery. OnDataRecieved is the reader callback, and its list is returned.
        /// </summary>
        private IEnumerable<CnxExportModel> CreateAndRunDbAction(IEnumerable<string> selctedItems)
        {
            var tableName = new KeyValuePair<string, string>("InsulationMeasurementDetail", "IMD");
            var connectingTables = GetConnectingTables();
            var requiredColumns = GetColums();
            var filterBy = new KeyValuePair<string, IEnumerable<string>>("IMD.Id", selctedItems);
            var subQuery = "";
            return _dataAccessLayer.RetriveDataFromMultipleTables(tableName, connectingTables, LEFT_JOIN, requiredColumns, filterBy, OnDataRecieved, subQuery);
        }

        /// <summary>
        /// Keys are alias-qualified source columns and values are the aliases OnDataRecieved reads.
        /// The prefixes must match the aliases in GetConnectingTables and CreateAndRunDbAction, and
        /// a repeated key throws ArgumentException.
        /// </summary>
        private IDictionary<string, string> GetColums()
        {

            return new Dictionary<string, string>
            {
                { "IMD.ReadingTag", "ReadingTag" },
                { "IMD.TestDuration", "TestDuration" },
                { "IMD.MeasuredPI", "MeasuredPI" },
                { "IMD.MeasuredDAR", "MeasuredDAR" },
                { "IMD.RampOn", "RampOn" },
                { "IMD.TestVoltage", "TestVoltage" },
                { "IMD.TimeLimit", "TimeLimit" },
                { "IMD.ReasonForTestEnd", "ReasonForTestEnd" },
                { "CPR.DisplayValue", "PrimaryValue" },
                { "CPR.Magnitude", "PrimaryMagnitude" },
                { "CSR.DisplayValue", "SecondaryValue" },
                { "CSR.Magnitude", "SecondaryMagnitude" },
                { "IMD.ModelName", "ModelName" },
                { "CTR.DisplayValue", "TertiaryValue" },
                { "CTR.Magnitude", "TertiaryMagnitude" },
                { "CCR.DisplayValue", "MeasuredCapacitance" },
                { "CCR.Unit", "CapacitanceUnit" },
                { "CCR.Magnitude", "CapacitanceMagnitude" },
            };
        }

        /// <summary>
        /// Each key is a join condition and each value is a (table name, alias) pair. The alias at
        /// the left of each condition must equal the alias in its pair.
        /// </summary>
        private IDictionary<string, KeyValuePair<string, string>> GetConnectingTables()
        {
            var primaryTableDetails = new KeyValuePair<string, string>("CnxPrimaryMeasurement", "CPR");
            var secondaryTableDetails = new KeyValuePair<string, string>("CnxSecondaryMeasurement", "CSR");
            var tertiaryTableDetails = new KeyValuePair<string, string>("CnxTertiaryMeasurement", "CTR");
            var capacitanceTableDetails = new KeyValuePair<string, string>("CnxCapacitanceMeasurement", "CCR");

            return new Dictionary<string, KeyValuePair<string, string>>
            {
                {"CPR.CnxMeasurementDetailId = IMD.ID", primaryTableDetails },
                {"CSR.CnxMeasurementDetailId = IMD.ID", secondaryTableDetails },
                {"CTR.CnxMeasurementDetailId = IMD.ID", tertiaryTableDetails },
                {"CCR.CnxMeasurementDetailId = IMD.ID", capacitanceTableDetails },
            };
        }

        #endregion

        #region Dispose Method

        public void Dispose()
        {
            _result = null;
        }

        #endregion
    }
}
