/*
 * Fetches an explosion force template from the template cache by id, typed as TExplosionForce.
 */
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

public static class TExplosionForceHelper
{
	
	public static TExplosionForce GetExplosionForceById( string aId )
	{
		return TemplateManager.Instance.TemplateCache.Get<TExplosionForce>(aId);
	}
	
}
