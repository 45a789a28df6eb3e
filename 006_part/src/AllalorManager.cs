/*
 * Defines two class-only marker attributes that subclasses do not inherit; one can also carry a
 * main-manager flag.
 */
using System;

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AllalorManager : Attribute
{
    /// <summary>
    /// Stays false unless the obsolete constructor sets it.
    /// </summary>
    public bool m_IsMainManager;

    public AllalorManager()
    { }

    [Obsolete("Use the AllalorManagerLauncher attribute for the main manager.")]
    public AllalorManager(bool aIsMainManager)
    {
        m_IsMainManager = aIsMainManager;
    }

}

[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public sealed class AllalorManagerLauncher : Attribute
{ }
