/*
 * Runs an action once on the thread pool after a delay given in seconds, and returns a token
 * source the caller can cancel to stop it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DeviceProxy.Helpers
{
    public static class ActionHelper
    {
        public static CancellationTokenSource Defer(Action action, int delayInSec)
        {
            var cts = new CancellationTokenSource();
            Task.Run(async () =>
            {
                // Seconds are converted to milliseconds, so 3 waits 3000 ms. Cancelling during the
                // wait makes Task.Delay throw inside the task, so the action is skipped; the check
                // below covers cancellation that arrives as the delay completes.
                await Task.Delay(delayInSec * 1000, cts.Token).ConfigureAwait(false);
                if (!cts.Token.IsCancellationRequested)
                {
                    action.Invoke();
                }
            });
            return cts;
        }
    }
}
