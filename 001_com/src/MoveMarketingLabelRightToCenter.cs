/*
 * Adds nothing to MoveAnchorUI; its type lets GetComponent find the entry slide.
 */
using UnityEngine;
using BelmeZa;

public class MoveMarketingLabelRightToCenter : MoveAnchorUI
{	
}
