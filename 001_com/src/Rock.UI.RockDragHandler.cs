/*
 * Rock drag handler kinds: LIQUID_POOL at 0, the default, and MOUSE_DRAG at 1.
 */
using UnityEngine;

using BelmeZa;

using AllalorTools;

public enum RockDragHandlerType
{
	LIQUID_POOL,
	MOUSE_DRAG
}
