/*
 * Fetches camera shake templates from the TemplateManager cache, either directly by id or by
 * scanning every TCameraShake for a name match.
 */
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.camera;
using System.Collections.Generic;

public static class TCameraHelper 
{
    public static TCameraShake GetCameraShakeById(string aId)
    {
        return Singleton<TemplateManager>.Instance.TemplateCache.Get<TCameraShake>(aId);
    }

    public static TCameraShake GetCameraShakeByName(string aName)
    {
        List<TCameraShake> list = Singleton<TemplateManager>.Instance.TemplateCache.GetByType<TCameraShake>();
        foreach (TCameraShake v in list)
        {
            // The first shake in cache order with an exactly equal name wins.
            if(v.Name == aName)
            { return v; }
        }
        return null;
    }
}
