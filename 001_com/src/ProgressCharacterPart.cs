/*
 * Turns level markers on or off for a character part. Start and Update are empty.
 */
using UnityEngine;

using System.Collections.Generic;


public class ProgressCharacterPart : MonoBehaviour
{
    public List<GameObject> m_ListLevelProgression;

    void Start ()
    {	
	}
	
	void Update ()
    {
	}

    public void SetCurrentLevel(int aLevel)
    {
        for (int i = 0; i < m_ListLevelProgression.Count; ++i)
        {
            // Entry i is active when aLevel is greater than i + 1, so level 3 shows the first two
            // entries.
            m_ListLevelProgression[i].SetActive(aLevel > (i + 1));
        }
    }

}
