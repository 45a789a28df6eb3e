/*
 * Adds nothing to MoveAnchorUI; its type lets GetComponent find the exit slide.
 */
using UnityEngine;
using BelmeZa;

public class MoveMarketingLabelCenterToLeft : MoveAnchorUI
{	
}
