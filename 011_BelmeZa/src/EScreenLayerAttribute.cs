/*
 * Marks an enum value with a layer name that ScreenManager can look up.
 */
namespace BelmeZa
{
    using System;

    public class EScreenLayerAttribute : Attribute
    {
        public string m_Layer;

        public EScreenLayerAttribute(string aLayerName)
        {
            m_Layer = aLayerName;
        }
    }
}
