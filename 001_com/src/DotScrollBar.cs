/*
 * Builds a centred row of clickable dot items from a loaded prefab and highlights one selected
 * dot. Init stores the dot count and the index, then starts a coroutine that rebuilds the row.
 * Clicks on any dot are passed on through OnDotClick.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using BelmeZa;
using allalor.common.patterns;
using com.garrarel.snowstorm.template;

public class DotScrollBar : MonoBehaviour
{
	private List<DotItem> m_DotItems = null;
	/// <summary>
	/// Starts as an empty handler so it can be invoked without a null check, and receives the
	/// clicked dot's index.
	/// </summary>
	public System.Action<int> OnDotClick = (a) => { };
	private int m_CurrentQuantity = 0;
	private int m_SelectedIndex = 0;
	private bool m_Loaded = false;
	public RData m_DotUIRdata;

	public Coroutine Init(int aQuantity, int aSelectedIndex)
	{
		m_CurrentQuantity = aQuantity;
		// This runs before LoadDot has built the dots, so on a first call it only stores the
		// clamped index that LoadDot then applies.
		ChangeIndex(aSelectedIndex);

		return this.StartCoroutine(LoadDot());
	}
	
	public void Dispose()
	{
        m_Loaded = false;
		if (m_DotItems != null)
		{
            for (int i = 0; i < m_DotItems.Count; i++)
            {
                m_DotItems[i].OnClick -= OnDotClickInternal;
                Destroy(m_DotItems[i].gameObject);
            }

            m_DotItems = null;
		}
	}

	private IEnumerator LoadDot()
	{
		// Destroys the dots from an earlier Init so that repeated calls don't stack rows.
		Dispose();

		m_DotItems = new List<DotItem>();
		yield return m_DotUIRdata.Load();

		for (int i = 0; i < m_CurrentQuantity; i++)
		{
            GameObject go = (GameObject)Instantiate(m_DotUIRdata.target);            
            go.transform.SetParent(this.transform, false);

            DotItem dotItem = go.GetComponent<DotItem>();
            dotItem.Init(i);
            // The row is centred using integer division. With 5 dots, Width 10 and OffsetBetween
            // 4, dot 0 sits at -28 and dot 2 at 0. With 4 dots, dot 0 is at -28 and dot 3 at 14.
            int position = (i - (m_CurrentQuantity / 2)) * (dotItem.Width + dotItem.OffsetBetween);
            go.transform.localPosition = new Vector2(position, 0);
            dotItem.SetSelected(i == m_SelectedIndex);
            dotItem.OnClick += OnDotClickInternal;
            m_DotItems.Add(dotItem);
		}

        m_DotUIRdata.Dispose();
		m_Loaded = true;
	}

	private void OnDotClickInternal(int aIndex)
	{
		OnDotClick(aIndex);
	}

	public void ChangeIndex(int aNewIndex)
	{
		// Clamps the index to the range 0 to count-1. With a count of 0, Min gives -1 and Max
		// lifts it back to 0.
		m_SelectedIndex = Mathf.Min(aNewIndex, m_CurrentQuantity-1);
		m_SelectedIndex = Mathf.Max(m_SelectedIndex, 0);
		if(m_Loaded)
		{
			for (int i = 0; i < m_DotItems.Count; i++)
			{
				m_DotItems[i].SetSelected(i == m_SelectedIndex);
			}
		}
	}
}
