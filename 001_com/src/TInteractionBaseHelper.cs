/*
 * Fetches an interaction template from the template cache by id and casts it to
 * TInteractionBaseInfo.
 */
using allalor.common.patterns;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.character.interaction;

public class TInteractionBaseHelper 
{
	public TInteractionBaseHelper ()
	{
	}
	
	
	public static TInteractionBaseInfo GetInteractionById( string aId )
	{
		return ( TInteractionBaseInfo )TemplateManager.Instance.TemplateCache.Get( aId );
	}
}
