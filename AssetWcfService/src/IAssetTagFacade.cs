/*
 * Contract for synchronizing asset tag data under a cancellation token and updating its current
 * user.
 */
using System.Threading;
using ZenmeRex.ModelEntities.Membership;

namespace AssetWcfService
{
	public interface IAssetTagFacade
	{
		void SyncronizeData(CancellationToken cancellationToken);

		void UpdateCurrentUser(IUser currentUser);
	}
}
