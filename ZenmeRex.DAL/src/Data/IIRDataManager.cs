using System.Collections.Generic;
using System.Data.SQLite;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.InspectionRounds.Default;

namespace ZenmeRex.DAL.Data
{
    /// <summary>
    /// Defines an interface for the Inspection Rounds data manager.
    /// </summary>
    public interface IIRDataManager
    {
        /// <summary>
        /// Creates the inspection over the specified command.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="irDetails">The ir details.</param>
        /// <param name="inspectionRoundAssetMapModels">The inspection round asset map models.</param>
        /// <returns>
        /// Boolean value of the call.
        /// </returns>
        bool CreateInspection(
            SQLiteCommand cmd,
            IIRDetails irDetails,
            IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels);

        /// <summary>
        /// Deletes the inspection round.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="inspectionId">The inspection identifier.</param>
        /// <param name="modifiedBy">The modified by.</param>
        /// <returns>
        /// Boolean value of the call.
        /// </returns>
        bool DeleteInspectionRound(
            SQLiteCommand cmd,
            string inspectionId,
            string modifiedBy);

        /// <summary>
        /// Edits the inspection.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="irDetails">The ir details.</param>
        /// <param name="inspectionRoundAssetMapModels">The inspection round asset map models.</param>
        /// <returns>
        /// Boolean value of the call.
        /// </returns>
        bool EditInspection(
            SQLiteCommand cmd,
            IIRDetails irDetails,
            IList<InspectionRoundAssetMapModel> inspectionRoundAssetMapModels);

        /// <summary>
        /// Edits the client details for inspection.
        /// </summary>
        /// <param name="cmd">The command.</param>
        /// <param name="irDetails">The ir details.</param>
        /// <returns>
        /// Boolean value of the call.
        /// </returns>
        bool EditClientDetailsForInspection(
            SQLiteCommand cmd,
            IIRDetails irDetails);
    }
}
