/*
 * Seeds a SQLite database with default rows: a built-in user, report templates read from text
 * files beside the executing assembly, feature toggles, measurement types, and DevExpress report
 * templates. Each template generator loads its file as UTF-32 bytes, wraps it in a ReportTemplate
 * with a new Guid and active status, and hands it to GetDictinaryOf, which maps it to Templates
 * column names for SqliteDataManager.Insert. ExecuteDataInsertCommand chooses the work from the
 * schema index it receives, while the public Insert and Update methods can be called directly.
 * Every database call goes through the SQLiteCommand passed in, so the caller owns the connection
 * and any transaction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SQLite;
using System.Dynamic;
using System.IO;
using System.Reflection;
using System.Text;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.DevExpressReports.Interface;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Utils;


namespace ZenmeRex.DAL.Default
{
   public class DataSeedManager : AbstractDataSeedManager
   {
       /// <summary>
       /// ExecuteDataInsertCommand matches the incoming schemaIndex against these two values; any
       /// other index seeds nothing.
       /// </summary>
       private const int DEFAUL_USER_INSERT_INDEX = 62;
       private const int REPORT_DEFAULTTEMPLATE_INSERT_INDEX = 94;
       /// <summary>
       /// Key of the app setting read by GetCurrentDeployment; the three values below are compared
       /// to it exactly and case-sensitively.
       /// </summary>
       private const string ZENMEREX_BUILD = "BUILD";
       private const string ZENMEREX_BUILD_DEBUG = "DEBUG";
       private const string ZENMEREX_BUILD_PROD = "PRODUCTION";
       private const string ZENMEREX_BUILD_RELEASE = "RELEASE";
       /// <summary>
       /// Paths relative to the directory of the executing assembly, combined with it by
       /// LoadTemplate and by the feature toggle and measurement type readers.
       /// </summary>
       private const string BASICTHERMAL_FILE_PATH = "DefaultTemplates/BasicThermalImagingTemplate.txt";
       private const string BASICBUILDDIAGNOSTICS_FILE_PATH = "DefaultTemplates/BasicBuildingDiagnosticTemplate.txt";
       private const string BASICELECTROMECHANICAL_FILE_PATH = "DefaultTemplates/BasicElectromechanicalTemplate.txt";
       private const string BASICINSULATION_TEMPLATE_FILEPATH = "DefaultTemplates/BasicInsulationTemplate.txt";
       private const string BASIC_NON_THERMAL_TEMPLATE_FILEPATH = "DefaultTemplates/BasicNonThermalTemplate.txt";
       private const string DEFAULT_FEATURE_TOGGLES = "DefaultTemplates/DefaultFeatureToggles.txt";
       private const string DEFAULT_MEASUREMENT_TYPES = "DefaultTemplates/MeasurementType.txt";
       private const string BASICACOUSTIC_TEMPLATE_FILE_PATH = "DefaultTemplates/BasicAcousticTemplate.txt";
       private const string COMPARISON_REPORT_TEMPLATE_FILE_PATH = "DefaultTemplates/ComparisonReport.txt";
       /// <summary>
       /// Resolved once in the constructor and shared with _sqliteDataManager, so both translate
       /// ObjectStatus to a stored id the same way.
       /// </summary>
       private readonly IEnumMappingService _enumMappingService;
       private readonly SqliteDataManager _sqliteDataManager;

       /// <summary>
       /// Each call builds a new template with a fresh Guid and the current local time, so calling
       /// it twice yields two distinct rows rather than a duplicate key.
       /// </summary>
       private ITemplate GenerateBasicNonThermalTemplate()
       {
           //Templates from DefaultTemplate folder
           var content = LoadTemplate(BASIC_NON_THERMAL_TEMPLATE_FILEPATH);
           return new ReportTemplate
           {
               Id = Guid.NewGuid().ToString(),
               Title = "Basic Non Thermal",
               SubTitle = "Basic Non Thermal",
               LastModified = DateTime.Now,
               Type = TemplateType.BASIC_NON_THERMAL,
               Content = content,
               LastModifiedBy = null,
               SyncStatus = (int)SyncStatus.OFF,
               ObjectStatus = ObjectStatus.Active,
               ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),

           };
       }
       
       /// <summary>
       /// Builds the comparison report template in the same shape as the other generators.
       /// </summary>
       private ITemplate GenerateComparisonReportTemplate()
      {
          //Templates from DefaultTemplate folder
          var content = LoadTemplate(COMPARISON_REPORT_TEMPLATE_FILE_PATH);
          return new ReportTemplate
          {
              Id = Guid.NewGuid().ToString(),
              Title = "Comparison Report",
              SubTitle = "Comparison Report",
              LastModified = DateTime.Now,
              Type = TemplateType.COMPARISON_REPORT,
              Content = content,
              LastModifiedBy = null,
              SyncStatus = (int)SyncStatus.OFF,
              ObjectStatus = ObjectStatus.Active,
              ObjectStatusId =
                  _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
              
          };
      }

      /// <summary>
      /// Maps a template to the Templates table's column names. Both CreationTime and
      /// LastModifiedTime come from LastModified.Ticks, so a seeded row shows identical creation
      /// and modification times. CreatedBy and LastModifiedBy are always the built-in ZenmeRex user
      /// id, whatever data.LastModifiedBy holds, and IsDefaultTemplate is fixed at 1.
      /// </summary>
      private Dictionary<string, object> GetDictinaryOf(ITemplate data)
      {
          return new Dictionary<string, object>
                   {
                       {"Id", data.Id},
                       {"Title", data.Title},
                       {"SubTitle", data.SubTitle},
                       {"Type", data.Type},
                       {"CreationTime", data.LastModified.Ticks},
                       {"CreatedBy", CommonConstants.ZENMEREX_USER_ID},
                       {"LastModifiedTime", data.LastModified.Ticks},
                       {"LastModifiedBy", CommonConstants.ZENMEREX_USER_ID },
                       {"SyncStatus", data.SyncStatus},
                       {"FileContent", data.Content},
                       {"ObjectStatusId", data.ObjectStatusId },
                       {"IsDefaultTemplate", 1 }
                   };
      }

       /// <summary>
       /// Its Title must stay equal to the name passed in DeleteDefaultThermalTemplates, because
       /// that delete finds the old row by this string.
       /// </summary>
       private ITemplate GenerateBasicThermalTemplate()
       {
           //Templates from DefaultTemplate folder
           var content = LoadTemplate(BASICTHERMAL_FILE_PATH);
           return new ReportTemplate
                      {
                          Id = Guid.NewGuid().ToString(),
                          Title = "Basic Thermal imaging",
                          SubTitle = "Basic Thermal imaging",
                          LastModified = DateTime.Now,
                          Type = TemplateType.BASIC_THERMAL,
                          Content = content,
                          LastModifiedBy = null,
                          SyncStatus = (int)SyncStatus.OFF,
                          ObjectStatus = ObjectStatus.Active,
                          ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
                      
                      };
       }

       /// <summary>
       /// Acoustic template; this generator is used only by InsertDefaultAcousticTemplate.
       /// </summary>
       private ITemplate GenerateBasicAcousticTemplate()
       {
           var content = LoadTemplate(BASICACOUSTIC_TEMPLATE_FILE_PATH);
           return new ReportTemplate
           {
               Id = Guid.NewGuid().ToString(),
               Title = "Basic Acoustic",
               SubTitle = "Basic Acoustic",
               LastModified = DateTime.Now,
               Type = TemplateType.BASIC_ACOUSTIC,
               Content = content,
               LastModifiedBy = null,
               SyncStatus = (int)SyncStatus.OFF,
               ObjectStatus = ObjectStatus.Active,
               ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
           };
       }
       
       /// <summary>
       /// Title must match the "Basic Building Diagnostic" name that DeleteDefaultThermalTemplates
       /// deletes by before reseeding.
       /// </summary>
       private ITemplate GenerateBasicBuildDiagnosticTemplate()
      {
          //Templates from DefaultTemplate folder
          var content = LoadTemplate(BASICBUILDDIAGNOSTICS_FILE_PATH);
          return new ReportTemplate
                     {
                         Id = Guid.NewGuid().ToString(),
                         Title = "Basic Building Diagnostic",
                         SubTitle = "Basic Building Diagnostic",
                         LastModified = DateTime.Now,
                         Type = TemplateType.BASIC_THERMAL,
                         Content = content,
                         LastModifiedBy = null,
                         SyncStatus = (int)SyncStatus.OFF,
                         ObjectStatus = ObjectStatus.Active,
                         ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
                      
                     };
      }

       /// <summary>
       /// Title must match the "Basic Electromechanical" name used by
       /// DeleteDefaultThermalTemplates.
       /// </summary>
       private ITemplate GenerateElectromechanicalTemplate()
       {
           //Templates from DefaultTemplate folder
           var content = LoadTemplate(BASICELECTROMECHANICAL_FILE_PATH);
           return new ReportTemplate
                      {
                          Id = Guid.NewGuid().ToString(),
                          Title = "Basic Electromechanical",
                          SubTitle = "Basic Electromechanical",
                          LastModified = DateTime.Now,
                          Type = TemplateType.BASIC_THERMAL,
                          Content = content,
                          LastModifiedBy = null,
                          SyncStatus = (int)SyncStatus.OFF,
                          ObjectStatus = ObjectStatus.Active,
                          ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
                      };
       }

       /// <summary>
       /// Reads the whole file as text and re-encodes it as UTF-32, so each character of the file
       /// becomes four bytes (a 3-character file yields 12 bytes), and whatever reads Content back
       /// must decode with UTF-32. File.ReadAllText throws if the file is not deployed next to the
       /// assembly, which stops the seeding step.
       /// </summary>
       private byte[] LoadTemplate(string template)
        {
            var data =
                File.ReadAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), template));
            return Encoding.UTF32.GetBytes(data);
        }

       /// <summary>
       /// The user is created only when the DataSeedManagerPass setting is exactly six characters
       /// long; any other length returns quietly and seeds no user. CreateUserIfNotExist is used so
       /// that running this index again does not duplicate the user, and the user's deployment is
       /// taken from the BUILD setting.
       /// </summary>
       private void InsertDefaultUser(SQLiteCommand cmd)
       {
           string DefaultPass = ConfigurationManager.AppSettings["DataSeedManagerPass"];
           if (!DefaultPass.Length.Equals(6))
           {
               return;
           }
           _sqliteDataManager.CreateUserIfNotExist(cmd, CommonConstants.ZENMEREX_USER_ID, "ZenmeRex", String.Empty, String.Empty,null, DefaultPass, "ZenmeRex", null, null, GetCurrentDeployment(), null,0,DateTime.MinValue);
       }

        /// <summary>
        /// Matching is exact. For example, "RELEASE" maps to PreProduction, while "release" or an
        /// absent setting falls through to UnKnown.
        /// </summary>
        private UserDeployment GetCurrentDeployment()
        {
            string fluekConnectBuild = ConfigurationManager.AppSettings[ZENMEREX_BUILD];

            if (fluekConnectBuild == ZENMEREX_BUILD_DEBUG) return UserDeployment.Develop;
            if (fluekConnectBuild == ZENMEREX_BUILD_PROD) return UserDeployment.Production;
            if (fluekConnectBuild == ZENMEREX_BUILD_RELEASE) return UserDeployment.PreProduction;
            return UserDeployment.UnKnown;
        }

       /// <summary>
       /// Shared insert path for every report template, writing to the Templates table.
       /// </summary>
       private void InsertDefaultTemplateData(ITemplate data, SQLiteCommand cmd)
       {
           var dictData = GetDictinaryOf(data);
           _sqliteDataManager.Insert(cmd, "Templates", dictData);
       }

       #region DevExpress

       /// <summary>
       /// Holds the columns common to insert and update. CreatedBy and CreationTime are left out
       /// here so that an update keeps a row's original creation data. ReportType is stored as its
       /// integer value, and ObjectStatus is translated to its id through the enum mapping service.
       /// </summary>
       private Dictionary<string, object> GetCommonDictinaryOf(IDevExpressTemplateData templateData)
       {
           return new Dictionary<string, object>
                      {
                          {"Id", templateData.Id},
                          {"Name", templateData.Name},
                          {"ReportType", (int)templateData.ReportType},
                          {"LastModifiedBy", templateData.LastModifiedBy},
                          {"LastModifiedTime", templateData.LastModifiedTime},
                          {"IsSystemDefault", templateData.IsSystemDefault},
                          {"ObjectStatusId", _enumMappingService.GetObjectStatusIdFromObjectStatus(templateData.ObjectStatus)},
                          {"TemplateContent", templateData.TemplateContent},
                          {"Version", templateData.Version},
                          { "MetaData", templateData.MetaData }
                      };
       }
       #endregion
       /// <summary>
       /// Requires IEnumMappingService to be registered in the Catel service locator before this
       /// class is constructed, since both fields depend on it.
       /// </summary>
       public DataSeedManager()
       {
           _enumMappingService = this.GetServiceLocator().ResolveType<IEnumMappingService>();
           _sqliteDataManager = new SqliteDataManager(_enumMappingService);
       }
       //********************************************************************
       //* FunctionName : InsertDefaultFeatureToggles
       //* Description  : This functions reads the text file for the default feature toggles and inserts inside the database table
       //* Parameters   : From SQLiteCommand - handle to the db
       //********************************************************************
       public void InsertDefaultFeatureToggles(SQLiteCommand cmd)
       {
           // Null or empty contents are skipped, so a blank toggle file inserts nothing rather
           // than passing an empty string on.
           var contents = FileUtils.ReadFileContents(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DEFAULT_FEATURE_TOGGLES));

           if (!string.IsNullOrEmpty(contents))
           {
               _sqliteDataManager.InsertDefaultFeatureToggles(cmd, contents);
           }
       }

       //********************************************************************
       //* FunctionName : InsertDefaultMeasurementTypes
       //* Description  : This functions reads the text file for the default measurement types and inserts inside the database table
       //* Parameters   : From SQLiteCommand - handle to the db
       //********************************************************************
       public void InsertDefaultMeasurementTypes(SQLiteCommand cmd)
       {
           // Same pattern as the feature toggles: null or empty file contents leave the table
           // untouched.
           var contents = FileUtils.ReadFileContents(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), DEFAULT_MEASUREMENT_TYPES));

           if (!string.IsNullOrEmpty(contents))
           {
               _sqliteDataManager.InsertDefaultMeasurementTypes(cmd, contents);
           }
       }        
       

       //********************************************************************
       //* FunctionName : InsertDefaultNonThermalTemplate
       //* Description  : This functions inserts the Basic Non thermal templates
       //* Parameters   : From SQLiteCommand - handle to the db
       //********************************************************************
       public void InsertDefaultNonThermalTemplate(SQLiteCommand cmd)
       {
           // Inserts unconditionally, so each call adds another Basic Non Thermal row with a new
           // id.
           var data = GenerateBasicNonThermalTemplate();
           // insert the data into the sqlite database file
           InsertDefaultTemplateData(data, cmd);
       }

      //********************************************************************
       //* FunctionName : InsertDefaultInsulationTemplate
       //* Description  : This functions inserts the Basic Insulation templates
       //* Parameters   : From SQLiteCommand - handle to the db
       //********************************************************************
       public void InsertDefaultInsulationTemplate(SQLiteCommand cmd)
       {
           // Inserts unconditionally; repeated calls add further Basic Insulation rows.
           var data = GenerateBasicInsulationTemplate();
           // insert the data into the sqlite database file
           InsertDefaultTemplateData(data, cmd);
       }

       /// <summary>
       /// Inserts unconditionally, like the other direct template inserts, so each call adds
       /// another Basic Acoustic row.
       /// </summary>
       public void InsertDefaultAcousticTemplate(SQLiteCommand cmd)
       {
           var data = GenerateBasicAcousticTemplate();
           // insert the data into the sqlite database file
           InsertDefaultTemplateData(data, cmd);
       }

       #region DevExpress

       //********************************************************************
       //* FunctionName : InsertDevExpressTemplates
       //* Description  : This functions inserts devexpress sample templates
       //* Parameters   : From SQLiteCommand - handle to the db
       //********************************************************************
       public void InsertDevExpressTemplates(SQLiteCommand cmd, IDevExpressTemplateData templateData)
       {
           // Insert extends the common column set with the creation fields, which only a new row
           // needs.
           var dictData = GetCommonDictinaryOf(templateData);
           dictData["CreatedBy"] = templateData.CreatedBy;
           dictData["CreationTime"] = templateData.CreationTime;
           // insert the data into the sqlite database file
           _sqliteDataManager.Insert(cmd, "DevExpressTemplates", dictData);
       }

       //********************************************************************
       //* FunctionName : UpdateDevExpressTemplates
       //* Description  : This functions updates devexpress sample templates
       //* Parameters   : From SQLiteCommand - handle to the db
       //********************************************************************
       public void UpdateDevExpressTemplates(SQLiteCommand cmd, IDevExpressTemplateData templateData)
       {
           // Updates the row whose Id equals templateData.Id; creation columns are absent from the
           // dictionary and keep their stored values.
           var dictData = GetCommonDictinaryOf(templateData);
           // update the data in the sqlite database file
           _sqliteDataManager.Update(cmd, "DevExpressTemplates", dictData, "Id", templateData.Id);
       }
       #endregion

       /// <summary>
       /// Applies the seed work tied to one schema index. Because the two constants differ, at most
       /// one branch runs per call.
       /// </summary>
       public override void ExecuteDataInsertCommand(int schemaIndex, SQLiteCommand cmd)
        {
            // At the default user index, only the built-in user is seeded.
            if (schemaIndex == DEFAUL_USER_INSERT_INDEX)
            {
                InsertDefaultUser(cmd);
            }
            // Existing thermal defaults are deleted by title before the three are regenerated, so
            // rerunning this index replaces those rows instead of adding copies with new Guids.
            // The inserts then run in the order electromechanical, building diagnostic, thermal
            // imaging.
            if(REPORT_DEFAULTTEMPLATE_INSERT_INDEX==schemaIndex)
            {
                DeleteDefaultThermalTemplates(cmd);
                //default template
                var electromechanicalTemplate = GenerateElectromechanicalTemplate();
                InsertDefaultTemplateData(electromechanicalTemplate, cmd);
                //default template
                var baseDiagTemplate = GenerateBasicBuildDiagnosticTemplate();
                InsertDefaultTemplateData(baseDiagTemplate, cmd);
                //default template
                var baseImagingTemplate = GenerateBasicThermalTemplate();
                InsertDefaultTemplateData(baseImagingTemplate, cmd);
            }
        }

       /// <summary>
       /// Deletes by title, so renaming a template in its generator without changing the string
       /// here would leave the old row behind and add a second one.
       /// </summary>
       private void DeleteDefaultThermalTemplates(SQLiteCommand cmd)
       {
           //electromechanical template
           _sqliteDataManager.DeleteThermalDefaultTemplates(cmd, "Basic Electromechanical");
           // "Basic Building Diagnostic" template
           _sqliteDataManager.DeleteThermalDefaultTemplates(cmd, "Basic Building Diagnostic");
           // "Basic Thermal imaging" template
           _sqliteDataManager.DeleteThermalDefaultTemplates(cmd, "Basic Thermal imaging");
       }

       /// <summary>
       /// Unlike the other generators, Title and SubTitle differ here: the title carries an extra "
       /// Report".
       /// </summary>
       private ITemplate GenerateBasicInsulationTemplate()
       {
           //Templates from DefaultTemplate folder
           var content = LoadTemplate(BASICINSULATION_TEMPLATE_FILEPATH);
           return new ReportTemplate
           {
               Id = Guid.NewGuid().ToString(),
               Title = "Basic Insulation Report",
               SubTitle = "Basic Insulation",
               LastModified = DateTime.Now,
               Type = TemplateType.BASIC_INSULATION,
               Content = content,
               LastModifiedBy = null,
               SyncStatus = (int)SyncStatus.OFF,
               ObjectStatus = ObjectStatus.Active,
               ObjectStatusId = _enumMappingService.GetObjectStatusIdFromObjectStatus(ObjectStatus.Active),
            };
       }
   }
}
