/*
 * A flat row of CNX measurement values for export, with every field a string. DisplayName
 * attributes give captions that differ from the property names, for components that read them; for
 * example, Test_Limit is captioned "Time Limit". Properties without the attribute keep their own
 * names.
 */
using System.ComponentModel;

namespace ZenmeRex.ModelEntities.Export
{
    public class CnxExportModel
    {
        public string Description { get; set; }

        [DisplayName("Test Tag")]
        public string TestTag { get; set; }

        public string Ohms { get; set; }

        [DisplayName("V DC")]
        public string V_DC { get; set; }

        [DisplayName("A DC")]
        public string A_DC { get; set; }

        [DisplayName("Test Duration")] 
        public string TestDuration { get; set; }

        public string Capacitance { get; set; }

        [DisplayName("PI")]
        public string Pi { get; set; }

        [DisplayName("DAR")]
        public string Dar { get; set; }

        public string Voltage { get; set; }

        public string Ramp { get; set; }

        [DisplayName("Time Limit")]
        public string Test_Limit { get; set; }

        [DisplayName("Test Ended")]
        public string Test_Ended { get; set; }

        [DisplayName("Model Name")]
        public string ModelName { get; set; }
    }
}
