/*
 * Pulses a selection glow on one body part by writing a part id and an intensity to each material
 * of the skinned mesh every frame. StartGlow fetches settings by type from the shared glow config,
 * and Setup copies them into the fields that Update reads. Update bounces the intensity between
 * min and max, counts the glow time down unless looping, and raises OnGlowEnd when it runs out.
 * When the glow is inactive or no map matches the body part, intensity is set to zero on every
 * material.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectionPartGlow : MonoBehaviour
{
    public SkinnedMeshRenderer m_SkinnedMeshRenderer;
    public List<IdMap> m_IdMaps;
    public EBodyPartType m_CurrentGlowingBodyPart;
    IdMap m_CurrentIdMap;

    public bool m_GlowingActive;
    public bool m_Loop;
    public float m_TimeGlow;
    public float m_MinIntensity;
    public float m_MaxIntensity = 100;

    public float m_IntensityPerSecond = 0.25f;
    float m_CurrentIntensity;
    float m_IntensitySpeed = 1f;

    /// <summary>
    /// Initialised with an empty delegate so it can be invoked without a null check.
    /// </summary>
    public event Action OnGlowEnd = () => { };

    void Start()
    {
    }

    /// <summary>
    /// A null list is replaced by an empty one, so Update's lookups always have a list to search.
    /// </summary>
    public void SetIdMaps(List<IdMap> aIdMap)
    {
        if (aIdMap != null)
        {
            m_IdMaps = aIdMap;
        }
        else
        {
            m_IdMaps = new List<IdMap>();
        }
    }

    /// <summary>
    /// Does nothing if the type has no config entry; the body part passed here is overridden in
    /// Setup when the config picks a random part.
    /// </summary>
    public void StartGlow(ESelectionPartConfigType aType, EBodyPartType aBodyPartType = EBodyPartType.NONE)
    {
        ConfigSelectionPartGlow lSelectedConfig = PartGlowConfigSOAccess.Instance.GetConfigType(aType);
        if (lSelectedConfig != null)
        {
            m_CurrentGlowingBodyPart = aBodyPartType;
            Setup(lSelectedConfig);
        }
    }

    public void Setup(ConfigSelectionPartGlow aConfig)
    {
        m_Loop = aConfig.m_Loop;

        // A random part is picked only when at least one map exists; Random.Range with ints
        // excludes the upper bound.
        if (aConfig.m_RandomPart && m_IdMaps != null && m_IdMaps.Count > 0)
        {
            m_CurrentGlowingBodyPart = m_IdMaps[UnityEngine.Random.Range(0, m_IdMaps.Count)].m_BodyPartType;
        }

        m_TimeGlow = aConfig.m_TimeGlow;
        m_MinIntensity = aConfig.m_MinIntensity;
        m_MaxIntensity = aConfig.m_MaxIntensity;
        m_IntensityPerSecond = aConfig.m_IntensityPerSecond;
        m_IntensitySpeed = aConfig.m_IntensitySpeed;
        m_GlowingActive = true;
    }

    void Update()
    {
        // The map is looked up again only when the target body part has changed or no map is
        // cached yet.
        if (m_CurrentIdMap != null)
        {
            if (m_CurrentIdMap.m_BodyPartType != m_CurrentGlowingBodyPart)
            {
                m_CurrentIdMap = m_IdMaps.Find(x => x.m_BodyPartType == m_CurrentGlowingBodyPart);
            }
        }
        else
        {
            m_CurrentIdMap = m_IdMaps.Find(x => x.m_BodyPartType == m_CurrentGlowingBodyPart);
        }

        if (m_GlowingActive && m_CurrentIdMap != null)
        {
            if (m_Loop || m_TimeGlow > 0)
            {
                // Example: with 0.25 per second, speed 1 and deltaTime 0.02, intensity rises 0.005
                // per frame; hitting a bound clamps it and flips the speed sign so the direction
                // reverses.
                m_CurrentIntensity += Time.deltaTime * m_IntensityPerSecond * m_IntensitySpeed;
                if (m_CurrentIntensity >= m_MaxIntensity)
                {
                    m_CurrentIntensity = m_MaxIntensity;
                    m_IntensitySpeed *= -1;
                }
                else if (m_CurrentIntensity <= m_MinIntensity)
                {
                    m_CurrentIntensity = m_MinIntensity;
                    m_IntensitySpeed *= -1;
                }

                foreach (Material lMat in m_SkinnedMeshRenderer.materials)
                {
                    lMat.SetFloat("_IdFloat", m_CurrentIdMap.m_Id);
                    lMat.SetFloat("_SelectionIntensity", m_CurrentIntensity);
                }

                // The timer also counts down while looping, but it only ends the glow when looping
                // is off.
                m_TimeGlow -= Time.deltaTime;
                if (m_TimeGlow <= 0 && m_Loop == false)
                {
                    m_GlowingActive = false;
                    OnGlowEnd();
                }
            }
        }
        else
        {
            foreach (Material lMat in m_SkinnedMeshRenderer.materials)
            {
                lMat.SetFloat("_SelectionIntensity", 0f);
            }
        }
    }
}

[Serializable]
public class IdMap
{
    public EBodyPartType m_BodyPartType;
    public int m_Id;
}

[Serializable]
public class ConfigSelectionPartGlow
{
    public ESelectionPartConfigType m_Type;
    public bool m_Loop;
    public bool m_RandomPart;
    public float m_TimeGlow;
    public float m_MinIntensity;
    public float m_MaxIntensity = 100f;
    public float m_IntensityPerSecond = 0.25f;
    public float m_IntensitySpeed = 1f;
}
