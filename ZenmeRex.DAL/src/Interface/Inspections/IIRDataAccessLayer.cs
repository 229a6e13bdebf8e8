/*
 * Declares the data access contract for inspection rounds: creating, editing, duplicating and
 * deleting a round, and reading rounds by organization or inspection id along with the assets,
 * test points and client details tied to one inspection.
 */
using System.Collections.Generic;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;


namespace ZenmeRex.DAL.Interface.Inspections
{
    public interface IIRDataAccessLayer
    {
        /// <summary>
        /// Takes the round's details together with its asset map entries, so one call carries both
        /// the round and its asset links.
        /// </summary>
        bool CreateInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels);
        IList<IInspectionRoundModel> RetrieveInspectionRoundsByOrganizationId(string organizationId);
        IInspectionRoundModel RetrieveInspectionRoundByInspectionId(string inspectionId);
        bool DeleteInspectionRound(string inspectionId, string modifiedBy);
        /// <summary>
        /// Takes the id of an existing inspection plus a separate details object.
        /// </summary>
        bool CreateDuplicateInspection(string inspectionId, IIRDetails inspectionRoundDetail);

        /// <summary>
        /// Arranges the the children items based on its parent id.
        /// </summary>
        /// <param name="testpoints">The testpoints list.</param>
        /// <returns><paramref name="testpoints"/>list of testpoints arranged based on parent in sequence.</returns>
        IList<IIRTestPoint> RetrieveTestpointHierarchy(IList<IIRTestPoint> testpoints);
        IList<IIRAsset> GetInspectionAssetDetailsByInspectionId(string inspectionId);
        IList<IInspectionRoundAssetMapModel> GetInspectionAssetAndParentByInspectionId(string inspectionId);
        /// <summary>
        /// Has the same parameters as CreateInspection, so an edit passes the asset map entries as
        /// well as the details.
        /// </summary>
        bool EditInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels);
        IList<IEditIRAsset> GetInspectionAssetDetailsByInspection(string inspectionId);
        IInspectionClientDetail GetInspectionClientDetailsByInspectionId(string inspectionId);
        bool EditClientDetailsForInspection(IIRDetails irDetails);
    }
}
