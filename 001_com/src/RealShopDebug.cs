/*
 * Shows a debug screen for real-shop entries laid out like the news screen. Init loads every
 * real-shop entry, OnGUI lists one button per entry or, once an entry is loaded, its dates and an
 * Unload button. Loading keeps the chosen entry and its content for the current language,
 * downloads the thumbnail into m_NewDisplay, and OnNewsPress then asks for confirmation through
 * PopupManager before opening the content's link.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.shop.realshop;
using BelmeZa;

public class RealShopDebug : SceneStarterBase
{
    const int START_X = 10;
    const int START_Y = 100;
    const int BETWEEN_X = 255;
    const int BETWEEN_Y = 55;
    const int MAX_X = 800;
    const int MAX_Y = 600;
    const int WIDTH = 250;
    const int HEIGHT = 50;
    int m_PositionX = 0;
    int m_PositionY = 0;

    public UITexture m_NewDisplay;

    List<TRealShop> m_ListNews = null;
    bool m_IsReady = false;
    bool m_NewsLoaded = false;

    /// <summary>
    /// Both are set by LoadNewsOnline and cleared by UnloadNews; the loaded view and OnNewsPress
    /// read them.
    /// </summary>
    TRealShop m_CurrentRealShop;
    RealShopContent m_CurrentRealShopContent;

    protected override void Init()
    {
        m_ListNews = TRealShopHelper.GetAllRealShop();
        m_IsReady = true;
    }

    /// <summary>
    /// Only acts after a load has finished; it passes the link as the popup's single parameter so
    /// the callback can open it.
    /// </summary>
    public void OnNewsPress()
    {
        if (m_NewsLoaded)
        {
            MonoSingleton<PopupManager>.Instance.ShowLeaveAppConfirmationPopup(OnLeaveAppConfirmationPopup, new object[] { m_CurrentRealShopContent.urlLoadAtClick });
        }
    }

    private void OnLeaveAppConfirmationPopup(object[] aParams)
    {
        // Casts the first parameter back to the link string handed over in OnNewsPress.
        Application.OpenURL((string)aParams[0]);
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            ResetPosition();
            if (m_NewsLoaded)
            {
                DisplayUnloadNews();
            }
            else
            {
                DisplayLoadNews();
            }
        }
    }

    private void DisplayUnloadNews()
    {
        // The dates come from the stored entry, which the coroutine sets before the download
        // starts.
        GUI.Label(new Rect(10F, 100F, 200, 40F), "StartDate = " + m_CurrentRealShop.startDate.ToString());
        GUI.Label(new Rect(10F, 150F, 200, 40F), "EndDate = " + m_CurrentRealShop.endDate.ToString());

        if (CreateGuiButton("Unload News"))
        {
            UnloadNews();
        }
    }

    private void DisplayLoadNews()
    {
        foreach (TRealShop news in m_ListNews)
        {
            if (CreateGuiButton(news.Name))
            {
                // The coroutine receives the whole entry, unlike the news screen, which passes
                // only its content list.
                StartCoroutine(LoadNewsOnline(news));
            }
        }
    }

    IEnumerator LoadNewsOnline(TRealShop aRealShop)
    {
        m_CurrentRealShop = aRealShop;
        
        // Every content entry is scanned, so the last one matching the current language is kept.
        foreach (RealShopContent content in aRealShop.realShopContents)
        {
            string shortName = TGameLanguageHelper.GetLanguageShortNameById(content.language);
            if (shortName == Localizer.CurrentLanguage)
            {
                m_CurrentRealShopContent = content;
            }
        }

        // The thumbnail is downloaded only when the chosen content has a non-empty URL; either way
        // the entry counts as loaded afterwards.
        if (!string.IsNullOrEmpty(m_CurrentRealShopContent.urlThumbnail))
        {
            WWW www = new WWW(m_CurrentRealShopContent.urlThumbnail);

            yield return www;

            m_NewDisplay.mainTexture = www.texture;
        }

        m_NewsLoaded = true;
    }

    /// <summary>
    /// Clears both stored objects and the texture, so the next load starts fresh and OnGUI returns
    /// to the list.
    /// </summary>
    private void UnloadNews()
    {
        m_CurrentRealShop = null;
        m_CurrentRealShopContent = null;
        m_NewDisplay.mainTexture = null;
        m_NewsLoaded = false;
    }

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Moves down 55 pixels and starts a new column 255 pixels to the right once y passes 600,
    /// giving ten buttons per column from y 100 to 595.
    /// </summary>
    private void SetNextPosition()
    {
        m_PositionY += BETWEEN_Y;
        if (m_PositionY > MAX_Y)
        {
            m_PositionX += BETWEEN_X;
            m_PositionY = START_Y;
        }

        if (m_PositionX > MAX_X)
        {
            Debug.LogError("Debug Error MAX X!");
        }
    }

    /// <summary>
    /// Draws at the current slot and advances it even without a click, so the layout does not shift
    /// between frames.
    /// </summary>
    private bool CreateGuiButton(string aText)
    {
        bool res = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return res;
    }
}
