/*
 * Reads inspection rounds from SQLite and turns rows into model objects: header details, client
 * details, asset mapping rows and a tree of selected test points. Each public method runs inside
 * QueryDatabaseWithNewConnection, binds its parameters, reads rows through the SafelyGet helpers
 * or the reader directly, and fills a list or object created before the query. Most of those lists
 * and objects are returned to the caller. FillInspectionRoundDetails instead fills an object the
 * caller passes in. RetrieveTestpointHierarchy is the most involved: for each selected test point
 * it walks up the Assets table through ParentAssetId, attaching each node under its parent until
 * it reaches a node already in the tree or an asset with no parent.
 */
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.ModelEntities.InspectionRounds;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using ZenmeRex.Services.Utils;

namespace ZenmeRex.DAL.Data.Default
{
    public class InspectionRoundDataReadManager : BaseDataReadManager, IInspectionRoundDataReadManager
    {
        #region [--Private Methods--]

        /// <summary>
        /// Reads AssetId and IsSelected directly, with no null fallback, and gives the asset an
        /// empty second argument.
        /// </summary>
        private IIRAsset ReadInspectionAssetMapperDetail(DbDataReader reader)
        {
            return new IRAsset(reader.GetString(reader.GetOrdinal("AssetId")), string.Empty, reader.GetBoolean(reader.GetOrdinal("IsSelected")));
        }

        /// <summary>
        /// Looks up a selected test point's asset row. If the row has a non-empty ParentAssetId, it
        /// returns a node marked selected, described by AdminDesc, and passes the parent's id back
        /// through parentId. If no row has a parent, or no row is found, it returns null.
        /// </summary>
        private IIRTestPoint PrepareSelectedTestpoint(DbCommand query, IIRTestPoint testpoint, ref string parentId)
        {
            query.Parameters.Add(new SQLiteParameter("@AssetId", testpoint.Id));
            query.CommandText = " SELECT ParentAssetId, AdminDesc\n" +
                                "                        FROM Assets\n" +
                                "                        WHERE AssetId = @AssetId";

            var reader = ExecuteReader(query);
            IIRTestPoint childTestpoint = null;
            while (reader.Read())
            {
                // parentId is overwritten on every row read, so an asset with an empty
                // ParentAssetId leaves parentId empty and produces no node.
                parentId = SafelyGetString(reader, "ParentAssetId", string.Empty);
                if (!string.IsNullOrEmpty(parentId))
                {
                    childTestpoint = new IRTestPoint(testpoint.Id, SafelyGetString(reader, "AdminDesc", string.Empty), true);
                    break;
                }
            }
            reader.Close();

            return childTestpoint;
        }

