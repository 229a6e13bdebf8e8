/*
 * Exposes inspection round operations by passing each call straight to the injected
 * IIRDataAccessLayer, with the same arguments, and returning its result unchanged. The class adds
 * no validation, caching or error handling, so behaviour on empty or missing ids is whatever the
 * data access layer does. FcServicesFactory creates one instance over a new IRDataAccessLayer and
 * calls Dispose on it.
 */
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface.Inspections;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using ZenmeRex.Services.InspectionRounds.Interface;
using System.Collections.Generic;

namespace ZenmeRex.Services.InspectionRounds.Default
{
    public class InspectionRoundService : IInspectionRoundService
    {
        private readonly IIRDataAccessLayer _irDataAccessLayer;
        /// <summary>
        /// The layer is stored without a null check, so a null argument only fails once a method is
        /// first called.
        /// </summary>
        public InspectionRoundService(IIRDataAccessLayer irDataAccessLayer)
        {
            _irDataAccessLayer = irDataAccessLayer;
        }        

        /// <summary>
        /// Callers can set and read this freely; no method of this class uses it.
        /// </summary>
        public string InspectionId { get; set; }

        public IList<IIRTestPoint> RetrieveTestpointHierarchy(IList<IIRTestPoint> testpoints)
        {
            return _irDataAccessLayer.RetrieveTestpointHierarchy(testpoints);
        }

        public bool CreateDuplicateInspection(string inspectionId, IIRDetails inspectionRoundDetail)
        {
            return _irDataAccessLayer.CreateDuplicateInspection(inspectionId, inspectionRoundDetail);
        }

        public bool DeleteInspectionRound(string inspectionId, string modifiedBy)
        {
            return _irDataAccessLayer.DeleteInspectionRound(inspectionId, modifiedBy);
        }

        public IInspectionRoundModel RetrieveInspectionRoundByInspectionId(string inspectionId)
        {
            return _irDataAccessLayer.RetrieveInspectionRoundByInspectionId(inspectionId);
        }

        public IList<IInspectionRoundModel> RetrieveInspectionRoundsByOrganizationId(string organizationId)
        {
            return _irDataAccessLayer.RetrieveInspectionRoundsByOrganizationId(organizationId);
        }

        /// <summary>
        /// Takes a list of the concrete InspectionRoundAssetMapModel, while
        /// GetInspectionAssetAndParentByInspectionId returns the interface type.
        /// </summary>
        public bool CreateInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels)
        {
            return _irDataAccessLayer.CreateInspection(irDetails, inspectionRoundAssetMapModels);
        }

        public IList<IIRAsset> GetInspectionAssetDetailsByInspectionId(string inspectionId)
        {
            return _irDataAccessLayer.GetInspectionAssetDetailsByInspectionId(inspectionId);
        }

        public IList<IInspectionRoundAssetMapModel> GetInspectionAssetAndParentByInspectionId(string inspectionId)
        {
            return _irDataAccessLayer.GetInspectionAssetAndParentByInspectionId(inspectionId);
        }

        /// <summary>
        /// Uses the same parameter shapes as CreateInspection, handing both the details and the
        /// asset map list to the layer.
        /// </summary>
        public bool EditInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels)
        {
            return _irDataAccessLayer.EditInspection(irDetails, inspectionRoundAssetMapModels);
        }

        public IList<IEditIRAsset> GetInspectionAssetDetailsByInspection(string inspectionId)
        {
            return _irDataAccessLayer.GetInspectionAssetDetailsByInspection(inspectionId);
        }

        public IInspectionClientDetail GetInspectionClientDetailsByInspectionId(string inspectionId)
        {
            return _irDataAccessLayer.GetInspectionClientDetailsByInspectionId(inspectionId);
        }

        public bool EditClientDetailsForInspection(IIRDetails irDetails)
        {
            return _irDataAccessLayer.EditClientDetailsForInspection(irDetails);
        }

        /// <summary>
        /// Does nothing, so disposing this service leaves the data access layer untouched.
        /// </summary>
        public void Dispose()
        {
           
        }
    }
}
