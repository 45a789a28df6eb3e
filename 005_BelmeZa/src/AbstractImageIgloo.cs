/*
 * Image that shows a named sprite from an atlas that depends on resolution. Changing the atlas, or
 * enabling the component, runs OnAtlasChanged. A null atlas tears down the current sprite and
 * cached data, the editor refreshes at once, and a player starts Load to fetch the AtlasData for
 * the current resolution before refreshing. ChangeSprite only refreshes against data already
 * loaded.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
	public abstract partial class AbstractImageIgloo<T> : Image, IImageOverride where T : class, IAtlasIgloo
	{
		public bool m_FlipHorizontal;
		
		public bool m_FlipVertical;

		public string m_SpriteName;

		protected SpriteData m_SpriteData;

		protected AtlasData m_AtlasData;
		
		private readonly InternalLogWrapper m_Logger = Debug.GetInternalLogger(typeof (AbstractImageIgloo<T>));

		public Sprite Sprite
		{
			get { return sprite; }
			set
			{
				sprite = value;
				// Forces canvases to update so the new sprite is laid out at once rather than at
				// the next canvas rebuild.
				Canvas.ForceUpdateCanvases();
			}
		}

		public string SpriteName
		{
			get { return m_SpriteName; }
			set { m_SpriteName = value; }
		}

		public bool FlipVertical
		{
			get { return m_FlipVertical; }
			set { m_FlipVertical = value; }
		}

		public bool FlipHorizontal
		{
			get { return m_FlipHorizontal; }
			set { m_FlipHorizontal = value; }
		}

		public abstract T Atlas { get; set; }

		public void SetAtlas(IAtlasIgloo aAtlas)
		{
			if ((object)aAtlas == Atlas)
				return;

			// An atlas that is not a T becomes null through as, which clears the image instead of
			// throwing.
			ChangeAtlas(aAtlas as T);
		}

		public IAtlasIgloo GetAtlas
		{
			get { return Atlas; }
		}

		public void DisableAtlasSelection()
		{

		}

		#region Overrides of Graphic

		protected override void OnEnable()
		{
			base.OnEnable();
			OnAtlasChanged();
		}

		#endregion

		private void OnAtlasChanged()
		{
			if (Atlas == null)
			{
				// The old sprite is destroyed before it is dropped, and SetAllDirty marks the
				// graphic for rebuilding with nothing shown.
				if (Sprite)
				{
					Object.DestroyImmediate(Sprite);
					Sprite = null;
				}
				
				m_SpriteName = null;
				m_AtlasData = null;
				m_SpriteData = null;
				SetAllDirty();
				return;
			}

			if (Application.isEditor)
			{
				Refresh();
				return;
			}

			StartCoroutine(Load());
		}

		void Swap<VarType>(ref VarType aA, ref VarType aB)
		{
			VarType tmp = aA;

			aA = aB;
			aB = tmp;
		}

		public void ChangeAtlasAndSprite(T aAtlas, string aSpriteName)
		{
			// The name is set before the atlas so that the refresh after the load uses the new
			// sprite.
			SpriteName = aSpriteName;
			Atlas = aAtlas;
			OnAtlasChanged();	
		}

		public void ChangeAtlas(T aAtlas)
		{
			Atlas = aAtlas;
			OnAtlasChanged();
		}

		public void ChangeSprite(string aSpriteName)
		{
			SpriteName = aSpriteName;
			Refresh();
		}
			
		protected override void OnDestroy()
		{
			m_SpriteData = null;
			StopAllCoroutines();
			base.OnDestroy();
		}

		private IEnumerator Load()
		{
			// Cleared first so that old sprite data is not used while the new atlas loads.
			m_SpriteData = null;

			var data = Atlas.GetEntry(AtlasIglooConfig.CurrentResolution);

			if (Atlas == null)
			{
				m_Logger.Error(string.Format("{0}::Load -- Atlas is null.", GetType(), AtlasIglooConfig.CurrentResolution, Atlas.name));
				m_AtlasData = null;
				yield break;
			}
			
			if (data == null)
			{
				m_Logger.Error(string.Format(
					"{0}::Load -- Failed to find data for resolution {1} in atlas {2}.", 
					GetType(), AtlasIglooConfig.CurrentResolution, Atlas.name));
				
				m_AtlasData = null;
				yield break;
			}
			
			yield return data.Load();
			m_AtlasData = (AtlasData)data.target;

			// On failure m_AtlasData stays null and Refresh is skipped, so the image keeps
			// whatever sprite it last showed.
			if (m_AtlasData == null)
			{
				m_Logger.Error(string.Format("{0}::Load -- Failed to load RData {1}. Either the target is null or is not a {2}.",
					GetType(), data, typeof(AtlasData)));
				m_AtlasData = null;
			}
			else
			{
				Refresh();
			}
		}
	}
}
