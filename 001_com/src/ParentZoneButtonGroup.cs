/*
 * Builds a grid of numbered buttons from a loaded prefab, centred around this transform, and
 * relays each button's index through OnClick. Init stores the count and starts the LoadButtons
 * coroutine. LoadButtons first disposes any earlier buttons, then waits for the prefab to load,
 * then creates, positions and subscribes each item. Afterwards it releases the loaded data.
 * Dispose unsubscribes and destroys every item.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AllalorTools;
using BelmeZa;

public class ParentZoneButtonGroup : MonoBehaviour
{
	//--------------
	// Main Variables
	//--------------
	public Action<int> OnClick = (aIndex) => { };
	
	//--------------
	// Inspector Variables
	//--------------
	public RData m_ParentZoneItemUIRdata;
	
	/// <summary>
	/// Columns per row; item i goes to row i / m_ItemByRows and column i % m_ItemByRows.
	/// </summary>
	public int m_ItemByRows = 5;
	
    //--------------
    // Private Variables
    //--------------
    private List<ParentZoneButtonItem> m_ParentZoneButtonItems;
    /// <summary>
    /// Holds the count passed to Init until the coroutine reads it.
    /// </summary>
    private int m_CurrentQuantity;

    //--------------
	// Implementation
    //--------------
    public Coroutine Init(int aQuantity)
    {
        m_CurrentQuantity = aQuantity;

        // The Coroutine is returned so callers can yield until every button exists.
        return StartCoroutine(LoadButtons());
    }

    public void Dispose()
    {
        if (m_ParentZoneButtonItems != null)
        {
            for (int vParentItemIndex = 0; vParentItemIndex < m_ParentZoneButtonItems.Count; ++vParentItemIndex)
            {
                // Each item is unsubscribed before it is destroyed, so it holds no reference back
                // to this group.
                m_ParentZoneButtonItems[vParentItemIndex].OnClick -= OnButtonClickInternal;

                Destroy(m_ParentZoneButtonItems[vParentItemIndex].gameObject);
            }
            
            // Setting the list to null makes a second Dispose call do nothing.
            m_ParentZoneButtonItems = null;
        }
    }

    private IEnumerator LoadButtons()
    {
        // Calling Init again replaces the earlier buttons instead of adding to them.
        Dispose();

        m_ParentZoneButtonItems = new List<ParentZoneButtonItem>();
        
        // The prefab must finish loading before target can be instantiated.
        yield return m_ParentZoneItemUIRdata.Load();
        
        // Example with 10 items and 5 per row: vQuantityByRow is 5 and vQuantityRow is 10 % 5 = 0.
        int vQuantityByRow = Mathf.Min(m_ItemByRows, m_CurrentQuantity);
        int vQuantityRow = m_CurrentQuantity % m_ItemByRows;
		
        for (int vItemIndex = 0; vItemIndex < m_CurrentQuantity; ++vItemIndex)
        {
            int vRow = vItemIndex / m_ItemByRows;
            int vColumn = vItemIndex % m_ItemByRows;
            
            GameObject vInstance = (GameObject)GameObject.Instantiate(m_ParentZoneItemUIRdata.target);
            // Passing false keeps the prefab's local transform under the new parent.
            vInstance.transform.SetParent(transform, false);
            
            ParentZoneButtonItem vParentItem = vInstance.GetComponent<ParentZoneButtonItem>();
            vParentItem.Init(vItemIndex);
            
            // With 5 per row, 5 / 2 is 2, so columns 0 to 4 map to offsets -2 to 2 times (Width +
            // OffsetBetween).
            int vPositionX = (vColumn - vQuantityByRow / 2) * (vParentItem.Width + vParentItem.OffsetBetween);
            // With vQuantityRow 0, row 0 gets y 0 and row 1 gets -(Height + OffsetBetween).
            int vPositionY = ((vQuantityRow / 2) - vRow) * (vParentItem.Height + vParentItem.OffsetBetween);
            
            vInstance.transform.localPosition = new Vector2(vPositionX, vPositionY);
            
            vParentItem.OnClick += OnButtonClickInternal;
            
            m_ParentZoneButtonItems.Add(vParentItem);
        }
		
        // The instances now exist, so the loaded prefab data is released.
        m_ParentZoneItemUIRdata.Dispose();
    }

    private void OnButtonClickInternal(int aIndex)
    {
        OnClick(aIndex);
    }
}
