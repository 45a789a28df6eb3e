/*
 * Contract for an image whose sprite is chosen by name from an atlas and can be flipped.
 */
using UnityEngine;

namespace BelmeZa
{
	public interface IImageOverride
	{
		void SetAtlas(IAtlasIgloo aAtlas);
		
		void Refresh();
		
		void DisableAtlasSelection();
		
		IAtlasIgloo GetAtlas{get;}
		
		string SpriteName{get;set;}
		
		Sprite Sprite{get;set;}
		
		bool FlipVertical{get; set;}
		
		bool FlipHorizontal{get; set;}
	}
}
