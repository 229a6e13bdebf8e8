/*
 * Keeps one shared provider that fetches measurement types through a resolved client, turns them
 * into MeasurementType objects sorted by description, and caches them for the MeasurementTypes
 * property. MeasurementTypes stays null until RefreshReferenceData or
 * LoadReferenceDataFromDataBase has run. Both loaders replace the cache and set each entry's
 * category from its category id through the enum mapping service.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Threading.Tasks;
using Catel.IoC;
using ZenmeRex.CommonServices.EnumMapping;

using ZenmeRex.ModelEntities.Measurements;
using ZenmeRex.ModelEntities.Measurements.Default;
using ZenmeRex.Services.BaseService.Interface;
using ZenmeRex.Services.WebApiClients;

namespace ZenmeRex.Services.BaseService.Default
{
	public class MeasurementTypeProvider : IMeasurementTypeProvider
	{
		#region Private Fields
		private readonly IEnumMappingService _enumMappingService;
		private static MeasurementTypeProvider _instance ;
		private readonly IZenmeRexClient _zenmeRexClient;
		private IEnumerable<IMeasurementType> _measurementTypes;
		#endregion

		#region Private Methods
		private IEnumerable<IMeasurementType> GetMeasurementTypes()
		{
			var measurementTypes = _zenmeRexClient.GetMeasurementTypes();
			if ( measurementTypes == null || measurementTypes.measurementType == null || !measurementTypes.measurementType.Any() )
			{
				// The empty-response path yields an empty sequence, not null.
				return Enumerable.Empty<IMeasurementType>();
			}
			// ToArray builds the sorted objects once, so the category assignments made by the
			// loaders stay on the same instances that MeasurementTypes later returns.
			var _measTypes = measurementTypes.measurementType.Select( x =>
				new MeasurementType( x.measTypeId, x.adminDesc, x.symbol, x.measCategoryId, x.measTypeId,
				                     x.baseMultiplier, x.baseMeasTypeKey ) ).OrderBy( x => x.Description ).ToArray();
			return _measTypes;
		}
		#endregion

		#region Constructors

		/// <summary>
		/// Builds the shared instance the first time the type is used.
		/// </summary>
		static MeasurementTypeProvider()
		{
			_instance = new MeasurementTypeProvider() ;
		}

		private MeasurementTypeProvider()
		{
			_zenmeRexClient = this.GetServiceLocator().ResolveType< IZenmeRexClient>() ;
			_enumMappingService = this.GetServiceLocator().ResolveType< IEnumMappingService>() ;
		}
		#endregion

		#region Public Properties

		public static MeasurementTypeProvider Instance
		{
			get
			{
				// Only null after ClearInstance; a new instance resolves its client and mapping
				// service again.
				if ( _instance == null )
				{
					_instance = new MeasurementTypeProvider() ;
				}

				return _instance ;
			}
		}

		public IEnumerable<IMeasurementType> MeasurementTypes => _measurementTypes ;

		#endregion


		#region IMeasurementTypeProvider Members

		public async Task<bool> UpdateDatabaseWithNewMeasurementTypes()
		{
			return await _zenmeRexClient.UpdateMeasurementCacheData();
		}


		public async Task<bool> RefreshReferenceData()
		{
			// The cached list is reloaded whatever the cache update returns; only that update
			// result reaches the caller.
			var isSuccessful = await _zenmeRexClient.UpdateMeasurementCacheData() ;
			_measurementTypes = GetMeasurementTypes() ;
			if ( _measurementTypes != null && _measurementTypes.Any() )
			{
				foreach ( var measurementType in _measurementTypes )
				{
					measurementType.MeasurementCategory =
						_enumMappingService.GuessMeasurementCategoryFromId( measurementType.MeasurementCategoryId ) ;
				}
			}

			return isSuccessful ;
		}

		public bool LoadReferenceDataFromDataBase()
		{
			_measurementTypes = GetMeasurementTypes() ;
			// False when nothing came back, but the cache has already been replaced by the empty
			// sequence.
			if ( _measurementTypes == null || !_measurementTypes.Any() )
			{
				return false ;
			}

			foreach ( var measurementType in _measurementTypes )
			{
				measurementType.MeasurementCategory =
					_enumMappingService.GuessMeasurementCategoryFromId( measurementType.MeasurementCategoryId ) ;
			}

			return true ;
		}

		public static void ClearInstance()
		{
			_instance = null;
		}
		#endregion
	}
}
