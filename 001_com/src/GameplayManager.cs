using UnityEngine;
using BelmeZa;

public class GameplayManager : MonoSingleton<GameplayManager>
{
	public const string MAIN_POOLS = "MAIN_POOLS";

	// Before lauching this test, make sure to have a SceneConfigurator somewhere in the scene,
	// and Resources.Load("Pooling/Pools") in the loading list.
	
	public UIScreen m_MainCamera;
	public RData m_Sphere;
	[HideInInspector] public PoolGroup m_Pools;
	bool m_PoolReady;
	public int m_QuantityToSpawn = 5;

	public bool UsePool
	{ 
		get { return m_PoolReady; }
	}

	/// <summary>
	/// m_PoolReady is read only here, so a pool group loaded later is never used.
	/// </summary>
	protected override void Init()
	{
		m_Pools = PoolManager.Instance.GetPoolGroup(MAIN_POOLS);
		m_PoolReady = m_Pools.IsLoaded;
	}

	void Start () 
	{
		if (ScreenManager.IsInstantiated)
		{
			ScreenManager.Instance.AddCamera(m_MainCamera);
		}
		// The HUD is shown even when ScreenManager was not instantiated, because Instance is used
		// outside the check.
		ScreenManager.Instance.ShowScreen(EScreenMap.Value[EScreen.HUD].m_Screen, EScreenMap.Value[EScreen.HUD].m_Layer);
	}

	protected override void OnDestroy()
	{
		if(ScreenManager.IsInstantiated)
		{
			ScreenManager.Instance.RemoveCamera(m_MainCamera);
			ScreenManager.Instance.HideScreen(EScreenMap.Value[EScreen.HUD].m_Screen, EScreenMap.Value[EScreen.HUD].m_Layer);
		}

		// It's important to release all our spheres (if we instanced them), so the pools work properly next time we start the test.
		m_Pools.RetreiveAllInstances();

		base.OnDestroy();
	}

	[ContextMenu ("Create Spheres")]
	public void CreateSpheres() { CreateSpheres(m_QuantityToSpawn); }
	public void CreateSpheres(int aQty)
	{
		if(!m_PoolReady)
			return;

		for(int i = 0; i < aQty; i++)
			m_Pools.GetInstance(m_Sphere, new Vector3(Random.value*9-4.5f, 2, Random.value*9-4.5f), Quaternion.identity, null);
	}

	public void ReleaseSphere(GameObject aGameObject)
	{
		if(!m_PoolReady)
			return;

		m_Pools.ReleaseInstance(m_Sphere, aGameObject);
	}
}
