/*
 * Holds one name/value text pair. The copy constructor takes both strings from another instance
 * and throws NullReferenceException when given null, while the parameterless constructor leaves
 * both null.
 */
namespace ZenmeRex.ModelEntities.ReportGeneration.Default
{
    public class KeyValueModel
    {
        #region Constructor 
        public KeyValueModel(KeyValueModel keyValueModel)
        {
            this.Name = keyValueModel.Name;
            this.Value = keyValueModel.Value;
        }
        public KeyValueModel(string name, string value)
        {
            this.Name = name;
            this.Value = value;
        }
        public KeyValueModel()
        { }
        #endregion Constructor

        public string Name { get; set; }
        public string Value { get; set; }
    }
}
