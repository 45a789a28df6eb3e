namespace BelmeZa
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Holds the layer list as an asset so layers can be edited in the Editor without a
    /// MonoBehaviour.
    /// </summary>
    public class LayerSettings : ScriptableObject // Used Scriptable Object to allow editing these inside Editor, without needing MonoBehaviour and NonSerialized or HideInInspector
    {
        public List<LayerInfos> m_Layers = new List<LayerInfos>();

        public LayerSettings()
        { 
        
        }
    }
}
