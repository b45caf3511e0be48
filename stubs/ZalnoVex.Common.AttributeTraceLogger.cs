// Stand-in for the maker's ZalnoVex.Common.AttributeTraceLogger namespace: only the members this library calls.
using System;

namespace ZalnoVex.Common.AttributeTraceLogger
{
    public class TracePropertyAttribute : Attribute
    {
    }
}
