using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace ZenmeRex.Utils;
/// <summary>
/// Runs work on the thread pool or on the UI thread. Without a WPF application (a service or a
/// console) there is no UI thread, and "UI thread" work runs on the calling thread.
/// </summary>
public static class AsyncUtils
{
	private static bool _noWpf;

	/// <summary>
	/// The dispatcher of the running WPF application, or null when there is none.
	/// </summary>
	private static Dispatcher UIDispatcher
	{
		get
		{
			if (_noWpf)
			{
				return null;
			}
			try
			{
				return GetApplicationDispatcher();
			}
			catch (Exception e) when (e is FileNotFoundException || e is TypeLoadException)
			{
				// PresentationFramework is missing (e.g. under Mono).
				_noWpf = true;
				return null;
			}
		}
	}

	internal static bool HasUIThread => UIDispatcher != null;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private static Dispatcher GetApplicationDispatcher()
	{
		return System.Windows.Application.Current?.Dispatcher;
	}

	public static Task ExecuteAsync(Action asyncTask)
	{
		return Task.Run(asyncTask);
	}

	public static Task<TResult> ExecuteAsync<TResult>(Func<TResult> asyncTask)
	{
		return Task.Run(asyncTask);
	}

	/// <summary>
	/// Runs the task on the UI thread and waits for it.
	/// </summary>
	public static void ExecuteOnUIThread(Action task)
	{
		Dispatcher dispatcher = UIDispatcher;
		if (dispatcher == null || dispatcher.CheckAccess())
		{
			task();
		}
		else
		{
			dispatcher.Invoke(DispatcherPriority.Normal, task);
		}
	}

	/// <summary>
	/// Queues the task on the UI thread and returns at once; the returned task completes when the
	/// queued one has run.
	/// </summary>
	public static Task ExecuteOnAsyncUIThread(Action task)
	{
		return ExecuteOnAsyncUIThread(task, DispatcherPriority.Normal);
	}

	internal static Task ExecuteOnAsyncUIThread(Action task, DispatcherPriority priority)
	{
		Dispatcher dispatcher = UIDispatcher;
		if (dispatcher == null)
		{
			task();
			return Task.FromResult(0);
		}
		return dispatcher.BeginInvoke(priority, task).Task;
	}

	/// <summary>
	/// Completes when the task does or when the timeout has passed, whichever comes first; a
	/// task still running then is left to run on.
	/// </summary>
	public static async Task TimeoutAfter(Task task, TimeSpan timeout)
	{
		await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false);
	}
}
