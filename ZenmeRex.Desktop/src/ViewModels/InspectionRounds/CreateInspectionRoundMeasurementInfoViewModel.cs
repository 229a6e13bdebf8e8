/*
 * Measurement step of creating an inspection round; all its behaviour comes from
 * InspectionRoundBaseMeasurementInfoViewModel.
 */
namespace ZenmeRex.Desktop.ViewModels.InspectionRounds
{
    internal class CreateInspectionRoundMeasurementInfoViewModel : InspectionRoundBaseMeasurementInfoViewModel, Interface.ICreateInspectionRoundMeasurementInfoViewModel
    {

        #region - Constructors -

        public CreateInspectionRoundMeasurementInfoViewModel()
        {
        }

        #endregion
    }
}
