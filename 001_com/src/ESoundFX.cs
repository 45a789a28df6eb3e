/// <summary>
/// Sound effect identifiers numbered implicitly from 0 in declaration order, Button at 0 through
/// SFX_Reptool_Revvit_SwitchTool at 48. Because no member sets a value, inserting or removing one
/// shifts every later number, which changes the meaning of any value already stored as an integer.
/// Button and SFX_General_Button, and LOOPING_METAL_TICK and LOOPING_METAL_TICK_LOOP, are distinct
/// members with different values.
/// </summary>
public enum ESoundFX
{
	Button,
	Slider,
	Special,
	LOOPING_METAL_TICK,
	PLACEHOLDER_DINO_FALL,
	PLACEHOLDER_WATER,
	REVVIT_DRILL,
	REVVIT_WALKING_PLACEHOLDER,
	TY_CHOMP_SOUND_1,
	TY_CHOMP_SOUND_1_WITH_ROCKS,
	TY_CHOMP_SOUND_2,
	TY_CHOMPING_WITH_ROCKS_IN_HIS_MOUTH,
	TY_FORWARD_MOTION_SFX,
	TY_HYDRAULIC_SFX_SHORTER_PLACEHOLDER,
	TY_SMASH_1,
	TY_WRECKING_BALL_SWING_SHORTER_PLACEHOLDER,
	LOOPING_METAL_TICK_LOOP,
	SFX_General_Button,
	SFX_General_Glow_Feedback,
	SFX_General_PopUp,
	SFX_General_RewardUnlock,
	SFX_General_Rubbing,
	SFX_General_ScrollingList,
	SFX_General_Tap_Bad,
	SFX_General_Tap_Good,
	SFX_General_Tap_Neutral,
	SFX_Prop_BubblingTar,
	SFX_Prop_ExtraExpc,
	SFX_Prop_FallingInLiquid,
	SFX_Prop_OreStation_ConveyorBelt,
	SFX_Prop_PileOfScrap_Destroyed,
	SFX_Prop_RollingInLiquid,
	SFX_Prop_Scaffoldings_Destroyed,
	SFX_Prop_TrapWall_Destroyed,
	SFX_Prop_WalkingInLiquid,
	SFX_Terrain_ExpBar_Filling,
	SFX_Terrain_ExpBar_Full,
	SFX_Terrain_Lvl_Up,
	SFX_Terrain_Mood_Down,
	SFX_Terrain_Mood_Up,
	SFX_Terrain_Prop_Change,
	SFX_Terrain_Reptool_Change,
	SFX_Terrain_Rock_Hit,
	SFX_Terrain_Rock_Pick,
	SFX_Terrain_Rock_Throw,
	SFX_Terrain_RockCollision,
	SFX_Terrain_Volcano,
	SFX_Terrain_BadGuy_Siren,
	SFX_Reptool_Revvit_SwitchTool,
}
