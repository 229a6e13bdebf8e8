/*
 * Lazily created single shared instance holding a graph's DataTable and its GraphType header. The
 * private constructor forces callers through ExportDataTableModelInstance, which builds the object
 * on first access and returns that same object afterwards.
 */
using ZenmeRex.ModelEntities;
using System.Data;

namespace ThermalImaging.Plugin.Model
{
    public class ExportDataTableModel
    {
        private static ExportDataTableModel _exportDataTableModelInstance;

        private ExportDataTableModel() { }

        public DataTable GraphTable { get; set; }

        public GraphType GraphHeader { get; set; }

        public static ExportDataTableModel ExportDataTableModelInstance
        {
            get
            {
                if (_exportDataTableModelInstance != null)
                    return _exportDataTableModelInstance;

                _exportDataTableModelInstance = new ExportDataTableModel();
                return _exportDataTableModelInstance;
            }
        }
    }
}
