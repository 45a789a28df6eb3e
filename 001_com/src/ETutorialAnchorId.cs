/// <summary>
/// Tutorial anchor ids; NONE is -1, then the three anchors take 0 to 2.
/// </summary>
public enum ETutorialAnchorId
{
	NONE = -1,
	GARAGE_INTERIOR_TYRUX_INTERACTION_ANCHOR,
	GARAGE_EXTERIOR_REVVIT_ANCHOR,
	GARAGE_EXTERIOR_REVVIT_ANCHOR_2,
}
