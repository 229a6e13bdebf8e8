/*
 * Writes acoustic measurement, user idle and tool authentication rows to a SQLite database as part
 * of DataManager. Each method passes a delegate to QueryDatabase along with the caller's
 * SQLiteCommand. The delegate adds named parameters, sets CommandText and returns the bool from
 * ExecuteNonQuery. Multi-statement methods reuse one command and its parameter collection, and
 * stop at the first statement that returns false. Asset changes land on the
 * AcousticMeasurementGroup row reached through a detail id, and are followed by updates to the
 * related detail or tag rows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.AcousticMeasurements;
using ZenmeRex.ModelEntities.AcousticMeasurements.Interface;
using ZenmeRex.Services.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    public partial class DataManager : IDataManager
    {
	    #region Acoustic Measurements
		/// <summary>
		/// Sets the survey's MeasurementName to the file name of MeasFile with any directory and
		/// extension stripped, so "run7.wav" is stored as "run7".
		/// </summary>
		public bool UpdateAcousticMeasurementSurveyWithModifiedName(SQLiteCommand cmd, IAcousticMeasurementDetail acousticMeasurementDetail)
	    {
		    return QueryDatabase(cmd, delegate(DbCommand query)
		    {
			    query.Parameters.Add(new SQLiteParameter("@AcousticMeasurementDetailId", acousticMeasurementDetail.MeasurementDetailId));

			    var measurementName = System.IO.Path.GetFileNameWithoutExtension(acousticMeasurementDetail.MeasFile);
			    query.Parameters.Add(new SQLiteParameter("@MeasurementName", measurementName));

			    query.CommandText = @"UPDATE AcousticMeasurementSurvey SET MeasurementName=@MeasurementName  
                    WHERE AcousticMeasurementDetailId=@AcousticMeasurementDetailId";

			    return ExecuteNonQuery(query);
		    });
	    }

	    /// <summary>
	    /// Writes the asset to the group that owns the detail, so every detail in that group shares
	    /// it.
	    /// </summary>
	    public bool AssignAssetToMeasurement(SQLiteCommand cmd, string measurementDetailId, string assetId,
		    string assetDescription, DateTime modifiedDate)
	    {
		    return QueryDatabase(cmd, delegate(DbCommand query)
		    {
			    query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
			    query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
			    query.Parameters.Add(new SQLiteParameter("@assetDescription", assetDescription));
				query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDate));
				// The CASE maps DataStatusId 0 to 1, keeps 2 as 2, and turns every other value,
				// including 1, into 1.
				query.CommandText = @"UPDATE AcousticMeasurementGroup SET AssetId = @assetId, AssetDescription= @assetDescription, ModifiedDate=@ModifiedDate, DataStatusId= case when DataStatusId = 0 then 1 when DataStatusId = 2 then 2 else 1 end  WHERE AcousticMeasurementGroupId IN (select AcousticMeasurementGroupId from AcousticMeasurementDetail where AcousticMeasurementDetailId=@measurementDetailId)";

			    if (!ExecuteNonQuery(query)) return false;

			    // Runs only after the group update succeeded, and reuses the parameters already
			    // bound to the command. It resets UploadRetryCount for this one detail.
			    query.CommandText =
				    @"UPDATE AcousticMeasurementDetail SET UploadRetryCount = 0 where AcousticMeasurementDetailId=@measurementDetailId";
			    return ExecuteNonQuery(query);
		    });
	    }

	    /// <summary>
	    /// Mirrors AssignAssetToMeasurement: it clears the group's asset columns to null with the
	    /// same status CASE, then resets the detail's retry count.
	    /// </summary>
	    public bool UnAssignAssetToMeasurement(SQLiteCommand cmd, string measurementDetailId,
			DateTime modifiedDateTime, bool isTagsAvailable)
	    {
		    return QueryDatabase(cmd, delegate(DbCommand query)
		    {
			    query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
				query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDateTime));
				query.CommandText =
				    @"UPDATE AcousticMeasurementGroup SET AssetId = null, AssetDescription=null, ModifiedDate=@ModifiedDate, DataStatusId= case when DataStatusId = 0 then 1 when DataStatusId = 2 then 2 else 1 end  WHERE AcousticMeasurementGroupId IN (select AcousticMeasurementGroupId from AcousticMeasurementDetail where AcousticMeasurementDetailId=@measurementDetailId)";

				if (!ExecuteNonQuery(query)) return false;

			    query.CommandText =
				    @"UPDATE AcousticMeasurementDetail SET UploadRetryCount = 0 where AcousticMeasurementDetailId=@measurementDetailId";
			    if (!ExecuteNonQuery(query)) return false;

				// remove also the tags
				// update tags if any
				if (isTagsAvailable)
				{
					// Tag asset fields are cleared to empty strings rather than null, and only
					// when the caller says tags exist. This statement's result becomes the
					// method's return value.
					query.CommandText = @"UPDATE AcousticMeasurementTags SET AssetId = '', AssetName='', AssetType='' where AcousticMeasurementDetailId=@measurementDetailId";
					return ExecuteNonQuery(query);
				}

			    // Reached when there are no tags, after both earlier statements succeeded.
			    return true;
		    });
	    }

	    /// <summary>
	    /// Assigns one asset to the groups of several details in a single UPDATE, using the same
	    /// status CASE as the single-id method.
	    /// </summary>
	    public bool AssignAssetToAcousticMeasurementList(SQLiteCommand cmd, IList<string> measurementDetailId,
		    string assetId, string assetDescription, DateTime modifiedDateTime)
	    {
		    return QueryDatabase(cmd, delegate(DbCommand query)
		    {
			    query.Parameters.Add(new SQLiteParameter("@ModifiedDate", modifiedDateTime));
			    query.Parameters.Add(new SQLiteParameter("@measurementDetailId", measurementDetailId));
			    query.Parameters.Add(new SQLiteParameter("@assetId", assetId));
			    query.Parameters.Add(new SQLiteParameter("@assetDescription", assetDescription));

			    var update = new StringBuilder();
			    update.Append(
				    "UPDATE AcousticMeasurementGroup SET AssetId = @assetId,ModifiedDate=@ModifiedDate, AssetDescription= @assetDescription,DataStatusId= case when DataStatusId = 0 then 1  when DataStatusId = 2 then 2 else 1  end WHERE AcousticMeasurementGroupId in (select AcousticMeasurementGroupId from AcousticMeasurementDetail where AcousticMeasurementDetailId in (");
			    var index = 0;
			    // Adds one parameter per id, named @detailId0, @detailId1 and so on. For two ids
			    // the statement ends "in (@detailId0,@detailId1))".
			    foreach (var id in measurementDetailId)
			    {
				    var parameterName = "@detailId" + index++;
				    query.Parameters.Add(new SQLiteParameter(parameterName, id));
				    update.Append(parameterName);
				    update.Append(",");
			    }
			    // Drops the trailing comma. With an empty list nothing is removed and the text
			    // ends "in ())".
			    if (measurementDetailId.Count > 0)
				    update.Remove(update.Length - 1, 1);
			    update.Append("))");

			    query.CommandText = update.ToString();
			    return ExecuteNonQuery(query);
		    });
	    }

		#endregion
		#region signin

		/// <summary>
		/// Stores the idle flag on the Users row whose UserAccountId matches; no other columns
		/// change.
		/// </summary>
		public bool UpdateApplicationIdleStatus(SQLiteCommand cmd, string userId, bool isAppIdle)
		{
			return QueryDatabase(cmd, delegate(DbCommand query)
			{
				query.Parameters.Add(new SQLiteParameter("@userId", userId));
				query.Parameters.Add(new SQLiteParameter("@isAppIdle", isAppIdle));
				query.CommandText = @"UPDATE Users SET IsAppIdle=@isAppIdle WHERE UserAccountId=@userId";
				return ExecuteNonQuery(query);
			});
		}
		#endregion

		#region Tool Authentication

		/// <summary>
		/// Upserts the authentication row keyed by serial number and user account. The token, the
		/// validity (converted to a string first) and the PIN go through
		/// SecurityUtils.Instance.Protect before storage. The serial number and account id stay
		/// plain, so the WHERE clauses can match them.
		/// </summary>
		public bool CreateToolAuthenticationData(SQLiteCommand cmd, string serialNumber, string token, long tokenValidity, string pin, string userAccountId)
		{
            return QueryDatabase(cmd, delegate (DbCommand query)
            {
                 // Check if a record exists in the ToolAuthentication table with the serialNumber and userAccountId
                  query.CommandText = @"SELECT COUNT(*) FROM ToolAuthentication 
                       WHERE SerialNumber = @serialNumber AND UserAccountId = @userAccountId";
                query.Parameters.Add(new SQLiteParameter("@serialNumber", serialNumber));
                query.Parameters.Add(new SQLiteParameter("@userAccountId", userAccountId));
                // ExecuteScalar is called on the command directly. SQLite's COUNT(*) comes back as
                // a 64-bit integer, hence the cast to long.
                var recordCount = (long)query.ExecuteScalar();

                // Clear the parameters for the next command
                query.Parameters.Clear();

                // Add parameters for each column
                query.Parameters.Add(new SQLiteParameter("@serialNumber", serialNumber));
                // Parameters are cleared and rebuilt, so the key values are bound again next to
                // the protected values.
                query.Parameters.Add(new SQLiteParameter("@token", SecurityUtils.Instance.Protect(token, string.Empty, true)));
                query.Parameters.Add(new SQLiteParameter("@tokenValidity", SecurityUtils.Instance.Protect( Convert.ToString(tokenValidity), string.Empty, true)));
                query.Parameters.Add(new SQLiteParameter("@pin", SecurityUtils.Instance.Protect(pin, string.Empty, true)));
                query.Parameters.Add(new SQLiteParameter("@userAccountId", userAccountId));

                // A count above zero updates every matching row; a count of zero inserts a new
                // one.
                if (recordCount > 0)
                { 
                    // SQL update command
                    query.CommandText = @"UPDATE ToolAuthentication 
                           SET Token = @token, TokenValidity = @tokenValidity, PIN = @pin 
                           WHERE SerialNumber = @serialNumber AND UserAccountId = @userAccountId";
                }
                else
                {
                    // SQL insert command 
                    query.CommandText = @"INSERT INTO ToolAuthentication 
                           (SerialNumber, Token, TokenValidity, PIN, UserAccountId) 
                           VALUES (@serialNumber, @token, @tokenValidity, @pin, @userAccountId)";
                }
                // Returns the result of whichever UPDATE or INSERT was chosen above.
                return ExecuteNonQuery(query);

            });
        }


        #endregion

    }
}
