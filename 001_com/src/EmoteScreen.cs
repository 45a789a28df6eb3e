/*
 * Spawns and tracks emote widgets on this UI screen: Start stores this instance in a static field,
 * CreateEmote instantiates the emote prefab as a child with a reset local transform and
 * initialises it with the screen's first camera and the given anchors, and RemoveEmote or
 * OnDestroy destroys tracked widgets and clears them from the list.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;
using com.garrarel.dinotrux.character;

public class EmoteScreen : UIScreen {

    public static EmoteScreen m_EmoteScreen;
    public RData m_EmoteUI;

    private List<EmoteUI> m_EmoteList = new List<EmoteUI>();
    public void Start()
    {
        m_EmoteScreen = this;
    }
    public EmoteUI CreateEmote(Transform aTransform, Transform aEmoteOffset)
    {
        GameObject emote = Instantiate(m_EmoteUI.target) as GameObject;
        emote.transform.SetParent(transform);
        emote.transform.localPosition = Vector3.zero;
        emote.transform.localRotation = Quaternion.identity;
        emote.transform.localScale = Vector3.one;
        EmoteUI emoteUI = emote.GetComponent<EmoteUI>();
        emoteUI.Init(m_ScreenCameras[0], aTransform, aEmoteOffset, Vector3.zero);
        m_EmoteList.Add(emoteUI);
        return emoteUI;
    }

    public void RemoveEmote(EmoteUI aEmote)
    {
        // Emotes not created by this screen are left alone.
        if (m_EmoteList.Contains(aEmote))
        {
            DestroyImmediate(aEmote.gameObject);
            m_EmoteList.Remove(aEmote);
        }
    }

    protected override void OnDestroy()
    {
        if (m_EmoteList != null)
        {
            foreach (EmoteUI emote in m_EmoteList)
            {
                DestroyImmediate(emote.gameObject);
            }
            m_EmoteList.Clear();
        }
    }
}
