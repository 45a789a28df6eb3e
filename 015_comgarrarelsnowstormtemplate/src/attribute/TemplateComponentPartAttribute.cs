/*
 * Marker attribute with no data that may be placed once on a field and is inherited.
 */
using System;

namespace com.garrarel.snowstorm.template.attribute
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class TemplateComponentPartAttribute : Attribute
    {
        public TemplateComponentPartAttribute()
            : base()
        {
        }
    }
}
