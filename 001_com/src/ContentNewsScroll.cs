/*
 * Scroll-list row for a news entry. OnUnPool stores the NewsContent and starts a coroutine that
 * downloads its image. OnPool clears the texture and data and turns the loading icon back on. A
 * click opens the entry's link URL.
 */
using UnityEngine;
using System.Collections;
using com.garrarel.dinotrux.news;

public class ContentNewsScroll : ScrollableRenderer
{
    public UITexture m_TextureField;
    private NewsContent m_Info;
    public GameObject m_LoadingIcon;

    public override void OnUnPool(object a_DataModel)
    {
        base.OnUnPool(a_DataModel);
        // The cast throws if the data model is not a NewsContent.
        m_Info = (NewsContent)a_DataModel;
        StartCoroutine(LoadTexture());
    }

    public override void OnPool()
    {
        base.OnPool();
        m_TextureField.mainTexture = null;
        m_Info = null;

        // loading icon on
        m_LoadingIcon.SetActive(true);
    }

    private IEnumerator LoadTexture()
    {
        // With no image URL the texture stays null, but the loading icon is still turned off.
        if (!string.IsNullOrEmpty(m_Info.urlNewsImage))
        {
            WWW www = new WWW(m_Info.urlNewsImage);
            yield return www;
            m_TextureField.mainTexture = www.texture;
        }

        // loading icon off
        m_LoadingIcon.SetActive(false);
    }

    public void OnNewsClick()
    {
        if(!string.IsNullOrEmpty(m_Info.urlLoadAtClick))
        {
            Application.OpenURL(m_Info.urlLoadAtClick);
        }
    }
}
