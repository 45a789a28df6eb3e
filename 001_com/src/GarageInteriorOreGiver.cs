/*
 * Spawns one random ore at a per-character anchor for a character to eat, and removes it again.
 * SpawnOreToEat first deletes any ore it placed earlier, so at most one exists at a time. It
 * records the ore's original scale and whether it was for a reptool, which DeleteSpawnedOre uses
 * to restore the scale and pick how the ore is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GarageInteriorOreGiver : MonoBehaviour
{
    public List<GarageInteriorCameraRef> m_ListOrePosition;

    public ObjectSpawner m_OreSpawner;

    public Vector3 m_ReptoolScalePercentage;
    private Vector3 m_PreviousScale;
    private GameObject m_OreToEat;
    private bool m_IsReptool;

    public void SpawnOreToEat(bool aIsReptool, string aCharacterName)
    {
        DeleteSpawnedOre();

        Transform lTarget = GetOrePositionPerCharacter(aCharacterName);
        m_OreToEat = m_OreSpawner.SpawnRandom(Vector3.zero, lTarget);
        m_OreToEat.GetComponentInChildren<BlobShadowRock>().m_FloorBias = 0.01f;

        m_PreviousScale = m_OreToEat.transform.localScale;
        SetOreShadow(m_OreToEat, false);

        m_IsReptool = aIsReptool;
        if (aIsReptool)
        {
            // Scaling is per component: an original scale of (1,1,1) with percentages
            // (0.5,0.5,0.5) gives half size.
            m_OreToEat.transform.localScale = new Vector3(m_PreviousScale.x * m_ReptoolScalePercentage.x, m_PreviousScale.y * m_ReptoolScalePercentage.y, m_PreviousScale.z * m_ReptoolScalePercentage.z);
        }
    }

    private void SetOreShadow(GameObject aOreGO, bool aIsEnable)
    {
    }

    public void DeleteSpawnedOre()
    {
        if (m_OreToEat != null)
        {
            m_OreToEat.transform.localScale = m_PreviousScale;
            Ore lOre = m_OreToEat.GetComponentInChildren<Ore>();

            if (m_IsReptool)
            {
                lOre.DestroyOre(string.Empty);
            }
            else
            {
                lOre.DestroyOre("OreBite");
            }

            m_OreToEat = null;
            m_PreviousScale = Vector3.one;
        }
    }

    private Transform GetOrePositionPerCharacter(string aCharacterName)
    {
        // The first entry with a matching name wins; with no match the ore goes under the
        // spawner's own transform.
        foreach (GarageInteriorCameraRef lRef in m_ListOrePosition)
        {
            if (lRef.m_CharacterName == aCharacterName)
            {
                return lRef.m_TargetTransform;
            }
        }
        return m_OreSpawner.transform;
    }
}
