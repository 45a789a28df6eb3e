/*
 * Provides thin lookups over the template cache for spawnable templates. The list getters return
 * every template of one spawnable type: ore, rock, rock effect or effect. The id getters return a
 * single template typed to the requested class, including the shared TSpawnableBase. Nothing is
 * filtered, sorted or kept here, so results and their order are whatever the cache returns for
 * that type or id.
 */
using System.Collections.Generic;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.spawnable;
using com.garrarel.dinotrux.spawnable.ore;
using com.garrarel.dinotrux.spawnable.rock;
using com.garrarel.dinotrux.spawnable.fx;

public static class TSpawnableHelper
{
	#region Get by type
	
	public static List<TSpawnableOre> GetListOre()
	{
		return TemplateManager.Instance.TemplateCache.GetByType<TSpawnableOre>();
	}
	
	public static List<TSpawnableRock> GetListRock()
	{
		return TemplateManager.Instance.TemplateCache.GetByType<TSpawnableRock>();
	}
	
	public static List<TSpawnableRockFx> GetListRockFx()
	{
		return TemplateManager.Instance.TemplateCache.GetByType<TSpawnableRockFx>();
	}
	
	public static List<TSpawnableFx> GetListFx()
	{
		return TemplateManager.Instance.TemplateCache.GetByType<TSpawnableFx>();
	}
	#endregion
	
	#region Get by id
	public static TSpawnableBase SpawnableBaseById( string aId )
	{
		return TemplateManager.Instance.TemplateCache.Get<TSpawnableBase>( aId );
	}
	
	public static TSpawnableRock RockById( string aId )
	{
		return TemplateManager.Instance.TemplateCache.Get<TSpawnableRock>( aId );
	}
	
	public static TSpawnableRockFx RockFXById( string aId )
	{
		return TemplateManager.Instance.TemplateCache.Get<TSpawnableRockFx>( aId );
	}
	
	public static TSpawnableOre OreById( string aId )
	{
		return TemplateManager.Instance.TemplateCache.Get<TSpawnableOre>( aId );
	}
	
	public static TSpawnableFx GetFxById( string aId )
	{
		return TemplateManager.Instance.TemplateCache.Get<TSpawnableFx>( aId );
	}
	#endregion
}
