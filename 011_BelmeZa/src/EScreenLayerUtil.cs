/*
 * Resolves an enum value to a ScreenManager layer through the layer name stored in its
 * EScreenLayerAttribute.
 */
namespace BelmeZa
{
    using AllalorTools;
    using System;

    public static class EScreenLayerUtil
    {
        public static ScreenManager.Layer ToScreenLayer(this Enum aEnumeration)
        {
            EScreenLayerAttribute tAttribute = aEnumeration.GetAttribute<EScreenLayerAttribute>();

            // Null if no manager instance exists yet or the value has no attribute.
            if ((ScreenManager.IsInstantiated == true) && (tAttribute != null))
            {
                return ScreenManager.Instance.GetLayerByName(tAttribute.m_Layer);
            }

            return null;
        }
    }
}
