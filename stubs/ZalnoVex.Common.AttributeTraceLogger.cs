// Stand-in for the maker's ZalnoVex.Common.AttributeTraceLogger namespace: only the members this library calls.
using System;

namespace ZalnoVex.Common.AttributeTraceLogger
{
    /// <summary>
    /// Marks a property whose changes are traced, under the given trace category.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class TracePropertyAttribute : Attribute
    {
        /// <summary>
        /// The trace category the property changes are logged under.
        /// </summary>
        public string Category { get; set; }
    }
}
