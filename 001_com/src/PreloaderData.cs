/*
 * Base preload step that holds a list of resources. PreLoad and UnLoad start overridable
 * coroutines, which do nothing here, and return them so callers can yield until they finish.
 */
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class PreloaderData : MonoBehaviour
{
	public List<RData> m_DataToLoad = new List<RData>();

	public virtual List<RData> GetRDataToLoad()
	{
		return m_DataToLoad;
	}

	public virtual Coroutine PreLoad()
	{
		return this.StartCoroutineAdvanced(this.PreLoad_Internal());
	}
	protected virtual IEnumerator PreLoad_Internal()
	{
		yield break;
	}
	
	public virtual Coroutine UnLoad()
	{
		return this.StartCoroutineAdvanced(this.UnLoad_Internal());
	}
	protected virtual IEnumerator UnLoad_Internal()
	{
		yield break;
	}
}
