/*
 * Delegate that takes a color and a distance and returns a color.
 */
using UnityEngine;

public delegate Color VPaintObjectPositionalModifier(Color color, float distance);
