/*
 * Keeps the particle and trail effects for a wheel or track and enables the set that matches the
 * current terrain. Effect objects are registered with SetFX, SetTreadFX and SetForceRotateFX,
 * parented here and started with emission off. A rotator assigns CurrentTerrain, FXPosition and
 * FXRotation each frame. Update moves every effect to that pose, and a terrain change switches
 * emission from the old terrain's effect to the new one. Nothing reacts until Init has been
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelFXSpawner : MonoBehaviour
{
    bool m_IsInit = false;
    Dictionary<ETerrainType, GameObject> m_FX = new Dictionary<ETerrainType, GameObject>();
    GameObject m_ForceRotationFX = null;
    GameObject m_TreadFX = null;
    ETerrainType m_CurrentTerrain;
    public ETerrainType CurrentTerrain
    {
        get { return m_CurrentTerrain; }
        set
        {
            // Writes of the same value are ignored, so emission is toggled only on actual terrain
            // changes.
            if (value != m_CurrentTerrain)
            {
                SetCurrentTerrain(value);
            }
        }
    }

    public Vector3 FXPosition { get; set; }
    public Quaternion FXRotation { get; set; }

    public void Init()
    {
        m_IsInit = true;
        m_CurrentTerrain = ETerrainType.NONE;
    }

    private void Update()
    {
        if (m_IsInit == false)
        {
            return;
        }
        foreach (KeyValuePair<ETerrainType, GameObject> lFx in m_FX)
        {
            GameObject lFxGO = lFx.Value;
            lFxGO.transform.position = FXPosition;
            lFxGO.transform.rotation = FXRotation;
        }

        if(m_TreadFX != null)
        {
            m_TreadFX.transform.position = FXPosition;
            m_TreadFX.transform.rotation = FXRotation;
        }

        if (m_ForceRotationFX != null)
        {
            m_ForceRotationFX.transform.position = FXPosition;
            m_ForceRotationFX.transform.rotation = FXRotation;
        }
    }

    private void SetCurrentTerrain(ETerrainType aTerrain)
    {
        // Before Init, terrain changes are dropped and m_CurrentTerrain stays unchanged, so the
        // first change after Init starts from NONE.
        if (m_IsInit == false || m_CurrentTerrain == aTerrain)
        {
            return;
        }

        if(m_TreadFX != null)
        {
            // Trails run on any terrain except NONE, whether or not that terrain has its own
            // effect.
            SetTreadEmission(m_TreadFX, aTerrain != ETerrainType.NONE);
        }

        // Terrains without a registered effect are skipped; for example, switching from ROCK to a
        // terrain with no entry just stops the rock effect.
        if (m_CurrentTerrain != ETerrainType.NONE && m_FX.ContainsKey(m_CurrentTerrain))
        {
            SetFXEmission(m_FX[m_CurrentTerrain], false);
        }

        m_CurrentTerrain = aTerrain;

        if (m_CurrentTerrain != ETerrainType.NONE && m_FX.ContainsKey(m_CurrentTerrain))
        {
            SetFXEmission(m_FX[m_CurrentTerrain], true);
        }
    }

    public void SetFX(ETerrainType aTerrainType, GameObject aFXGO)
    {
        aFXGO.transform.parent = gameObject.transform;
        SetFXEmission(aFXGO, false);
        // Registering again for a terrain replaces the stored object without disabling or removing
        // the previous one.
        m_FX[aTerrainType] = aFXGO;
    }

    public void SetTreadFX(GameObject aFXGO)
    {
        aFXGO.transform.parent = gameObject.transform;
        SetTreadEmission(aFXGO, false);
        m_TreadFX = aFXGO;
    }

    private void SetFXEmission(GameObject aGO, bool aEnable)
    {
        var lParticleEmit = aGO.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem lParticle in lParticleEmit)
        {
            lParticle.enableEmission = aEnable;
        }
    }

    private void SetTreadEmission(GameObject aGO, bool aEnable)
    {
        var lTrailEmit = aGO.gameObject.GetComponentsInChildren<TimedTrailRenderer>();
        foreach (TimedTrailRenderer lTrail in lTrailEmit)
        {
            // Trails pause when emission is disabled, so the flag is inverted.
            lTrail.PauseEmit = !aEnable;
        }
    }

    internal void StartForceRotation()
    {
	    Debug.Log("DEV :: StartForceRotation");
        if (m_ForceRotationFX != null)
        {
            SetFXEmission(m_ForceRotationFX, true);
        }
    }

    internal void StopForceRotation()
    {
	    Debug.Log("DEV :: StopForceRotation");
        if (m_ForceRotationFX != null)
        {
            SetFXEmission(m_ForceRotationFX, false);
        }
    }

    internal void SetForceRotateFX(GameObject aFxGo)
    {
        m_ForceRotationFX = aFxGo;
        m_ForceRotationFX.transform.parent = gameObject.transform;
        SetFXEmission(m_ForceRotationFX, false);
    }
}
