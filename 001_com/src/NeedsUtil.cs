using UnityEngine;
using allalor.common.patterns;
using allalor.common.objectutils;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.ai;

/// <summary>
/// Helpers over the TNeeds and TMoods templates: lookups by id, a copy that leaves the template
/// untouched, and value changes kept within the need's bounds.
/// </summary>
public static class NeedsUtil
{
    public static TNeeds GetNeedsById(string aId)
    {
        return Singleton<TemplateManager>.Instance.TemplateCache.Get<TNeeds>(aId);
    }

    public static TMoods GetMoodsById(string aId)
    {
        return Singleton<TemplateManager>.Instance.TemplateCache.Get<TMoods>(aId);
    }

    public static TNeeds Clone(TNeeds aNeeds)
    {
        return Cloner.Clone(aNeeds);
    }

    /// <summary>
    /// Adds the value (negative to lower it) and keeps the result between minValue and maxValue.
    /// </summary>
    public static void AddValue(int aValue, TNeeds aNeeds)
    {
        aNeeds.currentValue = Mathf.Clamp(aNeeds.currentValue + aValue, aNeeds.minValue, aNeeds.maxValue);
    }
}
