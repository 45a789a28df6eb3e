/*
 * Row showing up to two shop items side by side, A and B, each with its own title, thumbnail and
 * loading icon. On unpool a null model hides both items; otherwise two coroutines fill the slots
 * in parallel from RealShopNormalScrollInfo. A slot with no content is hidden, as happens to B in
 * the last row when the normal list has an odd count. Each click forwards its slot's content and
 * the row's type to the base class routing.
 */
using System.Collections;
using UnityEngine;

public class RealShopNormalScroll : RealShopBaseScroll
{
	public GameObject m_ItemA;

	public GameObject m_LoadingIconA;

	public UILabel m_TitleLabelA;

	public UITexture m_TextureFieldA;

	public GameObject m_ItemB;

	public UILabel m_TitleLabelB;

	public GameObject m_LoadingIconB;

	public UITexture m_TextureFieldB;

	private RealShopNormalScrollInfo m_Info;

	public override void OnUnPool(object a_DataModel)
	{
		base.OnUnPool(a_DataModel);
		if (a_DataModel == null)
		{
			m_ItemA.SetActive(value: false);
			m_ItemB.SetActive(value: false);
			return;
		}
		m_Info = (RealShopNormalScrollInfo)a_DataModel;
		StartCoroutine(LoadTextureA());
		StartCoroutine(LoadTextureB());
	}

	public override void OnPool()
	{
		base.OnPool();
		m_TextureFieldA.mainTexture = null;
		m_TextureFieldB.mainTexture = null;
		m_Info = null;
	}

	private IEnumerator LoadTextureA()
	{
		m_LoadingIconA.SetActive(value: true);
		// The loading icon is shown first and hidden at the end even for an empty slot, since both
		// steps sit outside the null check.
		m_ItemA.SetActive(m_Info.m_ContentA != null);
		if (m_Info.m_ContentA != null)
		{
			if (m_TitleLabelA != null)
			{
				m_TitleLabelA.text = m_Info.m_ContentA.displayText;
			}
			if (!string.IsNullOrEmpty(m_Info.m_ContentA.urlThumbnail))
			{
				WWW www = new WWW(m_Info.m_ContentA.urlThumbnail);
				yield return www;
				m_TextureFieldA.mainTexture = www.texture;
			}
		}
		m_LoadingIconA.SetActive(value: false);
	}

	private IEnumerator LoadTextureB()
	{
		m_LoadingIconB.SetActive(value: true);
		m_ItemB.SetActive(m_Info.m_ContentB != null);
		if (m_Info.m_ContentB != null)
		{
			if (m_TitleLabelB != null)
			{
				m_TitleLabelB.text = m_Info.m_ContentB.displayText;
			}
			if (!string.IsNullOrEmpty(m_Info.m_ContentB.urlThumbnail))
			{
				WWW www = new WWW(m_Info.m_ContentB.urlThumbnail);
				yield return www;
				m_TextureFieldB.mainTexture = www.texture;
			}
		}
		m_LoadingIconB.SetActive(value: false);
	}

	public void OnNewsAClick()
	{
		ClickRealShopContent(m_Info.m_ContentA, m_Info.m_RealShopContentType);
	}

	public void OnNewsBClick()
	{
		ClickRealShopContent(m_Info.m_ContentB, m_Info.m_RealShopContentType);
	}
}
