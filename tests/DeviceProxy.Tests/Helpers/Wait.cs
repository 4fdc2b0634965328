/*
 * Polls a value until a condition holds or a deadline passes, so tests can wait for work the host
 * does on its own threads.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace DeviceProxy.Tests.Helpers
{
    public static class Wait
    {
        /// <summary>
        /// Polls read until done holds for its value, or fails after the timeout.
        /// </summary>
        public static T Until<T>(Func<T> read, Func<T, bool> done, string what, int seconds = 20)
        {
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var value = read();
                if (done(value)) return value;
                // The deadline is checked only after a failed check, so at least one read always
                // happens, and the message shows the last value read.
                if (watch.Elapsed > TimeSpan.FromSeconds(seconds)) throw new TimeoutException($"Timed out waiting for {what}; last seen: {Describe(value)}");
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Collections are joined with " | " so each entry shows. Strings are excluded because they
        /// enumerate as characters, and null gives null.
        /// </summary>
        private static string Describe(object value) =>
            value is System.Collections.IEnumerable items and not string ? string.Join(" | ", System.Linq.Enumerable.Cast<object>(items)) : value?.ToString();
    }
}
