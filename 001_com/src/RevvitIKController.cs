/*
 * Keeps Revvit's tools attached to their sockets and lets the player swap a back tool into the
 * head socket. m_ToolLocations maps each socket to the tool it currently holds; it is filled on
 * enable, cleared on disable, and rewritten by SetHeadTool when a back-socket collider is clicked.
 * LateUpdate snaps every tool to its socket, gives the head tool the rotation of m_RotatingTool,
 * and shows a spinning-bit effect, loaded in Start, only while that rotation keeps changing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;



public class RevvitIKController : MonoBehaviour
{
    /// <summary>
    /// Angle in degrees below which the head bit counts as not turning.
    /// </summary>
    private const float ROTATION_ANGLE_TRESHOLD = 5f;
    /// <summary>
    /// Starts as an empty delegate so SetHeadTool can raise it without a null check.
    /// </summary>
    public event Action OnHeadToolChanged = () => { };
    public BelmeZa.RData m_RotatingBitRDataFX;

    public Transform m_RotatingTool;
    public Transform m_DefaultHeadTool;
    public Transform m_DefaultTailTool;
    public Transform m_DefaultBackTool01;
    public Transform m_DefaultBackTool02;
    public Transform m_DefaultBackTool03;
    public Transform m_DefaultBackTool04;    

    public Transform m_HeadToolLoc;
    public Transform m_TailToolLoc;
    public Transform m_BackToolLoc01;
    public Transform m_BackToolLoc02;
    public Transform m_BackToolLoc03;
    public Transform m_BackToolLoc04; 

    public Collider m_BackToolLoc01Collider;
    public Collider m_BackToolLoc02Collider;
    public Collider m_BackToolLoc03Collider;
    public Collider m_BackToolLoc04Collider;

    private Dictionary<Transform, Transform> m_ToolLocations = new Dictionary<Transform, Transform>();


    private GameObject m_RotBitFXGO;
    private Vector3 m_PrevBitRight;
    
    private IEnumerator Start()
    {
        // Start runs as a coroutine so the effect's asset load can be awaited.
        yield return StartCoroutine(LoadRotatingBitFX());
    }

    private IEnumerator LoadRotatingBitFX()
    {
        // Skipped when no effect data is assigned, leaving m_RotBitFXGO null so CheckRotatingFX
        // does nothing.
        if (!BelmeZa.RData.IsNullOrEmpty(m_RotatingBitRDataFX))
        {
            yield return m_RotatingBitRDataFX.Load();
            m_RotBitFXGO = Instantiate(m_RotatingBitRDataFX.target) as GameObject;
            // The effect is parented here with a neutral local transform and starts hidden;
            // CheckRotatingFX later moves it onto the head socket.
            m_RotBitFXGO.transform.parent = gameObject.transform;
            m_RotBitFXGO.transform.localPosition = Vector3.zero;
            m_RotBitFXGO.transform.localRotation = Quaternion.identity;
            m_RotBitFXGO.transform.localScale = Vector3.one;
            m_RotBitFXGO.SetActive(false);
            m_RotatingBitRDataFX.Dispose();
        }
    }

    private void OnEnable()
    {
        // Each socket starts with its default tool; the keys stay fixed and only the values move
        // during swaps.
        m_ToolLocations.Add(m_HeadToolLoc, m_DefaultHeadTool);
        m_ToolLocations.Add(m_TailToolLoc, m_DefaultTailTool);
        m_ToolLocations.Add(m_BackToolLoc01, m_DefaultBackTool01);
        m_ToolLocations.Add(m_BackToolLoc02, m_DefaultBackTool02);
        m_ToolLocations.Add(m_BackToolLoc03, m_DefaultBackTool03);
        m_ToolLocations.Add(m_BackToolLoc04, m_DefaultBackTool04);

        RegisterColliderEvent();
    }

    private void OnDisable()
    {
        m_ToolLocations.Clear();

        UnregisterColliderEvent();
    }

    private void RegisterColliderEvent()
    {
        // Collider hooks are optional; a missing collider leaves that back socket unclickable.
        if(m_BackToolLoc01Collider != null)
            UIEventListener.Get(m_BackToolLoc01Collider.gameObject).onClick += OnClickTool01;
        if(m_BackToolLoc02Collider != null)
            UIEventListener.Get(m_BackToolLoc02Collider.gameObject).onClick += OnClickTool02;
        if (m_BackToolLoc03Collider != null)
            UIEventListener.Get(m_BackToolLoc03Collider.gameObject).onClick += OnClickTool03;
        if (m_BackToolLoc04Collider != null)
            UIEventListener.Get(m_BackToolLoc04Collider.gameObject).onClick += OnClickTool04;        
    }

    private void UnregisterColliderEvent()
    {
        if (m_BackToolLoc01Collider != null)
            UIEventListener.Get(m_BackToolLoc01Collider.gameObject).onClick -= OnClickTool01;
        if (m_BackToolLoc02Collider != null)
            UIEventListener.Get(m_BackToolLoc02Collider.gameObject).onClick -= OnClickTool02;
        if (m_BackToolLoc03Collider != null)
            UIEventListener.Get(m_BackToolLoc03Collider.gameObject).onClick -= OnClickTool03;
        if (m_BackToolLoc04Collider != null)
            UIEventListener.Get(m_BackToolLoc04Collider.gameObject).onClick -= OnClickTool04;        
    }


    /// <summary>
    /// Each back-socket handler swaps its tool into the head and plays the switch sound.
    /// </summary>
    private void OnClickTool01(GameObject aGO)
    {
        SetHeadTool(m_BackToolLoc01);
        BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.SFX_Reptool_Revvit_SwitchTool.ToString(), 1f, 0, 0);
    }
    private void OnClickTool02(GameObject aGO)
    {
        SetHeadTool(m_BackToolLoc02);
        BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.SFX_Reptool_Revvit_SwitchTool.ToString(), 1f, 0, 0);
    }
    private void OnClickTool03(GameObject aGO)
    {
        SetHeadTool(m_BackToolLoc03);
        BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.SFX_Reptool_Revvit_SwitchTool.ToString(), 1f, 0, 0);
    }
    private void OnClickTool04(GameObject aGO)
    {
        SetHeadTool(m_BackToolLoc04);
        BelmeZa.MonoSingleton<BelmeZa.AudioManager>.Instance.PlaySound(ESoundFX.SFX_Reptool_Revvit_SwitchTool.ToString(), 1f, 0, 0);
    }

    private void SetHeadTool(Transform aToolLocation)
    {
        // Swaps the tools of the head socket and the given socket, e.g. clicking socket 02 moves
        // the head tool to 02 and the 02 tool to the head; clicking again swaps them back.
        Transform lToolUsedInHeadLoc = m_ToolLocations[m_HeadToolLoc];
        Transform lToolUsedInBackLoc = m_ToolLocations[aToolLocation];

        m_ToolLocations[m_HeadToolLoc] = lToolUsedInBackLoc;
        m_ToolLocations[aToolLocation] = lToolUsedInHeadLoc;

        OnHeadToolChanged();
    }

    private void LateUpdate()
    {
        Quaternion lRotatingToolRot = m_RotatingTool.rotation;

        CheckRotatingFX();

        // Runs in LateUpdate so tools follow the sockets after animation has posed them this
        // frame.
        foreach (KeyValuePair<Transform, Transform> lIk in m_ToolLocations)
        {
            Transform lToolLoc = lIk.Key;
            Transform lTool = lIk.Value;

            lTool.position = lToolLoc.position;
            lTool.rotation = lToolLoc.rotation;
        }

        // Applied after the loop, overriding the socket rotation the head tool just received.
        m_ToolLocations[m_HeadToolLoc].rotation = lRotatingToolRot;
    }

    private void CheckRotatingFX()
    {
        if (m_RotBitFXGO != null)
        {
            m_RotBitFXGO.transform.position = m_HeadToolLoc.position;
            m_RotBitFXGO.transform.rotation = m_HeadToolLoc.rotation;

            // m_PrevBitRight only advances once the bit has turned at least 5 degrees, so slow
            // turns add up, e.g. 2 degrees per frame shows the effect every third frame.
            float lAngle = Mathf.Abs( Vector3.Angle(m_PrevBitRight, m_RotatingTool.right));

            if (lAngle < ROTATION_ANGLE_TRESHOLD)
            {
                m_RotBitFXGO.SetActive(false);
            }
            else
            {
                m_RotBitFXGO.SetActive(true);
                m_PrevBitRight = m_RotatingTool.right;
            }
        }

    }
}
