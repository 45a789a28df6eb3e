using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Pool of copies of one original. Copies waiting in the pool are inactive children of the
	/// pool's GameObject; GetInstance hands one out active, ReleaseInstance takes it back, and an
	/// empty pool grows as its DefaultPoolOption says. IPoolableObject components hear each move.
	/// </summary>
	[AddComponentMenu("")]
	public class DefaultPool : MonoBehaviour, IPool
	{
		#region Attributes

		private readonly InternalLogWrapper m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(DefaultPool)));
		private RData m_PrefabRData;
		private GameObject m_Original;
		private int m_StartQuantity;
		private DefaultPoolOption m_Option;
		private readonly Stack<GameObject> m_FreeInstances = new Stack<GameObject>();
		private readonly HashSet<GameObject> m_AllInstances = new HashSet<GameObject>();

		#endregion

		#region IPool

		public bool IsLoaded { get; private set; }

		public void Init(RData aPrefabRData, int aStartQuantity, IPoolOption aPoolOption)
		{
			m_PrefabRData = aPrefabRData;
			m_StartQuantity = aStartQuantity;
			m_Option = (DefaultPoolOption)aPoolOption;
		}

		public void Init(GameObject aOriginal, int aStartQuantity, IPoolOption aPoolOption)
		{
			m_Original = aOriginal;
			m_StartQuantity = aStartQuantity;
			m_Option = (DefaultPoolOption)aPoolOption;
		}

		/// <summary>
		/// Loads the original if it came as an RData, then makes the start quantity of copies.
		/// </summary>
		public Coroutine Load()
		{
			return IsLoaded ? null : StartCoroutine(LoadRoutine());
		}

		public GameObject GetInstance(Transform aParent = null)
		{
			return TakeInstance(aParent);
		}

		public GameObject GetInstance(bool aResetScaleAndRotation, Transform aParent = null)
		{
			GameObject lInstance = TakeInstance(aParent);
			if (lInstance != null && aResetScaleAndRotation)
			{
				lInstance.transform.localRotation = Quaternion.identity;
				lInstance.transform.localScale = m_Original.transform.localScale;
			}
			return lInstance;
		}

		public GameObject GetInstance(Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
		{
			return GetInstance(aPosition, aRotation, Vector3.zero, aParent);
		}

		/// <summary>
		/// A zero scale (what PoolGroup passes when it is given none) keeps the copy's scale. Under a parent the position
		/// and rotation are in the parent's space (the garage's ore giver puts an ore at zero under a mouth).
		/// </summary>
		public GameObject GetInstance(Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null)
		{
			GameObject lInstance = TakeInstance(aParent);
			if (lInstance != null)
			{
				if (aParent != null)
				{
					lInstance.transform.localPosition = aPosition;
					lInstance.transform.localRotation = aRotation;
				}
				else
				{
					lInstance.transform.position = aPosition;
					lInstance.transform.rotation = aRotation;
				}
				if (aScale != Vector3.zero)
				{
					lInstance.transform.localScale = aScale;
				}
			}
			return lInstance;
		}

		/// <summary>
		/// An instance this pool did not make, or one already back in it, is left alone.
		/// </summary>
		public void ReleaseInstance(GameObject aInstance)
		{
			if (!IsOwner(aInstance) || m_FreeInstances.Contains(aInstance))
			{
				m_Log.Warn("ReleaseInstance -- the instance is not out of this pool.", aInstance);
				return;
			}
			PutInPool(aInstance);
		}

		public bool IsOwner(GameObject aInstance)
		{
			return aInstance != null && m_AllInstances.Contains(aInstance);
		}

		/// <summary>
		/// Destroys every copy, in the pool or handed out.
		/// </summary>
		public void Clear()
		{
			foreach (GameObject lInstance in m_AllInstances)
			{
				if (lInstance != null)
				{
					Destroy(lInstance);
				}
			}
			m_AllInstances.Clear();
			m_FreeInstances.Clear();
		}

		public bool HasSameOption(IPoolOption aPoolOption)
		{
			var lOption = aPoolOption as DefaultPoolOption;
			return lOption != null && lOption.m_GrowQuantity == m_Option.m_GrowQuantity;
		}

		/// <summary>
		/// Takes back every copy that is handed out.
		/// </summary>
		public void RetreiveAllInstances()
		{
			foreach (GameObject lInstance in m_AllInstances)
			{
				if (lInstance != null && !m_FreeInstances.Contains(lInstance))
				{
					PutInPool(lInstance);
				}
			}
		}

		#endregion

		#region Internal Methods

		private IEnumerator LoadRoutine()
		{
			if (m_Original == null)
			{
				yield return m_PrefabRData.Load();
				m_Original = m_PrefabRData.target as GameObject;
			}
			AddInstances(m_StartQuantity);
			IsLoaded = true;
		}

		private void AddInstances(int aQuantity)
		{
			for (int i = 0; i < aQuantity; i++)
			{
				var lInstance = (GameObject)Instantiate(m_Original);
				lInstance.name = m_Original.name;
				m_AllInstances.Add(lInstance);
				PutInPool(lInstance);
			}
		}

		private void PutInPool(GameObject aInstance)
		{
			aInstance.SetActive(false);
			aInstance.transform.SetParent(transform, false);
			m_FreeInstances.Push(aInstance);
			foreach (IPoolableObject lPoolable in aInstance.GetComponentsInChildren<IPoolableObject>(true))
			{
				lPoolable.OnEnterPool();
			}
		}

		/// <summary>
		/// Copies destroyed while handed out or waiting are dropped on the way.
		/// </summary>
		private GameObject TakeInstance(Transform aParent)
		{
			while (m_FreeInstances.Count > 0 && m_FreeInstances.Peek() == null)
			{
				m_AllInstances.Remove(m_FreeInstances.Pop());
			}
			if (m_FreeInstances.Count == 0)
			{
				AddInstances(m_Option.m_GrowQuantity);
			}
			if (m_FreeInstances.Count == 0)
			{
				m_Log.Warn("GetInstance -- the pool is empty and its option lets it grow by none.", this);
				return null;
			}

			GameObject lInstance = m_FreeInstances.Pop();
			lInstance.transform.SetParent(aParent, false);
			lInstance.SetActive(true);
			foreach (IPoolableObject lPoolable in lInstance.GetComponentsInChildren<IPoolableObject>(true))
			{
				lPoolable.OnExitPool();
			}
			return lInstance;
		}

		#endregion
	}
}
