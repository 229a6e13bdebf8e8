/*
 * Forwards the two events of one BackgroundWorker to its own events, whose handlers get only the
 * event args. A caller subscribes OnDoWork and OnRunWorkerCompleted, then calls RunWorkerAsync;
 * Dispose detaches the handlers and disposes the worker.
 */
using System.ComponentModel;
using ZenmeRex.Utils.Delegates;

namespace ZenmeRex.Utils;
/// <summary>
/// A BackgroundWorker behind the <see cref="Interface.IBackgroundWorkerUtil"/> events: OnDoWork
/// runs on a worker thread, OnRunWorkerCompleted on the starting thread's context.
/// </summary>
public class BackgroundWorkerUtil : Interface.IBackgroundWorkerUtil
{
	private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker();

	public event DoWorkEventArgsDelegate OnDoWork;

	public event RunWorkerCompletedEventArgsDelegate OnRunWorkerCompleted;

	public BackgroundWorkerUtil()
	{
		_backgroundWorker.DoWork += BackgroundWorker_DoWork;
		_backgroundWorker.RunWorkerCompleted += BackgroundWorker_RunWorkerCompleted;
	}

	private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		// Whatever a handler sets on e.Result, or any exception it throws, reaches the completion
		// handler through RunWorkerCompletedEventArgs.
		OnDoWork?.Invoke(e);
	}

	private void BackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
	{
		OnRunWorkerCompleted?.Invoke(e);
	}

	public void RunWorkerAsync()
	{
		// BackgroundWorker throws InvalidOperationException if this is called while a run is still
		// busy.
		_backgroundWorker.RunWorkerAsync();
	}

	public void Dispose()
	{
		_backgroundWorker.DoWork -= BackgroundWorker_DoWork;
		_backgroundWorker.RunWorkerCompleted -= BackgroundWorker_RunWorkerCompleted;
		_backgroundWorker.Dispose();
	}
}
