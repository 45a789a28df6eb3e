/*
 * Contract for one pool of GameObject instances made from a single original, given as RData or as
 * a GameObject. PoolGroup calls Init, then runs Load as a coroutine, before instances are handed
 * out by GetInstance and returned by ReleaseInstance. IsOwner lets a group find which pool an
 * instance came from.
 */
using UnityEngine;

namespace BelmeZa
{
	public interface IPool
	{
		#region Properties

		bool IsLoaded { get; }
		
		#endregion

		#region Methods

		void Init(RData aPrefabRData, int aStartQuantity, IPoolOption aPoolOption);
		void Init(GameObject aOriginal, int aStartQuantity, IPoolOption aPoolOption);
		
		Coroutine Load();
		
		GameObject GetInstance(Transform aParent = null);
		GameObject GetInstance(bool aResetScaleAndRotation, Transform aParent = null);
		GameObject GetInstance(Vector3 aPosition, Quaternion aRotation, Transform aParent = null);
		GameObject GetInstance(Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null);
		
		void ReleaseInstance(GameObject aInstance);
		
		bool IsOwner(GameObject aInstance);
		
		void Clear();

		bool HasSameOption(IPoolOption aPoolOption);

		void RetreiveAllInstances();

		#endregion
	}
}
