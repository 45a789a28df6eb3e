/*
 * Single-use, class-only marker based on RemoteClassAttribute. Template carries it, and Inherited
 * = true extends it to subclasses.
 */
using System;
using SollaBex.attribute;

namespace com.garrarel.snowstorm.template.attribute
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class TemplateComponentAttribute : RemoteClassAttribute
    {
        public TemplateComponentAttribute()
            : base()
        {
        }
    }
}
