/*
 * Pushes one computed value to an observer while containing any exception.
 */
using System;
using Microsoft.Extensions.Logging;

namespace DeviceProxy.Helpers
{
    public static class ObserverHelper
    {
        public static void EmitAsEvent<T>(this IObserver<T> observable, Func<T> getData, ILogger logger = null)
        {
            try
            {
                // Both getData and the observer's OnNext run inside the try, so a failure in
                // either is logged, or silently dropped when no logger is given, and never reaches
                // the caller; if getData fails, nothing is emitted.
                observable.OnNext(getData.Invoke());
            }
            catch (Exception e)
            {
                logger?.LogError(e, "Error while emitting event");
            }
        }
    }
}
