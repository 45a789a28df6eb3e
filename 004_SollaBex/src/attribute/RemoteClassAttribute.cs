/*
 * Declares an attribute for a class or struct that holds an alias string, null unless set; one per
 * type, not inherited.
 */
using System;

namespace SollaBex.attribute
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    public class RemoteClassAttribute : Attribute
    {
        public string alias { get; set; }
        public RemoteClassAttribute()
        {
            alias = null;
        }
    }
}
