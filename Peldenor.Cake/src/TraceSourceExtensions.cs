using System;
using System.Diagnostics;
using System.Linq;

namespace Peldenor.Cake {
    /// <summary>
    /// Provides extension methods for the <see cref="TraceSource"/> class.
    /// These extension methods are general purpose and could live in the
    /// System.Diagnostics namespace itself.
    /// </summary>
    public static class TraceSourceExtensions {
        /// <summary>
        /// Generates a trace event for the exception using the specified format and arguments.
        /// The exception must be the first element in the array of arguments.
        /// </summary>
        /// <param name="source">The <see cref="TraceSource"/> to use.</param>
        /// <param name="eventType">One of the <see cref="TraceEventType"/> values that specifies the event type of the trace data.</param>
        /// <param name="eventId">A numeric identifier for the event.</param>
        /// <param name="format">Format string that contains zero or more format items, which correspond to objects in the args array. Note that the exception is automatically pre-pended to the array of args.</param>
        /// <param name="ex">The exception to trace.</param>
        /// <param name="args">An object array containing zero or more objects to format.</param>
        /// <exception cref="T:System.ArgumentNullException">The format is null.</exception>
        public static void TraceException(this TraceSource source, TraceEventType eventType, int eventId, string format, Exception ex, params object[] args) {
            if(source.Switch.Level.HasFlag(SourceLevels.Verbose))
                source.TraceEvent(eventType, eventId, format, new object[] { ex }.Concat(args).ToArray());
            else
                source.TraceEvent(eventType, eventId, format, new object[] { ex.Message }.Concat(args).ToArray());
        }
    }
}
