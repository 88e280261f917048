/*
 * Marker attribute whose AllowInvoke flag is true unless it is set otherwise where the attribute
 * is applied.
 */
using System;

namespace QueuingSystem.Common.Reflection
{
    public class AllowInvokeAttribute : Attribute
    {
        public bool AllowInvoke { get; set; }

        public AllowInvokeAttribute()
        {
            AllowInvoke = true;
        }
    }
}
