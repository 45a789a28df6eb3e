/*
 * Exercises the pool group on plain GameObjects. A group is filled from an original and loaded,
 * then instances are handed out, released and handed out again. An empty pool grows by its
 * option's quantity, or returns null when that quantity is 0. PoolHookCounter counts the
 * IPoolableObject hooks, so the tests see each entry into and exit from the pool.
 */
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;

public class PoolHookCounter : MonoBehaviour, IPoolableObject
{
	public int m_Entered;
	public int m_Exited;

	public void OnEnterPool() { m_Entered++; }
	public void OnExitPool() { m_Exited++; }
}

public class PoolTests
{
	private static PoolGroup LoadedGroup(string aName, GameObject aOriginal, int aStartQuantity, int aGrowQuantity)
	{
		PoolGroup group = PoolManager.Instance.GetPoolGroup(aName);
		group.AddPool(aOriginal, "sphere", aStartQuantity, new DefaultPoolOption { m_GrowQuantity = aGrowQuantity });
		bool loaded = false;
		// Loading completes later through the callback, so the helper steps until the callback
		// fires.
		group.Load(aGroup => loaded = true);
		Assert.True(StandInEngine.RunUntil(() => loaded, 10));
		return group;
	}

	[Fact]
	public void ReleasedInstanceIsHandedOutAgain()
	{
		StandInEngine.Reset();
		GameObject original = new GameObject("Sphere");
		original.AddComponent<PoolHookCounter>();
		PoolGroup group = LoadedGroup("Spheres", original, 2, 1);

		GameObject first = group.GetInstance("sphere", new Vector3(1, 2, 3), Quaternion.identity);
		Assert.True(first.activeSelf);
		Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
		group.ReleaseInstance(first);
		Assert.False(first.activeSelf);

		Assert.Same(first, group.GetInstance("sphere"));
		PoolHookCounter hooks = first.GetComponent<PoolHookCounter>();
		// Each counter reads 2. The fill and the release each put the sphere into the pool, and
		// the two hand-outs take it out.
		Assert.Equal(new[] { 2, 2 }, new[] { hooks.m_Entered, hooks.m_Exited });
		Assert.Empty(StandInEngine.Errors);
	}

	[Fact]
	public void EmptyPoolGrowsAsItsOptionSays()
	{
		StandInEngine.Reset();
		PoolGroup growing = LoadedGroup("Growing", new GameObject("Sphere"), 1, 2);
		Transform pool = growing.transform.GetChild(0);
		GameObject a = growing.GetInstance("sphere");
		GameObject b = growing.GetInstance("sphere");
		// The start sphere went to a; b found the pool empty, so it grew by 2 and took one. That
		// leaves one spare, which c takes.
		Assert.Equal(1, pool.childCount);
		GameObject c = growing.GetInstance("sphere");
		Assert.Equal(3, new[] { a, b, c }.Distinct().Count());
		growing.RetreiveAllInstances();
		Assert.Equal(3, pool.childCount);

		PoolGroup fixedSize = LoadedGroup("Fixed", new GameObject("Sphere"), 1, 0);
		Assert.NotNull(fixedSize.GetInstance("sphere"));
		Assert.Null(fixedSize.GetInstance("sphere"));
	}
}
