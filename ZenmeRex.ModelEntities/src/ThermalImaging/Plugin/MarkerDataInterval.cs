namespace ZenmeRex.ModelEntities.ThermalImaging.Plugin
{
    /// <summary>
    /// Class to have group of key/value pair of dropdown
    /// </summary>
    public class MarkerDataInterval
    {
        /// <summary>
        /// Display name and type for a dropdown entry; both are fixed at construction.
        /// </summary>
        public string Name { get; private set; }
        public MarkerDataIntervalType Type { get; private set; }

        public MarkerDataInterval(string name, MarkerDataIntervalType type)
        {
            this.Name = name;
            this.Type = type;
        }
    }
}
