/*
 * Wraps one inspection round model as a list row, exposing its fields read-only and adding the
 * state the list changes: visibility for search, and whether the round can be sent to the tool.
 * The status string is parsed once at construction and fixes both InspectionStatus and
 * CanCompleteInspectionRound.
 */
using System;
using ZenmeRex.Base.Default;
using ZenmeRex.Base.Interface;
using ZenmeRex.Desktop.ViewModels.InspectionRounds.Interface;
using ZenmeRex.ModelEntities;
using ZenmeRex.ModelEntities.InspectionRounds;
using ZenmeRex.ModelEntities.Membership;
using ZenmeRex.Services.Messages;
using ZenmeRex.Utils;
using Catel.Logging;

namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    public class InspectionRoundViewModel : ZenmeRexViewModelBase, IInspectionRoundViewModel
    {
        private IInspectionRoundModel _inspectionRoundModel;
        private IRStatus _status;
        private bool _canSendInspectionRoundToTool;

        /// <summary>
        /// Starts true, so every row shows until a search hides it.
        /// </summary>
        private bool _isVisible = true;
        public InspectionRoundViewModel(IInspectionRoundModel inspectionRoundModel) : base()
        {
            _inspectionRoundModel = inspectionRoundModel;
            // Enum.TryParse is case-sensitive here: "Open" parses, while an unknown or differently
            // cased value leaves _status at the enum's default.
            Enum.TryParse(_inspectionRoundModel.InspectionStatus, out _status);
            CanCompleteInspectionRound = _status == IRStatus.Open;
        }


        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value; RaisePropertyChanged("IsVisible");

                }
            }
        }


        /// <summary>
        /// Setting true stores true only when the status is not Close, and setting false always
        /// clears it. A true request on a closed round therefore leaves the value false but still
        /// raises the change.
        /// </summary>
        public bool CanSendInspectionRoundToTool
        {
            get
            {
                return _canSendInspectionRoundToTool;
            }
            set
            {
                if (_canSendInspectionRoundToTool == value)
                    return;
                if (value)
                {
                    _canSendInspectionRoundToTool = _status != IRStatus.Close;
                }
                else
                {
                    _canSendInspectionRoundToTool = false;
                }
                RaisePropertyChanged("CanSendInspectionRoundToTool");
            }
        }

        public bool CanCompleteInspectionRound { get; }


        /// <summary>
        /// These read through to the wrapped model on each access, unlike the status, which is
        /// fixed at construction.
        /// </summary>
        public string Id { get { return _inspectionRoundModel.Id; } }

        public string InspectionName { get { return _inspectionRoundModel.InspectionName; } }

        public IRStatus InspectionStatus
        {
            get
            {
                return _status;
            }
        }

        public int NumberOfAssetsOrTestPoints { get { return _inspectionRoundModel.NumberOfAssetsOrTestPoints; } }

        public DateTime ModifiedDate { get { return _inspectionRoundModel.ModifiedDate; } }
        public string ModifiedBy { get { return _inspectionRoundModel.ModifiedBy; } }
    }
}
