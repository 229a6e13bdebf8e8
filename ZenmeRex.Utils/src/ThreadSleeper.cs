/*
 * Puts Thread.Sleep behind IThreadSleeper; Sleep blocks the calling thread for the given
 * milliseconds.
 */
using System.Threading;

namespace ZenmeRex.Utils;
public class ThreadSleeper : Interface.IThreadSleeper
{
	public void Sleep(int millisecondsTimeout)
	{
		Thread.Sleep(millisecondsTimeout);
	}
}
