/*
 * Provides inspection round storage by delegating to a write manager and a read manager, both
 * created in the constructor with the same enum mapping service. Reads are passed straight through
 * with no transaction. Each write opens its own TransactionManager, gives the resulting command to
 * the write manager and commits or rolls back on its boolean result; any exception is logged,
 * rolled back and reported as false rather than rethrown. Duplicating an inspection joins both
 * paths: it reads the source round's data and then saves it as a new round through the create
 * path.
 */
using System;
using System.Collections.Generic;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;
using ZenmeRex.DAL.Data;
using ZenmeRex.DAL.Data.Default;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using Newtonsoft.Json;
using ZenmeRex.Logger;
using System.Data.SQLite;
using ZenmeRex.DAL.Interface.Inspections;

namespace ZenmeRex.DAL.Default
{
    /// <summary>
    /// Default inspection round data access layer class implementation
    /// </summary>
    public class IRDataAccessLayer : IIRDataAccessLayer
    {
        /// <summary>
        /// Performs inserts, edits and deletes, always given the command of an open transaction.
        /// </summary>
        private readonly IIRDataManager _irDataManager;
        /// <summary>
        /// Serves every lookup, and supplies the source data when a round is duplicated.
        /// </summary>
        private readonly IInspectionRoundDataReadManager _inspectionRoundDataReadManager;

        /// <summary>
        /// True commits and false rolls back; both close the connection and clear the transaction
        /// manager's fields.
        /// </summary>
        private void CompleteTransaction(ITransactionManager tm, bool transactionStatus)
        {
            if (transactionStatus)
            {
                tm.CommitTransaction();
            }
            else
            {
                tm.RollbackTransaction();
            }
        }

        public IRDataAccessLayer()
        {
            // Resolved from the Catel service locator, so IEnumMappingService must be registered
            // before this class is constructed.
            var enumMappingService = (IEnumMappingService)this.GetServiceLocator().ResolveType(typeof(IEnumMappingService));
            _irDataManager = new IRDataManager(enumMappingService);
            _inspectionRoundDataReadManager = new InspectionRoundDataReadManager(enumMappingService);
        }

        /// <summary>
        /// Reads the source round's asset mappings and copies its stored details into
        /// inspectionRoundDetail, an object the caller supplies and which is changed in place, then
        /// inserts a new round from them. Only the insert runs in a transaction; the two reads
        /// happen before it.
        /// </summary>
        public bool CreateDuplicateInspection(string inspectionId, IIRDetails inspectionRoundDetail)
        {
            var inspectionRoundAssetMapModels = _inspectionRoundDataReadManager.RetrieveInspectionRoundAssetMapModel(inspectionId);
            _inspectionRoundDataReadManager.FillInspectionRoundDetails(inspectionId, inspectionRoundDetail);
            // A false here covers both an insert the manager rejected and an exception that
            // CreateInspection logged.
            return CreateInspection(inspectionRoundDetail, inspectionRoundAssetMapModels);
        }

        public bool DeleteInspectionRound(string inspectionId, string modifiedBy)
        {
            // A false return covers both a delete the manager refused and any exception, since
            // exceptions are not rethrown.
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand transaction = tm.BeginTransaction())
                    {
                        var result = _irDataManager.DeleteInspectionRound(transaction,inspectionId, modifiedBy);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:DeleteInspectionRound", ex);
                    // Rolls back whatever the exception left open; if CompleteTransaction had
                    // already run, there is nothing left and the call does nothing.
                    tm.RollbackTransaction();
                }
                return false;

            }
        }

        public bool CreateInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels)
        {
            // The round and its asset mappings are written through one command and one
            // transaction, so a false result or an exception rolls back all of them together.
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand transaction = tm.BeginTransaction())
                    {
                        var result = _irDataManager.CreateInspection(transaction, irDetails, inspectionRoundAssetMapModels);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:CreateInspection", ex);
                    tm.RollbackTransaction();
                }
                return false;
            }
        }

        public IList<IInspectionRoundModel> RetrieveInspectionRoundsByOrganizationId(string organizationId)
        {
            return _inspectionRoundDataReadManager.RetrieveInspectionRoundsByOrganizationId(organizationId);
        }

        public IInspectionRoundModel RetrieveInspectionRoundByInspectionId(string inspectionId)
        {
            return _inspectionRoundDataReadManager.RetrieveInspectionRoundByInspectionId(inspectionId);
        }

        public IList<IIRTestPoint> RetrieveTestpointHierarchy(IList<IIRTestPoint> testpoints)
        {
            return _inspectionRoundDataReadManager.RetrieveTestpointHierarchy(testpoints);
        }
        
        public IList<IIRAsset> GetInspectionAssetDetailsByInspectionId(string inspectionId)
        {
            return _inspectionRoundDataReadManager.GetInspectionAssetDetailsByInspectionId(inspectionId);
        }

        public IList<IInspectionRoundAssetMapModel> GetInspectionAssetAndParentByInspectionId(string inspectionId)
        {
            return _inspectionRoundDataReadManager.GetInspectionAssetAndParentByInspectionId(inspectionId);
        }

        public bool EditInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels)
        {
            // Every change the write manager makes goes through the same transaction, so a false
            // result or an exception undoes all of them.
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand transaction = tm.BeginTransaction())
                    {
                        var result = _irDataManager.EditInspection(transaction, irDetails, inspectionRoundAssetMapModels);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:EditInspection", ex);
                    tm.RollbackTransaction();
                }
                return false;
            }
        }

        /// <summary>
        /// Differs from GetInspectionAssetDetailsByInspectionId in the element type returned:
        /// IEditIRAsset rather than IIRAsset.
        /// </summary>
        public IList<IEditIRAsset> GetInspectionAssetDetailsByInspection(string inspectionId)
        {
            return _inspectionRoundDataReadManager.GetInspectionAssetDetailsByInspection(inspectionId);
        }

        public IInspectionClientDetail GetInspectionClientDetailsByInspectionId(string inspectionId)
        {
            return _inspectionRoundDataReadManager.GetInspectionClientDetailsByInspectionId(inspectionId);
        }

        public bool EditClientDetailsForInspection(IIRDetails irDetails)
        {
            // Only irDetails, with no asset mapping list, is passed to the write manager, inside
            // its own transaction.
            using (ITransactionManager tm = new TransactionManager())
            {
                try
                {
                    using (SQLiteCommand transaction = tm.BeginTransaction())
                    {
                        var result = _irDataManager.EditClientDetailsForInspection(transaction, irDetails);
                        CompleteTransaction(tm, result);
                        return result;
                    }
                }
                catch (Exception ex)
                {
                    ZenmeRexLogger.Logger.LogException("FAILED:EditClientDetailsForInspection", ex);
                    tm.RollbackTransaction();
                }
                return false;
            }
        }
    }
}
