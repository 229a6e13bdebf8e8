/*
 * Wraps a System.Timers.Timer whose Elapsed events are forwarded as the argument-less TimerElapsed
 * event; StartTimer begins the ticks and Dispose detaches the forwarding handler.
 */
using System;
using System.Timers;

namespace ZenmeRex.Utils;
public class TimerWrapper : Interface.ITimerWrapper, IDisposable
{
	private readonly Timer _timer;

	public event Delegates.TimerElapse TimerElapsed;

	public TimerWrapper(double interval)
	{
		// The interval is in milliseconds; Elapsed runs on a thread-pool thread, so TimerElapsed
		// handlers run off the caller's thread.
		_timer = new Timer(interval);
		_timer.Elapsed += Timer_Elapsed;
	}

	private void Timer_Elapsed(object sender, ElapsedEventArgs e)
	{
		TimerElapsed?.Invoke();
	}

	public void StartTimer()
	{
		_timer.Start();
	}

	public void Dispose()
	{
		_timer.Elapsed -= Timer_Elapsed;
	}
}
