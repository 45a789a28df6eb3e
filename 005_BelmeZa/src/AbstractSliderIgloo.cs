/*
 * Slider that takes its sprite-swap states from an atlas chosen per resolution. On enable, or when
 * SetAtlas receives a different atlas, OnAtlasChanged first passes the atlas to every child image.
 * It then refreshes in the editor or, in a player, starts Load, which waits for the current
 * resolution's RData, caches its AtlasData and refreshes. The explicit interface members expose
 * the base Selectable state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
	public abstract partial class AbstractSliderIgloo<T> : Slider, ISpriteSwapOverride where T : Object, IAtlasIgloo
	{
		public string m_HighlightSpriteName;
		
		public string m_PressedSpriteName;
		
		public string m_DisabledSpriteName;
		
		private AtlasData m_AtlasData;
		
		public abstract T Atlas { get; set; }
		
		public abstract List<IImageOverride> ChildrenImages { get; }

		public void SetAtlas(IAtlasIgloo aAtlas)
		{
			if ((T)aAtlas == Atlas)
				return;

			Atlas = (T)aAtlas;
			OnAtlasChanged();
		}

		public IAtlasIgloo GetAtlas
		{
			get { return Atlas; }
		}

		public string HighlightSpriteName
		{
			get { return m_HighlightSpriteName; }
			set { m_HighlightSpriteName = value; }
		}

		public string PressedSpriteName
		{
			get { return m_PressedSpriteName; }
			set { m_PressedSpriteName = value; }
		}

		public string DisabledSpriteName
		{
			get { return m_DisabledSpriteName; }
			set { m_DisabledSpriteName = value; }
		}

		#region Overrides of Selectable

		protected override void OnEnable()
		{
			base.OnEnable();
			OnAtlasChanged();
		}

		#endregion

		private void OnAtlasChanged()
		{
			if (Atlas == null)
				return;
			
			// Children are handed the atlas before this slider refreshes or loads, so the child
			// images switch atlas together with the slider.
			foreach(var image in ChildrenImages)
				image.SetAtlas(Atlas);
			
			if (Application.isEditor)
			{
				Refresh();
				return;
			}

			StartCoroutine(Load());
		}

		protected override void OnDestroy()
		{
			// Stops a pending Load so that Refresh is not reached after destruction.
			StopAllCoroutines();
			base.OnDestroy();
		}

        private IEnumerator Load()
        {
			var data = Atlas.GetEntry(AtlasIglooConfig.CurrentResolution);
			yield return data.Load();
			m_AtlasData = (AtlasData)data.target;
			Refresh();
		}
		
		UnityEngine.UI.Selectable.Transition ISpriteSwapOverride.transition
		{
			get { return base.transition; }
		}

		bool ISpriteSwapOverride.interactable
		{
			get { return base.interactable; }
		}

		SpriteState ISpriteSwapOverride.spriteState
		{
			get { return base.spriteState; }
			set { base.spriteState = value; }
		}
	}
}
