/*
 * Shows the screen in m_EmoteScreen through the screen manager once on start, then each frame
 * moves this object to the UI camera world point matching where m_Transform appears in the main
 * camera's viewport.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class EmoteDebug : MonoBehaviour {

    public RData m_EmoteScreen;
    public Transform m_Transform;
    public UISprite m_Sprite;
    public Camera m_UICamera;
    public Camera m_MainCamera;
    public void Start () {
        StartCoroutine("LoadAndShowEmoteScreen");
    }

    private IEnumerator LoadAndShowEmoteScreen()
    {
        Coroutine<UIScreen> screen = ScreenManager.Instance.ShowAndGetScreen(m_EmoteScreen);
        yield return screen.coroutine;
    }

    private void Update () {
        if (m_UICamera != null)
        {
            Vector3 newPos = m_UICamera.ViewportToWorldPoint(m_MainCamera.WorldToViewportPoint(m_Transform.position));
            // Depth is dropped so only the viewport x and y carry over.
            newPos.z = 0;
            transform.position = newPos;
        }
    }
}
