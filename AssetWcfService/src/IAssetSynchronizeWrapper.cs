/*
 * Contract for starting asset tasks under a cancellation token and switching the user they run
 * for.
 */
using System.Threading;
using ZenmeRex.ModelEntities.Membership;

namespace AssetWcfService
{
	public interface IAssetSynchronizeWrapper
	{
		void StartAssetTasks(CancellationToken cancellationToken);

		void UpdateCurrentUser(IUser currentUser);
	}
}
