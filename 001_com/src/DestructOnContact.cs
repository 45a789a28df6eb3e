/*
 * On any trigger or collision contact, finds every component implementing IDestructibleObject on
 * the touching object and its children, and calls DestructObject on each.
 */
using BelmeZa;

using UnityEngine;

public class DestructOnContact : MonoBehaviour
{
    void OnTriggerEnter(Collider aCollider)
    {
        Destruct(aCollider.gameObject);
    }

    void OnCollisionEnter(Collision aCollision)
    {
        Destruct(aCollision.gameObject);
    }

    void Destruct(GameObject aContactObj)
    {
        Component[] lContacts = aContactObj.GetComponentsInChildren(typeof(IDestructibleObject));

        // An object with none of these components is left alone.
        if (lContacts != null && lContacts.Length > 0)
        {
            for (int i = 0; i < lContacts.Length; ++i)
            {
                IDestructibleObject lDestructibleObject = lContacts[i] as IDestructibleObject;

                lDestructibleObject.DestructObject();
            }
        }
    }
}
