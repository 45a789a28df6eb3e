public enum EBlackboardInformation
{
	/// <summary>
	/// Keys are numbered from 0 in declaration order; append new keys at the end so stored numbers
	/// keep their meaning.
	/// </summary>
	EXISTING_ROCKS = 0,
	EXISTING_DECORS,
	EXISTING_CHARACTERS,
	ODDS,
	ATTRIBUTE_ITEM,   //last item that was attributed by the user
	FOCUS_ITEM,  //current item that is the focus point
	FOCUS_POSITION,  //position on the terrain to go eat the item
	CHARACTER_HITS_ITEM,
	POSITION_BOX,  //regroup all nav mesh position
	WAITING,   
	START_WAITING_TIME, 
	FOCUS_ROCK, 
	ATTRIBUTED_ROCK,
	STATE,  
	TRIGGER,  
	FOCUS_DECOR,  
	ATTRIBUTED_DECOR,  
	ANIM_END,  
	HIT_ROCK_LIST, 
	EXISTING_ORE,
	FOCUS_ORE,
	GRAB_ROCK,
	RIVAL_RETURN_POINT,
	GRAB_START_POSITION,
	HIT_BY_ROCK,  //character is hit by rock
	ATTRIBUTED_ORE,
	ROCK_CONTROLLED_BY_PLAYER,
	ACTION_FLAG,
	WANTED_ORIENTATION,
	ITEMS_IN_SCENE,
	IDLE_START_TIME,
	EMOTE,
	DONT_STOP_NAV_MESH,
	WAITING_VO_END,
	READY_TO_TAIL_BUMP,
	ANIM_PLAY_AFTER_FOLLOW_ORIENTATION,
	/// <summary>
	/// Last key; a new key goes after this one.
	/// </summary>
	CANNOT_TAILBUMP
}
