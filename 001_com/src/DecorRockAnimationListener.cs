/*
 * Forwards the RockTrigger animation event to OnRockTrigger; aValue is ignored.
 */
using UnityEngine;
using System;

public class DecorRockAnimationListener : MonoBehaviour
{
    public System.Action OnRockTrigger = () => { };

    public void RockTrigger(string aValue)
    {
        OnRockTrigger();
    }
}
