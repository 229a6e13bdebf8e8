/*
 * Data contract with no DataMember fields, so it carries no values when serialized.
 */
using System.Runtime.Serialization;

namespace AssetWcfService.CallBack.Default
{
	[DataContract]
	public class AssetCallBackEntity
	{
		#region Constructor

		public AssetCallBackEntity()
		{

		}

		#endregion
	}
}
