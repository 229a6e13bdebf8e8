/*
 * Groups eight label/value rows (name, max, min, average, emissivity, background, standard
 * deviation, delta T) describing one marker. The model constructor wraps each model field, so any
 * null field becomes a hidden row. The parameterless constructor leaves all rows null. Disposal
 * drops the references to the rows without disposing them.
 */
using System.Linq;
using ZenmeRex.Base.Default;
using ZenmeRex.ModelEntities.ReportGeneration.Default;

namespace ZenmeRex.Desktop.ViewModels.Report_Generation.Default
{
    public class MarkerInfoDisplay : ZenmeRexViewModelBase
    {
        protected override void OnDispose(bool disposing)
        {
            Name = null;
            Max = null;
            Min = null;
            Average = null;
            Emissivity = null;
            Background = null;
            StadDeviation = null;
            DeltaT = null;
            base.OnDispose(disposing);
        }

        public KeyValueViewModel Name { get; set; }
        public KeyValueViewModel Max { get; set; }
        public KeyValueViewModel Min { get; set; }
        public KeyValueViewModel Average { get; set; }
        public KeyValueViewModel Emissivity { get; set; }
        public KeyValueViewModel Background { get; set; }
        public KeyValueViewModel StadDeviation { get; set; }
        public KeyValueViewModel DeltaT { get; set; }


        /// <summary>
        /// displayModel itself is dereferenced, so it must not be null; only its individual fields
        /// may be null.
        /// </summary>
        public MarkerInfoDisplay(MarkerInfoDisplayModel displayModel)
        {
            Name = new KeyValueViewModel(displayModel.Name);
            Max= new KeyValueViewModel(displayModel.Max);
            Min= new KeyValueViewModel(displayModel.Min);
            Average= new KeyValueViewModel(displayModel.Average);
            Emissivity= new KeyValueViewModel(displayModel.Emissivity);
            Background= new KeyValueViewModel(displayModel.Background);
            StadDeviation= new KeyValueViewModel(displayModel.StadDeviation);
            DeltaT= new KeyValueViewModel(displayModel.DeltaT);
        }


        /// <summary>
        /// Leaves every row property null, so callers must assign the rows before binding to them.
        /// </summary>
        public MarkerInfoDisplay()
        {

        }


    }
}
