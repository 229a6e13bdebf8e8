// Stand-in for DevExpress.XtraReports.Parameters (DevExpress not served): report parameters
// with their values and static look-up lists.
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.XtraReports.Parameters
{
    public partial class Parameter
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public bool MultiValue { get; set; }

        public object Value { get; set; }

        public ValueSourceSettings ValueSourceSettings { get; set; }
    }

    public partial class ParameterCollection : List<Parameter>
    {
        /// <summary>The parameter of that name, or null when the report declares none.</summary>
        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);
    }

    public abstract partial class ValueSourceSettings
    {
    }

    public partial class StaticListLookUpSettings : ValueSourceSettings
    {
        public List<LookUpValue> LookUpValues { get; } = new List<LookUpValue>();
    }

    public partial class LookUpValue
    {
        public LookUpValue(object value, string description)
        {
            this.Value = value;
            this.Description = description;
        }

        public object Value { get; set; }

        public string Description { get; set; }
    }
}
