/*
 * Debug screen for decor levels. Init caches the name of every decor, and OnGUI shows one button
 * per name. A click loads that decor through DecorLogic in a coroutine. Once loaded, the screen
 * offers a rock spawn and an unload. The decor can also end on its own: it raises
 * OnDecorSelfDestroy, and the handler restores the name list the same way an unload does. A
 * context-menu command copies a debug transform onto the play-area floor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.garrarel.dinotrux.decor;

public class DecorDebug : SceneStarterBase
{
    private const int START_X = 10;
    private const int START_Y = 200;
    private const int BETWEEN_X = 255;
    private const int BETWEEN_Y = 55;
    private const int MAX_X = 800;
    private const int MAX_Y = 600;
    private const int WIDTH = 250;
    private const int HEIGHT = 50;
    //-------------------------------

    private List<string> m_ListDecorName = null;
    public DecorLogic m_DecorLogic = null;
    //-
    private int m_PositionX;
    private int m_PositionY;
    private bool m_IsReady = false;
    /// <summary>
    /// m_IsReady shows the name list; m_DecorLoaded shows the spawn and unload buttons. They go
    /// false and true in turn around each load.
    /// </summary>
    private bool m_DecorLoaded = false;

    //-
    public Transform m_FloorCenterToDebug = null;
    public FloorPlayArea m_Floor = null;
    
    #region SceneStarterBase
    protected override void Init()
    {
        // Only the names are kept; StartLoadingDecor hands the chosen one to DecorLogic.InitDecor.
        List<TDecor> _allDecor = TCommonItemHelper.GetAllDecor();

        m_ListDecorName = new List<string>();
        foreach (var _decor in _allDecor)
        {
            m_ListDecorName.Add(_decor.Name);
        }

        m_IsReady = true;
    }
    #endregion //SceneStarterBase

    void OnGUI()
    {
        // The cursor restarts on every GUI event pass so the buttons stay put.
        ResetPosition();

        if (m_IsReady)
        {            
            foreach (var _decorName in m_ListDecorName)
            {
                if (CreateGuiButton(_decorName))
                {
                    StartCoroutine(StartLoadingDecor(_decorName));
                }
            }
         }

        if (m_DecorLoaded)
        {
            if (CreateGuiButton("Spawn Rock"))
            {
                // Spawns a random rock from the ROCK pool group, with null as the argument.
                BelmeZa.MonoSingleton<RockManager>.Instance.GetPoolGroup(PoolGroupName.ROCK).SpawnRandom(null);
            }

            if (CreateGuiButton("UnLoad Decor"))
            {
                UnloadDecor();
            }
        }
    }

    private void UnloadDecor()
    {
        // The handler is removed before Unload, so it does not run if Unload raises
        // OnDecorSelfDestroy.
        m_DecorLogic.OnDecorSelfDestroy -= OnDecorSelfDestroy;
        m_DecorLogic.Unload();
        m_DecorLoaded = false;
        m_IsReady = true;
    }

    IEnumerator StartLoadingDecor(string aDecorName)
    {
        m_IsReady = false;
        // One subscription is added per load. Both UnloadDecor and OnDecorSelfDestroy remove it,
        // so handlers do not pile up across loads.
        m_DecorLogic.OnDecorSelfDestroy += OnDecorSelfDestroy;

        yield return m_DecorLogic.InitDecor(aDecorName);

        m_DecorLoaded = true;
    }

    /// <summary>
    /// Applies the same state reset as UnloadDecor but leaves the unloading to the decor itself.
    /// </summary>
    private void OnDecorSelfDestroy()
    {
        m_DecorLoaded = false;
        m_IsReady = true;
        m_DecorLogic.OnDecorSelfDestroy -= OnDecorSelfDestroy;
    }

    /// <summary>
    /// Run from the component's context menu in the editor. It passes the debug transform's local
    /// position, scale and rotation to the floor.
    /// </summary>
    [ContextMenu("Update Floor Position")]
    private void SetFloorPosition()
    {
        m_Floor.SetCenterTransform(m_FloorCenterToDebug.transform.localPosition, m_FloorCenterToDebug.localScale, m_FloorCenterToDebug.localRotation);
    }

    //-------------------------------------

    //GUI

    private void ResetPosition()
    {
        m_PositionX = START_X;
        m_PositionY = START_Y;
    }

    private void SetNextPosition()
    {
        // Rows run from y 200 to 585, eight per column. Columns sit at x 10, 265, 520 and 775, and
        // a fifth at 1030 logs the error.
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

    private bool CreateGuiButton(string aText)
    {
        bool _return = GUI.Button(new Rect(m_PositionX, m_PositionY, WIDTH, HEIGHT), aText);
        SetNextPosition();
        return _return;
    }
}
