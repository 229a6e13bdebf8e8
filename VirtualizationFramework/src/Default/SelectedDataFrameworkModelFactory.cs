/*
 * Builds the selected-data paging model that matches the entity type T1 and exposes it through
 * SelectedDataFrameworkModel.
 */
using ZenmeRex.ModelEntities.VirtualizationFramework;
using System.Collections.Generic;
using VirtualizationFramework.Interface;


namespace VirtualizationFramework.Default
{
    public class SelectedDataFrameworkModelFactory<T1> : ISelectedDataFrameworkModelFactory<T1> where T1 : ISelectedDataFrameworkBaseModel
    {
        private readonly ISelectedDataFrameworkModel _selectedDataFrameworkModel;

        public SelectedDataFrameworkModelFactory(int pageSize, int maxPagesToMaintainInMemory,
            List<string> selectedDataIds )
        {
            // Only an exact match on IInspectionRoundSelectedAssetModel creates a model. For any
            // other T1 the field stays null, and so does the property.
            if (typeof(T1) == typeof(IInspectionRoundSelectedAssetModel))
            {
                _selectedDataFrameworkModel = new SelectedAssetDataFrameworkModel(pageSize, maxPagesToMaintainInMemory, selectedDataIds);
            }

        }

        public ISelectedDataFrameworkModel SelectedDataFrameworkModel
        {
            get
            {
                return _selectedDataFrameworkModel;
            }
        }

        /// <summary>
        /// Empty. The model handed out by the property has its own Dispose, which this method does
        /// not call.
        /// </summary>
        public void Dispose()
        {
            
        }
    }
}
