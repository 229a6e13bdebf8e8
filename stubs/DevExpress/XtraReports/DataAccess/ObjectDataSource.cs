// Stand-in for DevExpress.DataAccess.ObjectBinding.ObjectDataSource (DevExpress not served): a
// component naming the .NET type (or object) a report binds to.
using System.ComponentModel;

namespace DevExpress.DataAccess.ObjectBinding
{
    public partial class ObjectDataSource : Component, ISupportInitialize
    {
        public ObjectDataSource()
        {
        }

        public ObjectDataSource(IContainer container)
        {
            container?.Add(this);
        }

        public object DataSource { get; set; }

        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
