/// <summary>
/// Cheat sections numbered 0 to 18 in declaration order, so inserting one shifts every later value.
/// </summary>
public enum ECheatSection
{
	Application,
	Miscellaneous,
	User,
	DebugScene,
	DebugScene2,
	DebugScene3,
	DebugCamera,
	CameraShakeOnRockCollision2,
	CameraDolly,
	CameraPan,
	RockSpawn,
	RockPhysics,
	RockRoom,
	Tyrux,
	TyruxCoreInteraction,
	Skya,
	LockUnlock,
	GameLanguages,
	Tutorial,
}
