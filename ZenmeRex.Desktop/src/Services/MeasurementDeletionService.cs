/*
 * Marks measurements as deleted and tells listeners which ids succeeded. The public methods can
 * ask a Yes/No question first, then delete either the globally selected measurements or one id
 * with its category. Each deletion goes through DeleteSingleMeasurement, which sends acoustic
 * measurements to the acoustic service and all others to the measurement service.
 * OnMeasurementsDeleted carries only the ids that reported success. A separate overload removes
 * files and folders from disk after confirmation.
 */
using Catel.Services;
using ZenmeRex.ModelEntities;
using ZenmeRex.Services.AcousticMeasurements.Interface;
using ZenmeRex.Services.Messages;
using ZenmeRex.Services.Measurements;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZenmeRex.Desktop.VirtualizationFrameworkViewModel;
using ZenmeRex.Utils.Interface;
using ZenmeRex.Utils;
using ZenmeRex.Language;
using ZenmeRex.Services.Factory.Interface;
using Catel.IoC;
using System.IO;

namespace ZenmeRex.Desktop.Services
{
    public class MeasurementDeletionService : IMeasurementDeletionService
    {
        #region Private
        private readonly IApplicationMessageService _messageService;
        private readonly IMeasurementService _measurementService;
        /// <summary>
        /// Resolved from the services factory at the start of each deletion run rather than in the
        /// constructor; DeleteSingleMeasurement depends on that having happened first.
        /// </summary>
        private IAcousticMeasurementService _acousticMeasurementService;
        private IFileUtilInstance _fileUtilInstance;
        /// <summary>
        /// Asks a Yes/No question with a question icon under the localized DELETE_MEASUREMENTS
        /// title and returns the user's answer.
        /// </summary>
        private async Task<MessageResult> ShowConfirmDeleteMessage(string message) => await _messageService.Show(message, LanguageLookup.GetString("DELETE_MEASUREMENTS"), MessageButton.YesNo, MessageImage.Question);

        /// <summary>
        /// Delete single measurement from the database and move measurement to recycle folder.
        /// </summary>
        /// <param name="measurement">Measurement id to be deleted</param>
        /// <param name="measurementCategory">Category of the measurement which needs to be deleted</param>
        /// <returns></returns>
        private bool DeleteSingleMeasurement(string measurement, MeasurementCategory measurementCategory)
        {
            // An acoustic measurement counts as deleted only if the acoustic service reports
            // success. For any other category the status update is made and the id is counted as
            // deleted without checking a result.
            if (measurementCategory == MeasurementCategory.AcousticMeasurement)
            {
                bool status = _acousticMeasurementService.UpdateAcousticMeasurementGroupWithDeletedStatus(measurement, LocalDataStatus.Delete);

                return status;
            }
            else
            {
                _measurementService.UpdateMeasurementDetailWithDeletedStatus(measurement, LocalDataStatus.Delete, measurementCategory);

                return true;
            }
        }
        #endregion

        public MeasurementDeletionService(IApplicationMessageService appMessageService, IMeasurementService measurementService)
        {
            _messageService = appMessageService;
            _measurementService = measurementService;
        }

        #region Public Events
        public event EventHandler<IEnumerable<string>> OnMeasurementsDeleted;
        #endregion

        #region Public

        /// <summary>
        /// Delete selected measurements from the database based on SelectedMeasurements
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteSelectedMeasurements(bool needPromt, string message)
        {
            bool resut = true;
            if (needPromt)
            {
                if (await ShowConfirmDeleteMessage(message) == MessageResult.Yes)
                {
                    var deletedItems = DeleteSelectedMeasurements();
                    NotifyMeasuremetDeletionMessage(deletedItems);
                }
            }
            else
            {
                var deletedItems = DeleteSelectedMeasurements();
                NotifyMeasuremetDeletionMessage(deletedItems);
            }
            return resut;
        }

        /// <summary>
        /// This overload always asks first. After Yes, each path is deleted as a folder if a
        /// directory exists there and as a file otherwise; any other answer leaves everything in
        /// place.
        /// </summary>
        public async Task DeleteSelectedMeasurements(string message, IList<string> filesToDeleteList)
        {
            if (await ShowConfirmDeleteMessage(message) == MessageResult.Yes)
            {
                foreach(var item in filesToDeleteList)
                {
                    if(Directory.Exists(item))
                    {
                        FileUtils.DeleteFolder(item);
                    }
                    else
                    {
                        FileUtils.DeleteFile(item);
                    }
                }                
            }
        }

        /// <summary>
        /// Delete selected measurement from the database based on Id and category.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> DeleteMeasurements(bool needPromt, string id, string message, MeasurementCategory category)
        {
            bool resut = true;
            if (needPromt)
            {

                if (await ShowConfirmDeleteMessage(message) == MessageResult.Yes)
                {
                    var deletedItems = DeleteSelectedSingleMeasurement(id, category);
                    NotifyMeasuremetDeletionMessage(deletedItems);
                }
            }
            else
            {
                var deletedItems = DeleteSelectedSingleMeasurement(id, category);
                NotifyMeasuremetDeletionMessage(deletedItems);
            }
            return resut;
        }
        #endregion

        #region Private
        private void NotifyMeasuremetDeletionMessage(IEnumerable<string> deletedItems)
        {
            // A null or empty result raises no event, so subscribers only hear about at least one
            // deleted id.
            if (deletedItems != null && deletedItems.Any())
            {
                OnMeasurementsDeleted?.Invoke(this, deletedItems);
            }
        }

        private IEnumerable<string> DeleteSelectedMeasurements()
        {
            List<string> deletedItemsIndex = new List<string>();
            // Ids and categories are paired by position, so Measurements[i] is deleted with
            // SelectedPairs[i].Value. Both collections must be in the same order, and having fewer
            // pairs than ids throws ArgumentOutOfRangeException.
            var types = SelectedMeasurements.Instance.SelectedPairs.ToList();
            var selectedMeasurments = SelectedMeasurements.Instance.Measurements;

            _acousticMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            _fileUtilInstance = FileUtilInstance.Instance;

            for (int i = 0; i < selectedMeasurments.Count; i++)
            {
                // Ids whose deletion reports false are left out of the result passed to listeners.
                if (DeleteSingleMeasurement(selectedMeasurments[i], types[i].Value))
                {
                    deletedItemsIndex.Add(selectedMeasurments[i]);

                }
            }

            return deletedItemsIndex;
        }

        private IEnumerable<string> DeleteSelectedSingleMeasurement(string id, MeasurementCategory category)
        {
            List<string> deletedItemsIndex = new List<string>();
            _acousticMeasurementService = this.GetServiceLocator().ResolveType<IFcServicesFactory>().GetFcService<IAcousticMeasurementService>();
            if (DeleteSingleMeasurement(id, category))
            {
                deletedItemsIndex.Add(id);
            }
            return deletedItemsIndex;
        }
        #endregion
    }
}
