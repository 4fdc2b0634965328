/*
 * Small extension methods for null-tolerant text and inline value transformation.
 */
using System;

namespace DeviceProxy.Helpers
{
    public static class ObjectHelper
    {
        public static string ToStringOrEmpty<TItem>(this TItem item) where TItem : class
        {
            // Null gives an empty string rather than throwing; otherwise the result is the
            // object's own ToString.
            return item != null ? item.ToString() : string.Empty;
        }

        /// <summary>
        /// Mimic F#'s Function Application Operator |>
        /// </summary>
        public static TResult MapTo<TFrom, TResult>(this TFrom from, Func<TFrom, TResult> mapper)
        {
            // Passes the receiver to mapper and returns its result, so a value such as
            // GetStatus().Result can be converted inline within a longer expression.
            return mapper.Invoke(from);
        }
    }
}
