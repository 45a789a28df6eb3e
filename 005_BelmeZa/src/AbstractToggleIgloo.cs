/*
 * Builds a Unity UI Toggle whose sprite-swap states are drawn from an atlas that a subclass
 * stores. Enabling the component, or setting a different atlas, refreshes it. In the editor the
 * refresh runs at once. At runtime a coroutine first loads the atlas entry for the current
 * resolution and keeps its data, then refreshes. Coroutines are stopped on destroy, so a load
 * still running is abandoned.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BelmeZa;
using System.Collections.Generic;

namespace BelmeZa
{
	public abstract partial class AbstractToggleIgloo<T> : Toggle, ISpriteSwapOverride where T : Object, IAtlasIgloo
	{
		public string m_HighlightSpriteName;
		
		public string m_PressedSpriteName;
		
		public string m_DisabledSpriteName;
		
		
		AtlasData m_AtlasData;
		
		
		public abstract T Atlas{get; set;}
		public abstract List<IImageOverride> ChildrenImages{get;}
		
		
		public void SetAtlas(IAtlasIgloo aAtlas)
		{
			// If the atlas is the same one, no reload starts; an argument that is not a T makes
			// the cast throw.
			if( (T)aAtlas == Atlas)
				return;
			
			Atlas = (T)aAtlas;
			
			OnAtlasChanged();
		}
		
		public IAtlasIgloo GetAtlas
		{
			get{return Atlas;}
		}
		
		public string HighlightSpriteName
		{
			get{ return m_HighlightSpriteName;}
			set{ m_HighlightSpriteName = value;}
		}
		
		public string PressedSpriteName
		{
			get{ return m_PressedSpriteName;}
			set{ m_PressedSpriteName = value;}
		}
		
		public string DisabledSpriteName
		{
			get{ return m_DisabledSpriteName;}
			set{ m_DisabledSpriteName = value;}
		}
		
		protected override void OnEnable()
		{
			base.OnEnable();
			OnAtlasChanged();
		}
		
		void OnAtlasChanged()
		{
			// With no atlas there is nothing to load.
			if( Atlas == null)
				return;
			
			if( Application.isEditor)
			{
				Refresh();
				return;
			}
			
			StartCoroutine(Load());
		}
		
		protected override void OnDestroy()
		{
			StopAllCoroutines();
			base.OnDestroy();
		}
		
		IEnumerator Load()
		{
			var data = Atlas.GetEntry(AtlasIglooConfig.CurrentResolution);
			// Waits for the entry to finish loading before reading its target as AtlasData.
			yield return data.Load();
			
			m_AtlasData = (AtlasData)data.target;
			Refresh();
		}
		
		/// <summary>
		/// Explicit interface members forward to the inherited Selectable state.
		/// </summary>
		UnityEngine.UI.Selectable.Transition ISpriteSwapOverride.transition {get{return transition;}}
		
		bool ISpriteSwapOverride.interactable{get{return interactable;}}
		
		UnityEngine.UI.SpriteState ISpriteSwapOverride.spriteState {set { spriteState = value;} get { return spriteState;}}
	}
}
