using System;

/// <summary>
/// Tags a static field as an IGloo singleton.
/// 
/// Note that the tagged class should have an implementation using the
/// singleton/instance pattern.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false)]
public sealed class IGlooAttribute : Attribute
{
    /// <summary>
    /// Marker only with no data; Inherited = false keeps it off derived declarations.
    /// </summary>
    public IGlooAttribute()
    {
    }
}
