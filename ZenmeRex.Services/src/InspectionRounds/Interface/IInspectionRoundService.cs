using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;
using System;
using System.Collections.Generic;

namespace ZenmeRex.Services.InspectionRounds.Interface
{
    /// <summary>
    /// Handles creating, editing, copying and deleting inspection rounds, together with their asset
    /// maps and client details. Dispose the service when it is no longer needed.
    /// </summary>
    public interface IInspectionRoundService : IDisposable
    {
        /// <summary>
        /// Creates the inspection.
        /// </summary>
        /// <param name="irDetails">The IR details.</param>
        /// <param name="inspectionRoundAssetMapModels">The inspection round asset map models.</param>
        /// <returns></returns>
        bool CreateInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels);

        /// <summary>
        /// Edits the inspection.
        /// </summary>
        /// <param name="irDetails">The IR details.</param>
        /// <param name="inspectionRoundAssetMapModels">The inspection round asset map models.</param>
        /// <returns></returns>
        bool EditInspection(IIRDetails irDetails, IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels);

        /// <summary>
        /// Deletes the inspection round.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <param name="modifiedBy">The modified by.</param>
        bool DeleteInspectionRound(string inspectionId, string modifiedBy);

        /// <summary>
        /// Creates the duplicate inspection.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <param name="inspectionRoundDetail">The inspection round detail.</param>
        /// <returns></returns>
        bool CreateDuplicateInspection(string inspectionId, IIRDetails inspectionRoundDetail);

        /// <summary>
        /// Retrieves all inspection rounds by organization identifier.
        /// </summary>
        /// <param name="organizationId">The organization identifier.</param>
        /// <returns></returns>
        IList<IInspectionRoundModel> RetrieveInspectionRoundsByOrganizationId(string organizationId);

        /// <summary>
        /// Retrieves the inspection round by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns></returns>
        IInspectionRoundModel RetrieveInspectionRoundByInspectionId(string inspectionId);

        /// <summary>
        /// Retrieves the Inspection round's testpoints.
        /// </summary>
        /// <param name="testpoints">The testpoints.</param>
        /// <returns></returns>
        IList<IIRTestPoint> RetrieveTestpointHierarchy(IList<IIRTestPoint> testpoints);

        /// <summary>
        /// Gets the inspection asset details by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns></returns>
        IList<IIRAsset> GetInspectionAssetDetailsByInspectionId(string inspectionId);

        /// <summary>
        /// Gets the inspection asset and their parent assets by the inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns></returns>
        IList<IInspectionRoundAssetMapModel> GetInspectionAssetAndParentByInspectionId(string inspectionId);

        /// <summary>
        /// Gets the inspection asset details by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns></returns>
        IList<IEditIRAsset> GetInspectionAssetDetailsByInspection(string inspectionId);

        /// <summary>
        /// Gets the inspection client details by inspection identifier.
        /// </summary>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <returns></returns>
        IInspectionClientDetail GetInspectionClientDetailsByInspectionId(string inspectionId);

        /// <summary>
        /// Edits the company details for inspection.
        /// </summary>
        /// <param name="irDetails">The ir details.</param>
        /// <returns></returns>
        bool EditClientDetailsForInspection(IIRDetails irDetails);

        /// <summary>
        /// Gets or sets the inspection identifier.
        /// </summary>
        /// <value>
        /// The inspection identifier.
        /// </value>
        string InspectionId { get; set; }
    }
}
