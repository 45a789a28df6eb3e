using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flags each held rock once when it enters range, and again only after it has left range or been
/// removed and comes back.
/// </summary>
public class RockDetection : MonoBehaviour
{
    //The detection point from where the rocks in range will be computed
    public GameObject m_DetectionPoint;
    //The actor used for player detection
    private Actor m_Actor;
    //The range of the detection used
    public float m_Range = 5.0f;

    //All currently detected rocks in range that can be played with
    private List<GameObject> m_DetectedRocks = new List<GameObject>();

    /// <summary>
    /// Without an Actor on this object, Update does nothing, so no rocks are ever detected.
    /// </summary>
    void Start()
    {
        m_Actor = this.gameObject.GetComponent<Actor>();
    }

    // Update is called once per frame
    void Update()
    {
        //If no actor is found.. quit..
        if (m_Actor != null)
        {
            //Clean up current list of detected rocks.. (e.g. player just went out of range etc..)
            CleanDetectedRockList();
            //Handle the detection
            DetectControlledRockInRange();

        }
    }

    // Detects All existing rocks in the level within range of the defined point to detect from
    private void DetectControlledRockInRange()
    {
        // Every existing rock is checked each frame, so the cost grows with the rock count.
        List<GameObject> existingRocks = BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks;
        foreach (GameObject rock in existingRocks)
        {
            // Every entry in ExistingRocks must carry a Rock component, or the next line throws.
            Rock rockScript = rock.GetComponent<Rock>();
            // Only rocks that are not free to move (held) count as detected.
            bool freeToMove = rockScript.IsRockFreeToMove;
            //Check if the rock is not free to move, that the rock is not already handled (in our saved list of detected rocks)
            //and that the actual object is in detection range..
            if (!freeToMove && !m_DetectedRocks.Contains(rock) && IsInRange(rock) == true)
            {
                //Add the detected rock to array of rocks
                m_DetectedRocks.Add(rock);
                //Put stimuli on player using a constant comparing <STIMULI-PLAYWITHROCK>
                m_Actor.ApplyStimuli("STIMULI-PLAYWITHROCK");
            }
        }
    }

    // Cleans up and removes all detected rocks that are out of range or no longer exist

    private void CleanDetectedRockList()
    {
        //Iterate list backwards, to handle all cases for objects to remove
        for (int i = m_DetectedRocks.Count - 1; i >= 0; i--)
        {
            // Walking backwards lets RemoveAt drop entries without skipping the next one.
            GameObject rowOfArrayObj = m_DetectedRocks[i];

            //Remove any object that are invalid/ is out of range.. or has been destroyed during a level.. etc..
            if (rowOfArrayObj == null || BelmeZa.MonoSingleton<RockManager>.Instance.ExistingRocks.Contains(rowOfArrayObj) == false || IsInRange(rowOfArrayObj) == false)
            {
                //Remove the idx
                m_DetectedRocks.RemoveAt(i);
            }
        }
    }

    // Checks if we are in range of the detection point and the given rock

    private bool IsInRange(GameObject existingRock)
    {
        //If no detecion point is provided..
        if (m_DetectionPoint == null)
        {
            // With no detection point nothing is ever in range, so the list empties on the next
            // cleanup.
            return false;
        }

        //Check for distance from the player to the rock..
        float distanceToObject = Vector3.Distance(existingRock.transform.position, m_DetectionPoint.transform.position);
        //Determine if the distance is within the given range...
        if (distanceToObject <= m_Range)
        {
            // The range check is inclusive, so a rock exactly m_Range away counts.
            return true; //Yup its in range
        }

        return false;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so callers see it change and can change it.
    /// </summary>
    public List<GameObject> GetDetectedRocks()
    {
        return m_DetectedRocks;
    }
}
