/*
 * Serializable inspector entry holding an animator parameter name, its kind and its tracked toggle
 * state.
 */
using UnityEngine;

[System.Serializable]
public class ActorBundleLoaderDebugButton
{
    public string m_TriggerName;
    public bool m_BoolValue = false;
    public ActorBundleLoaderDebugButtonType m_Type;
}
