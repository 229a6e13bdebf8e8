/*
 * Reads and writes report templates in the Templates table by supplying DataAccessControllerBase
 * with a table name, a column list, a primary key, a row reader and a row-to-column mapping.
 * GetDictinaryOf turns a template into column values, recording the current user as creator and
 * modifier and storing times as tick counts. OnDataAvialable walks a reader and calls ReadData for
 * each row. ReadData rebuilds a ReportTemplate, unprotects the joined user name and marks default
 * templates. A row that throws while being read is logged and left out of the list.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.Logger;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.ModelEntities.ReportGeneration;
using ZenmeRex.ModelEntities.ReportGeneration.Default;
using ZenmeRex.Services.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace ZenmeRex.Services.DataAccess.Default
{
    /// <summary>
    /// TemplateAccessController handles creation, deleting and reading of
    /// template info in database.
    /// </summary>
    public class TemplateAccessController : DataAccessControllerBase<ITemplate>
    {
        private const string PRIMARY_COLUMN = "Id";

        /// <summary>
        /// Select list for the Templates and Users join; ReadData reads these columns by name.
        /// </summary>
        private static readonly string[] TEMPLATE_COLUMNS = new string[] {
                "Templates.Id",                                     // 0
                "Templates.Title",                                  // 1
                "Templates.Type",                                   // 2
                "Templates.LastModifiedTime",                       // 3
                "Templates.LastModifiedBy",                         // 4
                "Users.UserName",                                   // 5
                "Templates.SubTitle",                               // 6
                "Templates.IsDefaultTemplate",                      // 7
            };

        protected override string TableName => "Templates";

        protected override string[] Columns => TEMPLATE_COLUMNS;

        protected override string PrimaryColumn => PRIMARY_COLUMN;

        /// <summary>
        /// Gets value of for SQL table columns from ITemplate object
        /// </summary>
        private Dictionary<string, object> GetDictinaryOfData(ITemplate data)
        {
            // Maps a template to column values keyed by column name. CreationTime and
            // LastModifiedTime both take data.LastModified.Ticks, so the two values are always
            // equal in the result.
            var dict = new Dictionary<string, object>();

            dict[PRIMARY_COLUMN] = data.Id;
            dict["Title"] = data.Title;
            dict["SubTitle"] = data.SubTitle;
            dict["Type"] = data.Type;
            dict["CreationTime"] = data.LastModified.Ticks;
            // Needs a current user: creator and modifier both come from the signed-in user's id,
            // not from the template passed in.
            dict["CreatedBy"] = _applicationAuthenticationProvider.CurrentUser.UserId;
            dict["LastModifiedTime"] = data.LastModified.Ticks;
            dict["LastModifiedBy"] = _applicationAuthenticationProvider.CurrentUser.UserId;
            dict["SyncStatus"] = data.SyncStatus;
            dict["FileContent"] = data.Content;
            dict["ObjectStatusId"] = data.ObjectStatusId;

            return dict;
        }

        /// <summary>
        /// Gets Template from DataReader
        /// </summary>
        protected override ITemplate ReadData(DbDataReader reader)
        {
            try
            {
                if (reader != null)
                {
                    // Ticks round-trip here: they are written as LastModified.Ticks and read back
                    // as text. Text that cannot be parsed gives 0 ticks, which is
                    // DateTime.MinValue.
                    long.TryParse(reader.GetString(reader.GetOrdinal("LastModifiedTime")), out var lastModifiedTime);

                    var template = new ReportTemplate
                    {
                        Id = reader.SafelyGetString(PRIMARY_COLUMN),
                        Title = reader.SafelyGetString("Title"),
                        SubTitle = reader.SafelyGetString("SubTitle"),
                        LastModifierId = reader.SafelyGetString("LastModifiedBy"),
                        LastModified = new DateTime(lastModifiedTime)
                    };

                    int lastModifiedBryyOrdinal = reader.GetOrdinal("UserName");

                    // The protected user name is unprotected only when the row has a modifier id.
                    if (lastModifiedBryyOrdinal != -1 && template.LastModifierId != null)
                    {
                        template.LastModifiedBy = SecurityUtils.Instance.Unprotect(reader.GetString(lastModifiedBryyOrdinal), "", false);
                    }

                    template.Content = reader.SafelyGetByteArray("FileContent");
                    // The stored integer is cast straight to TemplateType, unlike the DevExpress
                    // reader, which translates from ReportType.
                    template.Type = (TemplateType)reader.SafelyGetInt("Type");
                    // Convert.ToBoolean treats any non-zero integer as true, so 1 gives true and 0
                    // gives false.
                    template.IsDefaultTemplate = Convert.ToBoolean(reader.SafelyGetInt("IsDefaultTemplate"));
                    // Default templates show "ZenmeRex" as modifier, replacing any user name set
                    // above.
                    if (template.IsDefaultTemplate)
                        template.LastModifiedBy = "ZenmeRex";

                    return template;
                }
            }
            catch (Exception ex)
            {
                ZenmeRexLogger.Logger.LogWarning("Templates: Problem in reading DataReader", ex);
            }

            return null;
        }

        protected override Dictionary<string, object> GetDictinaryOf(ITemplate data)
        {
            return GetDictinaryOfData(data);
        }

        protected override void OnInsertSuccess(ITemplate data)
        {

        }

        /// <summary>
        /// Collects every row that ReadData could build. When the reader is null or has no rows it
        /// returns null rather than an empty list.
        /// </summary>
        protected override IEnumerable<ITemplate> OnDataAvialable(DbDataReader reader)
        {
            if (reader != null && reader.HasRows)
            {
                var templates = new List<ITemplate>();

                // Read records till available
                while (reader.Read())
                {
                    var entity = ReadData(reader);
                    if (entity != null)
                    {
                        templates.Add(entity);
                    }
                }

                return templates;
            }


            return null;
        }

        /// <summary>
        /// All field setup is done by the base constructor.
        /// </summary>
        public TemplateAccessController(IApplicationAuthenticationProvider authenticationProvider, IEnumMappingService mapService) : base(authenticationProvider, mapService) {  }

    }
}