        /// <summary>
        /// Depth-first search by Id through the tree, descending into each node's
        /// SelectedTestPoints. It returns the first node whose Id matches, or null when none does.
        /// </summary>
        private IIRTestPoint VerifyInCreatedDataCollection(IList<IIRTestPoint> testpointHierarchy, string testpoint)
        {
            foreach (var testpointDetails in testpointHierarchy)
            {
                if (testpoint.Equals(testpointDetails.Id))
                    return testpointDetails;

                if (testpointDetails.SelectedTestPoints.Any())
                {
                    var requiredTestpoint = VerifyInCreatedDataCollection(testpointDetails.SelectedTestPoints, testpoint);
                    if (requiredTestpoint != null)
                    {
                        return requiredTestpoint;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Moves one step up the asset chain. It reads the asset named by parentId, replaces
        /// parentId with that asset's own parent, and returns an unselected node for the asset. An
        /// asset with no parent returns null and leaves parentId empty, so no node is created for
        /// the top of the chain.
        /// </summary>
        private IIRTestPoint PrepareTestpoint(DbCommand query, ref string parentId)
        {
            query.Parameters.Add(new SQLiteParameter("@AssetId", parentId));
            query.CommandText = " SELECT ParentAssetId, AdminDesc\n" +
                                "                        FROM Assets\n" +
                                "                        WHERE AssetId = @AssetId";

            var reader = ExecuteReader(query);
            IIRTestPoint testPoint = null;
            while (reader.Read())
            {
                // Keeps the current asset's id before parentId is replaced, because the node built
                // below belongs to this asset, not to its parent.
                var assetId = parentId;
                parentId = SafelyGetString(reader, "ParentAssetId", string.Empty);
                // If no row matches, this branch is not reached: parentId keeps its non-empty
                // value and null is returned. The caller then drops the chain instead of adding it
                // at the top level.
                if (string.IsNullOrEmpty(parentId))
                {
                    break;
                }

                testPoint = new IRTestPoint(assetId, SafelyGetString(reader, "AdminDesc", string.Empty), false);
                break;
            }
            reader.Close();

            return testPoint;
        }

        /// <summary>
        /// Each mapping model gets a freshly generated Guid as its Id rather than a stored value. A
        /// missing ParentId stays null, which keeps top-level rows distinguishable.
        /// </summary>
        private InspectionRoundAssetMapModel ReadInspectionRoundAssetMapModel(DbDataReader reader)
        {
            return new InspectionRoundAssetMapModel(Guid.NewGuid().ToString(),
                                                    SafelyGetString(reader, "ParentId", null),
                                                    SafelyGetString(reader, "AssetId", string.Empty),
                                                    SafelyGetBoolean(reader, "IsExpandable"),
                                                    SafelyGetBoolean(reader, "IsSelected"),
                                                    SafelyGetString(reader, "AssetContainerId", string.Empty));
        }

        /// <summary>
        /// Builds a list-view model from a row whose ModifiedBy column is the joined user's
        /// Username. Missing values fall back to empty strings, 0 or DateTime.MinValue.
        /// </summary>
        private IInspectionRoundModel ReadInspectionRoundModel(DbDataReader reader)
            {
                IInspectionRoundModel inspectionRoundModel = new InspectionRoundModel();
                inspectionRoundModel.Id = SafelyGetString(reader, "Id", string.Empty);
                inspectionRoundModel.InspectionName = SafelyGetString(reader, "Name", string.Empty);
                inspectionRoundModel.InspectionStatus = SafelyGetString(reader, "Status", string.Empty);
                inspectionRoundModel.NumberOfAssetsOrTestPoints = SafelyGetInt(reader, "NumberOfAssetsOrTestPoints", 0);
                inspectionRoundModel.ModifiedDate = SafelyGetLocalDateTime(reader, "ModifiedDate", DateTime.MinValue);
                // The username read from the database goes through SecurityUtils Unprotect before
                // it is stored on the model.
                inspectionRoundModel.ModifiedBy = SecurityUtils.Instance.Unprotect(SafelyGetString(reader, "ModifiedBy", string.Empty), "", false);
                return inspectionRoundModel;
            }

        #endregion

        public InspectionRoundDataReadManager(IEnumMappingService enumMappingService) : base(enumMappingService)
        {
        }

        /// <summary>
        /// Fills the caller's object in place from the first matching row. If the Id has no row,
        /// the object keeps whatever values it already had.
        /// </summary>
        public void FillInspectionRoundDetails(string inspectionId, IIRDetails inspectionRoundDetails)
        {
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", inspectionId));
                query.CommandText = " SELECT Name, ClientName, SiteName, NumberOfAssetsOrTestPoints\n" +
                                    "                        FROM InspectionDetails\n" +
                                    "                        WHERE Id = @Id";
                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        inspectionRoundDetails.Name = SafelyGetString(reader, "Name", string.Empty);
                        inspectionRoundDetails.ClientName = SafelyGetString(reader, "ClientName", string.Empty);
                        inspectionRoundDetails.SiteName = SafelyGetString(reader, "SiteName", string.Empty);
                        inspectionRoundDetails.TotalNumberOfAssetsOrTestPoints = SafelyGetInt(reader, "NumberOfAssetsOrTestPoints", 0);
                        break;
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Returns every mapping row for the inspection, top-level and nested, as an empty list
        /// when there are none.
        /// </summary>
        public IList<InspectionRoundAssetMapModel> RetrieveInspectionRoundAssetMapModel(string inspectionId)
        {
            IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModel = new List<InspectionRoundAssetMapModel>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@InspectionId", inspectionId));
                query.CommandText = " SELECT AssetId, ParentId, IsExpandable, IsSelected, AssetContainerId\n" +
                                    "                        FROM InspectionAssetMapper\n" +
                                    "                        WHERE InspectionId = @InspectionId";
                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        inspectionRoundAssetMapModel.Add(ReadInspectionRoundAssetMapModel(reader));
                    }
                }
                return true;
            });

            return inspectionRoundAssetMapModel;
        }

        /// <summary>
        /// Lists rounds last modified by users of the given organization, newest first, keeping
        /// only rows whose ObjectStatusId equals _activeObjectStatus.
        /// </summary>
        public IList<IInspectionRoundModel> RetrieveInspectionRoundsByOrganizationId(string organizationId)
        {
            IList<IInspectionRoundModel> inspectionRoundModels = new List<IInspectionRoundModel>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@OrganizationId", organizationId));
                query.Parameters.Add(new SQLiteParameter("@ObjectStatusId", _activeObjectStatus));
                // The inner join drops any round whose ModifiedBy has no matching Users row, and
                // it is how the organization filter is applied, since InspectionDetails itself is
                // not filtered by organization here.
                query.CommandText = " SELECT Id, Name, Status, NumberOfAssetsOrTestPoints, ModifiedDate, users.Username as ModifiedBy\n" +
                                    "                        FROM InspectionDetails ID JOIN Users users ON(users.UserAccountId = ID.ModifiedBy)\n" +
                                    "                        WHERE users.OrganizationID = @OrganizationId AND ID.ObjectStatusId=@ObjectStatusId \n" +
                                    "                        ORDER BY ID.ModifiedDate desc";

                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        inspectionRoundModels.Add(ReadInspectionRoundModel(reader));
                    }
                }
                return true;
            });

            return inspectionRoundModels;
        }

        /// <summary>
        /// Unlike the organization list, this applies no ObjectStatusId filter. It returns null
        /// when no joined row matches.
        /// </summary>
        public IInspectionRoundModel RetrieveInspectionRoundByInspectionId(string inspectionId)
        {
            IInspectionRoundModel inspectionRoundModel = null;
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", inspectionId));
                query.CommandText = " SELECT Id, Name, Status, NumberOfAssetsOrTestPoints, ModifiedDate, users.Username as ModifiedBy\n" +
                                    "                        FROM InspectionDetails ID JOIN Users users ON(users.UserAccountId = ID.ModifiedBy)\n" +
                                    "                        WHERE ID.Id = @Id";

                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // If more than one joined row came back, the last one read is the one
                        // returned.
                        inspectionRoundModel = ReadInspectionRoundModel(reader);
                    }
                }
                return true;
            });

            return inspectionRoundModel;
        }

        /// <summary>
        /// Builds a forest from a flat list of selected test points. For example, take T whose
        /// parent is B, where B's parent A has no parent. T becomes a selected node, B an
        /// unselected node holding T, and the walk stops at A, so B is added at the top level. A
        /// later T2 whose parent is B is then attached under the existing B node.
        /// </summary>
        public IList<IIRTestPoint> RetrieveTestpointHierarchy(IList<IIRTestPoint> testpoints)
        {
            IList<IIRTestPoint> testpointHierarchy = new List<IIRTestPoint>();

            QueryDatabaseWithNewConnection(query =>
            {
                foreach (var testpoint in testpoints)
                {
                    // A test point already in the tree, for example added earlier as an unselected
                    // ancestor, is only marked as selected.
                    var existingTestpoint = VerifyInCreatedDataCollection(testpointHierarchy, testpoint.Id);
                    if (existingTestpoint != null)
                        existingTestpoint.IsSelected = true;
                    else
                    {
                        string parentId = string.Empty;
                        var curentTestpoint = PrepareSelectedTestpoint(query, testpoint, ref parentId);
                        // A test point whose asset has no parent, or has no row, is skipped and
                        // does not appear in the result.
                        if (curentTestpoint == null)
                            continue;
                        while (true)
                        {
                            var testpointByAssetId = VerifyInCreatedDataCollection(testpointHierarchy, parentId);
                            if (testpointByAssetId != null)
                            {
                                testpointByAssetId.SelectedTestPoints.Add(curentTestpoint);
                                break;
                            }
                            // Climbs one level. A null result means either the top of the chain
                            // was reached, with parentId now empty, or the parent asset row was
                            // missing, with parentId still set.
                            var parentTestpoint = PrepareTestpoint(query, ref parentId);
                            if (parentTestpoint == null)
                                break;

                            parentTestpoint.SelectedTestPoints.Add(curentTestpoint);
                            curentTestpoint = parentTestpoint;
                        }
                        // Only a chain that climbed to a parentless asset becomes a new top-level
                        // entry. A chain attached to an existing node, or one that ended at a
                        // missing asset, is not added here.
                        if (string.IsNullOrEmpty(parentId))
                        {
                            testpointHierarchy.Add(curentTestpoint);
                        }
                    }
                }
                return true;
            });

            return testpointHierarchy;
        }

        /// <summary>
        /// Returns only top-level mapping rows, those with a null ParentId, as lightweight asset
        /// objects.
        /// </summary>
        public IList<IIRAsset> GetInspectionAssetDetailsByInspectionId(string inspectionId)
        {
            IList<IIRAsset> inspectionAssetDetails = new List<IIRAsset>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@InspectionId", inspectionId));
                query.CommandText = " SELECT * FROM InspectionAssetMapper WHERE InspectionId = @InspectionId AND ParentId is null";

                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        inspectionAssetDetails.Add(ReadInspectionAssetMapperDetail(reader));
                    }
                }
                return true;
            });

            return inspectionAssetDetails;
        }

        /// <summary>
        /// Returns all mapping rows for the inspection. Here Id holds the InspectionId rather than
        /// a new Guid, and a missing ParentId becomes an empty string instead of null.
        /// </summary>
        public IList<IInspectionRoundAssetMapModel> GetInspectionAssetAndParentByInspectionId(string inspectionId)
        {
            IList<IInspectionRoundAssetMapModel> inspectionAssetAndParentDetails = new List<IInspectionRoundAssetMapModel>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@InspectionId", inspectionId));
                query.CommandText = " SELECT * FROM InspectionAssetMapper WHERE InspectionId = @InspectionId";

                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        var inspectionAssetParent = new InspectionRoundAssetMapModel
                        {
                            Id = SafelyGetString(reader, "InspectionId", string.Empty),
                            AssetContainerId = SafelyGetString(reader, "AssetContainerId", string.Empty),
                            AssetId = SafelyGetString(reader, "AssetId", string.Empty),
                            ParentId = SafelyGetString(reader, "ParentId", string.Empty),
                            IsSelected = SafelyGetBoolean(reader, "IsSelected"),
                            IsExpandable = SafelyGetBoolean(reader, "IsExpandable")
                        };
                        inspectionAssetAndParentDetails.Add(inspectionAssetParent);
                    }
                }
                return true;
            });

            return inspectionAssetAndParentDetails;
        }

        /// <summary>
        /// Same top-level filter as GetInspectionAssetDetailsByInspectionId, but it also carries
        /// IsExpandable for editing. The columns are read without null fallbacks.
        /// </summary>
        public IList<IEditIRAsset> GetInspectionAssetDetailsByInspection(string inspectionId)
        {
            IList<IEditIRAsset> inspectionAssetDetails = new List<IEditIRAsset>();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@InspectionId", inspectionId));
                query.CommandText = " SELECT * FROM InspectionAssetMapper WHERE InspectionId = @InspectionId AND ParentId is null";

                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {

                        IEditIRAsset inspectionAssetMap = new EditIRAsset
                        {
                            AssetId = reader.GetString(reader.GetOrdinal("AssetId")),
                            IsSelected = reader.GetBoolean(reader.GetOrdinal("IsSelected"))
                            ,
                            IsExpandable = reader.GetBoolean(reader.GetOrdinal("IsExpandable"))
                        };

                        inspectionAssetDetails.Add(inspectionAssetMap);
                    }
                }
                return true;
            });

            return inspectionAssetDetails;
        }


        /// <summary>
        /// Always returns an object. If the Id has no row, its fields are left at their initial
        /// values.
        /// </summary>
        public IInspectionClientDetail GetInspectionClientDetailsByInspectionId(string inspectionId)
        {
            IInspectionClientDetail clientDetail = new InspectionClientDetail();
            QueryDatabaseWithNewConnection(query =>
            {
                query.Parameters.Add(new SQLiteParameter("@Id", inspectionId));
                query.CommandText = " SELECT Name, ClientName, SiteName FROM InspectionDetails WHERE Id = @Id";
                var reader = ExecuteReader(query);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        clientDetail.Name = SafelyGetString(reader, "Name", string.Empty);
                        clientDetail.ClientName = SafelyGetString(reader, "ClientName", string.Empty);
                        clientDetail.SiteName = SafelyGetString(reader, "SiteName", string.Empty);
                    }
                }
                return true;
            });

            return clientDetail;
        }
    }
}
