using System;

/// <summary>
/// Tags a static instantiation field as a manager.
/// 
/// A class tagged with this should use the Instance pattern.
/// </summary>
#pragma warning disable 0618
[AttributeUsage(AttributeTargets.Field, Inherited = false)]
public sealed class AllalorManager : Attribute
{
    /// <summary>
    /// True only when set through the obsolete constructor; the parameterless constructor leaves it
    /// false.
    /// </summary>
    public bool m_IsMainManager;
    public AllalorManager ()
    {
    }

    /// <summary>
    /// Tags a manager for presence in the main manager load.
    /// </summary>
    [Obsolete("Use the AllalorManagerLauncher attribute for the main manager.")]
    public AllalorManager(bool aIsMainManager)
    {
        // Field stays public so existing code reading the flag still compiles while callers move
        // to AllalorManagerLauncher.
        m_IsMainManager = aIsMainManager;
    }
}

/// <summary>
/// Tags a static instantiation field as the launcher/loader for the main manager.
/// </summary>
[AttributeUsage(AttributeTargets.Field, Inherited = false)]
#pragma warning restore 0618
public sealed class AllalorManagerLauncher : Attribute
{
    /// <summary>
    /// Marker only: it carries no data, and Inherited = false limits it to the tagged field itself.
    /// </summary>
    public AllalorManagerLauncher()
    { }
}
