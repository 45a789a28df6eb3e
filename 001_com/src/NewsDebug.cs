/*
 * Shows a debug screen for news entries. Init loads all news entries, and OnGUI shows either one
 * button per entry or, once an entry is loaded, its dates and an Unload button. Loading picks the
 * content matching the current language, downloads its image into m_NewDisplay in a coroutine, and
 * keeps the link that OnNewsPress opens. The layout helpers place buttons in columns and reset to
 * the top left at the start of each GUI pass.
 */
using UnityEngine;
using System.Collections;
using com.garrarel.dinotrux.news;
using System;

public class NewsDebug : SceneStarterBase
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

    /// <summary>
    /// Filled by Init; OnGUI reads it only after m_IsReady is set, which keeps it from touching a
    /// null list.
    /// </summary>
    System.Collections.Generic.List<TNews> m_ListNews = null;
    bool m_IsReady = false;
    /// <summary>
    /// Switches OnGUI between the list view and the loaded view; it becomes true only at the end of
    /// the download coroutine.
    /// </summary>
    bool m_NewsLoaded = false;

    DateTime m_StartDate;
    DateTime m_EndDate;

    string m_UrlOnClick = string.Empty;

    protected override void Init()
    {
        m_ListNews = TNewsHelper.GetAllNews();
        m_IsReady = true;
    }

    /// <summary>
    /// Does nothing until a news entry has finished loading, then opens the stored click link.
    /// </summary>
    public void OnNewsPress()
    {
        if (m_NewsLoaded)
        {
            Application.OpenURL(m_UrlOnClick);
        }
    }

    void OnGUI()
    {
        if (m_IsReady)
        {
            // Each GUI pass starts laying buttons out from the first slot again, so buttons keep
            // the same positions across frames.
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
        GUI.Label(new Rect(10F, 100F, 200, 40F), "StartDate = " + m_StartDate.ToString());
        GUI.Label(new Rect(10F, 150F, 200, 40F), "EndDate = " + m_EndDate.ToString());

        if (CreateGuiButton("Unload News"))
        {
            UnloadNews();
        }
    }

    private void DisplayLoadNews()
    {
        foreach(TNews news in m_ListNews)
        {
            if(CreateGuiButton(news.Name))
            {                
                LoadNews(news);
            }
        }
    }    

    private void LoadNews(TNews aNews)
    {
        // The dates are stored right away, but the view switches only after the coroutine sets
        // m_NewsLoaded.
        m_StartDate = aNews.startDate;
        m_EndDate = aNews.endDate;
        StartCoroutine(LoadNewsOnline(aNews.newsContent));
    }

    IEnumerator LoadNewsOnline(System.Collections.Generic.List<NewsContent> aContent)
    {
        // Go Online for the texture
        string newToLoad = string.Empty;

        // Every content entry is checked, so when several match the current language the last
        // match provides the image and the link.
        foreach (NewsContent content in aContent)
        {
            string shortName = TGameLanguageHelper.GetLanguageShortNameById(content.language);
            if (shortName == Localizer.CurrentLanguage)
            {
                newToLoad = content.urlNewsImage;
                m_UrlOnClick = content.urlLoadAtClick;
            }
        }
        
        // With no matching language there is no download, yet the news still counts as loaded
        // below.
        if (!string.IsNullOrEmpty(newToLoad))
        {
            WWW www = new WWW(newToLoad);

            // Pauses the coroutine until the download completes before its texture is used.
            yield return www;

            m_NewDisplay.mainTexture = www.texture;
        }

        m_NewsLoaded = true;
    }

    private void UnloadNews()
    {
        m_UrlOnClick = string.Empty;
        m_NewDisplay.mainTexture = null;
        m_NewsLoaded = false;
    }

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    /// <summary>
    /// Moves down 55 pixels per button. From y 100 the tenth button lands at 595, the next step
    /// reaches 650, which is past 600, so it starts a new column 255 pixels to the right back at y
    /// 100.
    /// </summary>
    private void SetNextPosition()
    {
        m_PositionY += BETWEEN_Y;
        if (m_PositionY > MAX_Y)
        {
            m_PositionX += BETWEEN_X;
            m_PositionY = START_Y;
        }

        // Only logs; the button is still drawn off to the right.
        if (m_PositionX > MAX_X)
        {
            Debug.LogError("Debug Error MAX X!");
        }
    }

    /// <summary>
    /// Every call takes the next slot, even when the button was not clicked, which keeps the layout
    /// stable.
    /// </summary>
    private bool CreateGuiButton(string aText)
    {
        bool res = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();

        return res;
    }
}
