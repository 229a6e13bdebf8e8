using System;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;

namespace ZenmeRex.Utils;
/// <summary>
/// Instance form of <see cref="AsyncUtils"/>, so that services can take it as a dependency.
/// </summary>
public class AsyncUtilsSingleton : Interface.IAsyncUtilsSingleton
{
	public static AsyncUtilsSingleton Instance { get; } = new AsyncUtilsSingleton();

	private AsyncUtilsSingleton()
	{
	}

	public Task ExecuteAsync(Action asyncTask)
	{
		return AsyncUtils.ExecuteAsync(asyncTask);
	}

	public Task<TResult> ExecuteAsync<TResult>(Func<TResult> asyncTask)
	{
		return AsyncUtils.ExecuteAsync(asyncTask);
	}

	public void ExecuteOnUIThread(Action task)
	{
		AsyncUtils.ExecuteOnUIThread(task);
	}

	/// <summary>
	/// Shows the wait cursor as val says while the task runs on the UI thread.
	/// </summary>
	public T ExecuteOnUIThread<T>(Func<T> task, bool val)
	{
		T result = default(T);
		AsyncUtils.ExecuteOnUIThread(delegate
		{
			HandleMouseWait(val);
			result = task();
		});
		return result;
	}

	public void ExecuteAsyncOnUIThread(Action task)
	{
		AsyncUtils.ExecuteOnAsyncUIThread(task);
	}

	public void ExecuteAsyncOnUIThread(Action task, DispatcherPriority priority)
	{
		AsyncUtils.ExecuteOnAsyncUIThread(task, priority);
	}

	/// <summary>
	/// Without a WPF application there is no cursor to set.
	/// </summary>
	public void HandleMouseWait(bool isShowWaitProgress)
	{
		if (!AsyncUtils.HasUIThread)
		{
			return;
		}
		AsyncUtils.ExecuteOnUIThread(delegate
		{
			Mouse.OverrideCursor = isShowWaitProgress ? Cursors.Wait : null;
		});
	}

	public void ExecuteOnAsyncUIThreadOnContextIdle(Action task)
	{
		AsyncUtils.ExecuteOnAsyncUIThread(task, DispatcherPriority.ContextIdle);
	}
}
