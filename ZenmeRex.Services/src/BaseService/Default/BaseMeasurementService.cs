/*
 * Holds the measurement-type reference data and the data access layer that concrete measurement
 * services build on. Both constructors take a type provider (the parameterless one uses the
 * provider's shared instance) and resolve the data access layer through the Catel service locator.
 * The load and refresh methods ask the provider to reload, then copy its MeasurementTypes into
 * _measurementTypes for subclasses to query.
 */
using Catel.IoC;
using ZenmeRex.DAL.Factory;
using ZenmeRex.DAL.Interface;
using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.Services.BaseService.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ZenmeRex.Services.BaseService.Default
{   
    public class BaseMeasurementService: IBaseMeasurementService
    {        
        private readonly IMeasurementTypeProvider _measurementTypeProvider;
        protected readonly IDataAccessLayer _dataAccessLayer;
        /// <summary>
        /// Null until one of the load or refresh methods has copied the provider's list.
        /// </summary>
        protected IEnumerable<IMeasurementType> _measurementTypes;
        
        public BaseMeasurementService()
        {            
            _measurementTypeProvider = MeasurementTypeProvider.Instance;
            var _databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = _databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();            
        }
        public BaseMeasurementService(IMeasurementTypeProvider measurementTypeProvider)
        {   
            _measurementTypeProvider = measurementTypeProvider;
            var _databaseAccessFactory = this.GetServiceLocator().ResolveType<IDatabaseAccessFactory>();
            _dataAccessLayer = _databaseAccessFactory.GetDataAccessLayer<IDataAccessLayer>();            
        }

        /// <summary>
        /// The provider's list is copied even when the refresh reports failure, so the field
        /// mirrors whatever the provider holds afterwards.
        /// </summary>
        public async Task<bool> RefreshReferenceData()
        {
            var refreshStatus = await _measurementTypeProvider.RefreshReferenceData();
            _measurementTypes = _measurementTypeProvider.MeasurementTypes;
            return refreshStatus;
        }

        /// <summary>
        /// Unlike LoadReferenceDataForServiceFromDataBase, a successful load here also asks the
        /// provider to write new measurement types back to the database; on failure
        /// _measurementTypes is left as it was.
        /// </summary>
        public bool LoadReferenceDataFromDataBase()
        {
            if (_measurementTypeProvider.LoadReferenceDataFromDataBase())
            {
                _measurementTypes = _measurementTypeProvider.MeasurementTypes;
                _measurementTypeProvider.UpdateDatabaseWithNewMeasurementTypes();
                return true;
            }
            return false;
        }

        public bool LoadReferenceDataForServiceFromDataBase()
        {
            if (_measurementTypeProvider.LoadReferenceDataFromDataBase())
            {
                _measurementTypes = _measurementTypeProvider.MeasurementTypes;
                return true;
            }

            return false;
        }
        public bool InsertIntoFswSkipTable(List<ModelEntities.FileManagement.Interface.IFswSkipTable> fswSkipLists)
        {
            return _dataAccessLayer.InsertIntoFswSkipTable(fswSkipLists);
        }
    }
}
