using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

/// <summary>
/// Centred, snapping scroll list along X. InitScrollList gives the entries (a ChildData each) and the one to
/// centre; once their renderer prefabs are loaded (IsInited), the m_Count entries around the centre have a
/// renderer (m_Model, pooled per prefab, at m_ItemSpacing from each other) and the others none. An NGUI drag on the
/// list scrolls it unless FreezeDrag; on release it snaps to the nearest entry. OnCenterIndexChanged gives the new
/// centre entry (during a drag, or at the end of a ScrollTo).
/// </summary>
public class UIScrollList : MonoBehaviour
{
	public class ChildData
	{
		public DataModelScroll m_DataModel;
		public ScrollableRenderer m_Model;
	}

	public float m_ItemSpacing = 300f;
	public float m_SnapDuration = 0.2f;

	[SerializeField]
	protected Camera m_Cam;

	protected List<ChildData> m_Children = new List<ChildData>();

	public event Action<int> OnCenterIndexChanged;

	private readonly Dictionary<RData, List<ScrollableRenderer>> m_Pool = new Dictionary<RData, List<ScrollableRenderer>>();
	private int m_Count = 1;
	private float m_Position;
	private float m_From;
	private float m_To;
	private float m_Elapsed;
	private float m_Duration;
	private bool m_IsMoving;

	public List<ChildData> Children
	{
		get { return m_Children; }
	}

	public int IndexCenter { get; private set; }

	public bool IsInited { get; private set; }

	public bool FreezeDrag { get; set; }

	private void Awake()
	{
		if (m_Cam == null)
			m_Cam = Camera.main;
	}

	public void InitScrollList(int aIndex, int aCount, List<DataModelScroll> aModels)
	{
		Clear();
		foreach (DataModelScroll model in aModels)
			m_Children.Add(new ChildData { m_DataModel = model });
		m_Count = Mathf.Max(1, aCount);
		m_Position = Clamp(aIndex);
		IndexCenter = Mathf.RoundToInt(m_Position);
		StartCoroutine(LoadRenderers(aModels));
	}

	private IEnumerator LoadRenderers(List<DataModelScroll> aModels)
	{
		foreach (DataModelScroll model in aModels)
			yield return model.m_RendererModel.Load();
		IsInited = true;
		Refresh();
	}

	/// <summary>
	/// Takes the entries and their renderers away.
	/// </summary>
	public void Clear()
	{
		StopAllCoroutines();
		foreach (ChildData child in m_Children)
		{
			if (child.m_Model != null)
				Destroy(child.m_Model.gameObject);
		}
		foreach (List<ScrollableRenderer> pooled in m_Pool.Values)
			pooled.ForEach(r => Destroy(r.gameObject));
		m_Pool.Clear();
		m_Children.Clear();
		IsInited = false;
		m_IsMoving = false;
	}

	/// <summary>
	/// Scrolls to centre the entry, in aDuration seconds.
	/// </summary>
	public void ScrollTo(int aIndex, float aDuration)
	{
		m_From = m_Position;
		m_To = Clamp(aIndex);
		m_Elapsed = 0f;
		m_Duration = aDuration;
		m_IsMoving = true;
	}

	// NGUI messages.
	private void OnPress(bool aPressed)
	{
		if (aPressed)
			m_IsMoving = false;
		else
			ScrollTo(Mathf.RoundToInt(m_Position), m_SnapDuration);
	}

	private void OnDrag(Vector2 aDelta)
	{
		if (!FreezeDrag && IsInited)
			m_Position = Clamp(m_Position - aDelta.x / m_ItemSpacing);
	}

	protected virtual void LateUpdate()
	{
		if (m_IsMoving)
		{
			m_Elapsed += Time.deltaTime;
			float t = m_Duration > 0f ? Mathf.Clamp01(m_Elapsed / m_Duration) : 1f;
			m_Position = Mathf.Lerp(m_From, m_To, t);
			m_IsMoving = t < 1f;
		}
		Refresh();
	}

	private void Refresh()
	{
		if (!IsInited)
			return;
		int center = Mathf.RoundToInt(m_Position);
		int first = center - m_Count / 2;
		for (int i = 0; i < m_Children.Count; i++)
		{
			ChildData child = m_Children[i];
			bool shown = i >= first && i < first + m_Count;
			if (shown && child.m_Model == null)
			{
				child.m_Model = Take(child.m_DataModel.m_RendererModel);
				child.m_Model.OnUnPool(child.m_DataModel.m_InfoModel);
			}
			else if (!shown && child.m_Model != null)
			{
				child.m_Model.OnPool();
				m_Pool[child.m_DataModel.m_RendererModel].Add(child.m_Model);
				child.m_Model = null;
			}
			if (child.m_Model != null)
				child.m_Model.transform.localPosition = new Vector3((i - m_Position) * m_ItemSpacing, 0f, 0f);
		}
		// A ScrollTo tells the centre once it gets there, not each entry it passes.
		if (center != IndexCenter && !m_IsMoving)
		{
			IndexCenter = center;
			if (OnCenterIndexChanged != null)
				OnCenterIndexChanged(center);
		}
	}

	// A pooled renderer of the prefab, or a new one.
	private ScrollableRenderer Take(RData aRenderer)
	{
		List<ScrollableRenderer> pooled;
		if (!m_Pool.TryGetValue(aRenderer, out pooled))
		{
			pooled = new List<ScrollableRenderer>();
			m_Pool[aRenderer] = pooled;
		}
		if (pooled.Count > 0)
		{
			ScrollableRenderer renderer = pooled[pooled.Count - 1];
			pooled.RemoveAt(pooled.Count - 1);
			return renderer;
		}
		GameObject instance = (GameObject)Instantiate(aRenderer.target);
		instance.transform.SetParent(transform, false);
		return instance.GetComponent<ScrollableRenderer>();
	}

	private float Clamp(float aPosition)
	{
		return Mathf.Clamp(aPosition, 0f, Mathf.Max(0, m_Children.Count - 1));
	}
}
