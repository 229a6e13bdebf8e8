using System.Collections.Generic;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// Defines a read manager for Inspection Rounds data.
    /// </summary>
    internal interface IInspectionRoundDataReadManager
    {
        /// <summary>
        /// Retrieves the inspection rounds by organization identifier.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns>
        /// List of inspection rounds in the organization.
        /// </returns>
        IList<IInspectionRoundModel> RetrieveInspectionRoundsByOrganizationId(
            string organizationId);

        /// <summary>
        /// Retrieves the inspection round by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns>
        /// Matching inspection round.
        /// </returns>
        IInspectionRoundModel RetrieveInspectionRoundByInspectionId(
            string inspectionId);

        /// <summary>
        /// Retrieves the inspection round asset map model.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns>
        /// List of inspection round asset map models.
        /// </returns>
        IList<InspectionRoundAssetMapModel>
            RetrieveInspectionRoundAssetMapModel(
            string inspectionId);

        /// <summary>
        /// Fills the inspection round details.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <param name="inspectionRoundDetails">The inspection round details.</param>
        void FillInspectionRoundDetails(
            string inspectionId,
            IIRDetails inspectionRoundDetails);

        /// <summary>
        /// Retrieves the testpoint hierarchy.
        /// </summary>
        /// <param name="testpoints">The testpoints.</param>
        /// <returns>
        /// List of testpoints.
        /// </returns>
        IList<IIRTestPoint> RetrieveTestpointHierarchy(
            IList<IIRTestPoint> testpoints);

        /// <summary>
        /// Gets the inspection asset details by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns>
        /// List of assets.
        /// </returns>
        IList<IIRAsset> GetInspectionAssetDetailsByInspectionId(
            string inspectionId);

        /// <summary>
        /// Gets the inspection asset and parent by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns>
        /// List of asset and parents.
        /// </returns>
        IList<IInspectionRoundAssetMapModel> GetInspectionAssetAndParentByInspectionId(
            string inspectionId);

        /// <summary>
        /// Gets the inspection asset details by inspection.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns>
        /// List of editable assets.
        /// </returns>
        IList<IEditIRAsset> GetInspectionAssetDetailsByInspection(
            string inspectionId);

        /// <summary>
        /// Gets the inspection client details by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns>
        /// Inspection client details.
        /// </returns>
        IInspectionClientDetail GetInspectionClientDetailsByInspectionId(
            string inspectionId);
    }
}
