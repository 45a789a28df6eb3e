using System;

/// <summary>
/// Status-icon side of the need systems: a registered need system's satisfaction changes are
/// told to the status displays through OnStatusChanged.
/// </summary>
public static class TStatusIconConfigHelper
{
    public static event Action OnStatusChanged = delegate { };

    public static void RegisterNeedSystem(NeedSystem aNeedSystem)
    {
        aNeedSystem.OnSatisfactionLevelChanged += RaiseStatusChanged;
    }

    private static void RaiseStatusChanged()
    {
        OnStatusChanged();
    }
}
