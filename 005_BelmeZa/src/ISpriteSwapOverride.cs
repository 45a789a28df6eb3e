/*
 * Contract for a selectable whose highlight, pressed and disabled sprites are named in an atlas,
 * exposing its transition and sprite state.
 */
using UnityEngine;

namespace BelmeZa
{
	public interface ISpriteSwapOverride
	{
		void Refresh();
		
		string HighlightSpriteName{get;set;}
		
		string PressedSpriteName{get;set;}
		
		string DisabledSpriteName{get;set;}
		
		IAtlasIgloo GetAtlas {get;}
		
		void SetAtlas(IAtlasIgloo aAtlas);
		
		UnityEngine.UI.Selectable.Transition transition{get;}
		
		bool interactable{get;}
		
		UnityEngine.UI.SpriteState spriteState{get;set;}
	}
}
