using System;
using System.Threading;

namespace msclr
{
    /// <summary>
    /// Holds the monitor of an object from construction until release() or Dispose, whichever
    /// comes first.
    /// </summary>
    internal sealed class @lock : IDisposable
    {
        private object _target;

        public @lock(object target)
        {
            Monitor.Enter(target);
            _target = target;
        }

        public void release()
        {
            object target = _target;
            _target = null;
            if (target != null)
            {
                Monitor.Exit(target);
            }
        }

        public void Dispose()
        {
            release();
        }
    }
}
