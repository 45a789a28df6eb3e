/*
 * Holds a set of pools keyed by arbitrary ids, each pool being a component on its own child
 * GameObject under the group. Init(name) must run first because it creates the pool table;
 * PoolManager does this right after adding the component. AddPool creates and registers a pool
 * through InternalCreateAndAddPool and then calls the pool's Init, and Load runs every pool's Load
 * coroutine one after another before invoking the stored callback. Requests for instances and
 * releases are routed either by pool id or, when no id is given, by asking each pool whether it
 * owns the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AllalorTools.Reflection;

namespace BelmeZa
{
	[AddComponentMenu("")]
	public class PoolGroup : MonoBehaviour
	{
		
		#region Attributes

		/// <summary>
		/// Used only to warn when a pool id is reused with identical options.
		/// </summary>
		private readonly InternalLogWrapper m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(PoolGroup)));
		/// <summary>
		/// Set by Load and invoked once LoadPools has walked all pools.
		/// </summary>
		private System.Action<PoolGroup> m_Callback;
		/// <summary>
		/// Keys are the caller's pool ids; the RData overload of AddPool uses the RData itself as
		/// the key.
		/// </summary>
		Dictionary<object, IPool> m_ObjectPools;
		/// <summary>
		/// Blocks a second Load while LoadPools is still iterating.
		/// </summary>
		bool m_LoadIsRunning;
		string m_Name;

		#endregion

		#region Properties
		
		public string Name { get { return m_Name; } }

		/// <summary>
		/// An empty group counts as loaded, so Load on a group with no pools calls the callback at
		/// once and starts no coroutine.
		/// </summary>
		public bool IsLoaded
		{
			get 
			{
				foreach (var lPool in m_ObjectPools.Values)
				{
					if (!lPool.IsLoaded)
						return false;
				}
				
				return true;
			}
		}

		#endregion

		#region LifeCycle

		internal void Init(string aName)
		{
			m_Name = aName;
			m_Callback = null;
			m_ObjectPools = new Dictionary<object, IPool>();
		}

		void OnDestroy()
		{
			m_Name = null;
			
			m_ObjectPools.Clear();
			m_ObjectPools = null;
			
			m_Callback=null;
		}
		
		#endregion

		#region API
		
		#region Unity objects

		/// <summary>
		/// Adds a new Pool which containes the given Prefab.
		/// </summary>
		/// <param name="aOriginal"> Original Prefab of the GameObject </param>
		/// <param name="aPoolId"> Identifier of the Pool </param>
		/// <param name="aStartQuantity"> Starting Quantity of the instances to preload </param>
		/// <param name="aPoolOption"> Features of the Pool </param>
		public IPool AddPool(GameObject aOriginal, object aPoolId, int aStartQuantity = 10, IPoolOption aPoolOption = null)
		{
			// The == test uses Unity's overloaded equality, so a destroyed object is rejected too;
			// ReferenceEquals catches a plain null reference.
			if (aOriginal == null || object.ReferenceEquals(aOriginal, null))
			{
				throw new ArgumentNullException("aOriginal");
			}

			// The option is passed by ref so the default chosen inside InternalCreateAndAddPool is
			// the one handed to the pool's Init here.
			IPool lNewPool = InternalCreateAndAddPool(aPoolId, aStartQuantity, ref aPoolOption);

			//test if the pool was correctly added
			if (lNewPool != null)
			{
				lNewPool.Init(aOriginal, aStartQuantity, aPoolOption);
			}
			
			return lNewPool;
		}

		#endregion

		#region RData

		/// <summary>
		/// Adds a new Pool which contains the given Prefab.
		/// </summary>
		/// <param name="aPrefab"> RData of the Prefab </param>
		/// <param name="aStartQuantity"> Starting Quantity of the instances to preload </param>
		/// <param name="aPoolOption"> Features of the Pool </param>
		public IPool AddPool(RData aPrefab, int aStartQuantity = 10, IPoolOption aPoolOption = null)
		{
			if (RData.IsNullOrEmpty(aPrefab))
			{
				throw new ArgumentNullException("aPrefab");
			}

			// The prefab RData doubles as the pool id, which is why PoolGroupBehavior can look
			// pools up by RData.
			IPool lNewPool = InternalCreateAndAddPool(aPrefab, aStartQuantity, ref aPoolOption);

			//test if the pool was correctly added
			if (lNewPool != null)
			{
				lNewPool.Init(aPrefab, aStartQuantity, aPoolOption);
			}
			
			return lNewPool;
		}

		#endregion

		public void RemovePool(object aPoolId)
		{
			if (aPoolId == null)
			{
				throw new ArgumentNullException("aPoolId");
			}

			IPool lInstance;
			if (!GetPool(aPoolId, out lInstance))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}
			
			// Removal from the table comes first, then the pool is emptied and its GameObject
			// destroyed; the Component cast holds because InternalCreatePool only accepts
			// MonoBehaviour types.
			m_ObjectPools.Remove(aPoolId);
			
			lInstance.Clear();
			
			Destroy(((Component)lInstance).gameObject);
		}

		public bool HasPool(object aPoolId)
		{
			return m_ObjectPools.ContainsKey(aPoolId);
		}
		
		public bool GetPool(object aPoolId, out IPool aPool)
		{
			return m_ObjectPools.TryGetValue(aPoolId, out aPool);
		}
		
		/// <summary>
		/// Throws on overlapping calls; when every pool is already loaded the callback runs
		/// synchronously and null is returned instead of a Coroutine.
		/// </summary>
		public Coroutine Load(Action<PoolGroup> aCallback = null)
		{
			if (m_LoadIsRunning)
				throw new Exception("Load() is already running. You do not call Load() while it is running.");
			
			if( IsLoaded )
			{
				if (aCallback != null)
				{
					aCallback(this);
				}
				
				return null;
			}
			
			m_Callback = aCallback;
			
			m_LoadIsRunning = true;
			return StartCoroutine(LoadPools());
		}
		
		/// <summary>
		/// Pools load strictly in sequence: each yield waits for that pool's Load coroutine to
		/// finish. Adding or removing pools while this runs would invalidate the dictionary
		/// enumeration.
		/// </summary>
		private IEnumerator LoadPools()
		{
			foreach (var lPool in m_ObjectPools)
			{
				yield return lPool.Value.Load();
			}
			
			m_LoadIsRunning = false;
			
			if(m_Callback != null)
			{
				m_Callback(this);
			}
		}
		
		/// <summary>
		/// Delegates to the full overload with fixed default transform values.
		/// </summary>
		public GameObject GetInstance(object aPoolId, Transform aParent = null)
		{
			return GetInstance(aPoolId, Vector3.zero, Quaternion.identity, Vector3.zero, aParent);
		}
		
		public GameObject GetInstance(object aPoolId, bool aResetTransformValues, Transform aParent = null)
		{
			IPool lInstance;
			if (!GetPool(aPoolId, out lInstance))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}
			
			return lInstance.GetInstance(aResetTransformValues, aParent);
		}
		
		public GameObject GetInstance(object aPoolId, Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
		{
			return GetInstance(aPoolId, aPosition, aRotation, Vector3.zero, aParent);
		}
		
		public GameObject GetInstance(object aPoolId, Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null)
		{
			IPool lInstance;
			if (!GetPool(aPoolId, out lInstance))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}
			
			return lInstance.GetInstance(aPosition, aRotation, aScale, aParent);
		}
		
		/// <summary>
		/// Searches pools in table order and releases to the first owner found; an instance no pool
		/// owns is ignored without error.
		/// </summary>
		public void ReleaseInstance(GameObject aInstance)
		{
			foreach (IPool lPool in m_ObjectPools.Values)
			{
				if (lPool.IsOwner(aInstance))
				{
					lPool.ReleaseInstance(aInstance);
					break;
				}
			}
		}
		
		public void ReleaseInstance(object aPoolId, GameObject aInstance)
		{
			IPool lPool = null;
			if (!GetPool(aPoolId, out lPool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}
			lPool.ReleaseInstance(aInstance);
		}
		
		/// <summary>
		/// Empties each pool but keeps the pools registered, unlike RemoveAllPools.
		/// </summary>
		public void Clear()
		{
			if (m_ObjectPools != null)
			{
				foreach (var lPool in m_ObjectPools.Values)
				{
					lPool.Clear();
				}
			}
		}
		
		public void RetreiveAllInstances(object aPoolId)
		{
			IPool lPool = null;
			if (!GetPool(aPoolId, out lPool))
			{
				throw new ArgumentException(string.Format("The PoolGroup doesn't contain a pool with id: {0}", aPoolId));
			}
			lPool.RetreiveAllInstances();
		}
		
		public void RetreiveAllInstances()
		{
			if (m_ObjectPools != null)
			{
				foreach (var lPool in m_ObjectPools.Values)
				{
					lPool.RetreiveAllInstances();
				}
			}
		}

        /// <summary>
        /// Pools are cleared and destroyed inside the loop, and the table is emptied only
        /// afterwards because a Dictionary cannot be modified while being enumerated.
        /// </summary>
        public void RemoveAllPools()
        {
            foreach (var pool in m_ObjectPools.Values)
            {
                pool.Clear();
                Destroy(((Component)pool).gameObject);
            }
            m_ObjectPools.Clear();
        }

		#endregion

		#region Internal Method
		
		/// <summary>
		/// Null ids are rejected here for both AddPool overloads; a null option becomes the default
		/// pool type's option before the pool is created.
		/// </summary>
		protected IPool InternalCreateAndAddPool(object aPoolId, int aStartQuantity, ref IPoolOption aPoolOption)
		{
			if (aPoolId == null)
			{
				throw new ArgumentNullException("aPoolId");
			}

			aPoolOption = aPoolOption ?? EPoolType.DefaultPool.PoolOption;
			
			var lPoolObject = InternalCreatePool(aPoolId, aStartQuantity, aPoolOption);
			
			//Test if the pool creation succeeded.
			if (lPoolObject != null)
			{
				m_ObjectPools.Add(aPoolId, lPoolObject);
			}

			return lPoolObject;
		}
		
		/// <summary>
		/// A reused id with a different option throws, while the same option only logs a warning
		/// and yields null. Otherwise the option's implementation type must derive from
		/// MonoBehaviour, and a new child GameObject named after the id's ToString receives that
		/// component.
		/// </summary>
		protected IPool InternalCreatePool(object aPoolId, int aStartQuantity, IPoolOption aPoolOption)
		{
			// test if PoolId is already used
			if (HasPool(aPoolId))
			{
                if (!m_ObjectPools[aPoolId].HasSameOption(aPoolOption))
                {
                    throw new ArgumentException(string.Format("The PoolGroup already contains a pool with id: {0} with different options.", aPoolId));
                }
                else
                {
                    m_Log.Warn(string.Format("The PoolGroup already contains a pool with id: {0} with the same options.", aPoolId), this);
                    return null;
                }
            }

			// Test if the pool type is a Monobehaviour and can be added as a Component
			if (!typeof(MonoBehaviour).IsAssignableFrom(aPoolOption.GetImplementationType()))
			{	
				throw new InvalidOperationException
				(
					string.Format("Pool type must extends MonoBehaviour. Type: {0}", aPoolOption.GetImplementationType())
				);
			}

			GameObject lNewPoolDump = new GameObject(aPoolId.ToString());
			lNewPoolDump.transform.ChangeParent(transform, true);
			
			// If the added component does not implement IPool the cast gives null, and the caller
			// then neither registers nor initialises it.
			return lNewPoolDump.AddComponent(aPoolOption.GetImplementationType()) as IPool;
		}
		
		#endregion

	}
}
