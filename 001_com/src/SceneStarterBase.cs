using BelmeZa;
using System;
using UnityEngine;

public class SceneStarterBase : MonoBehaviour
{
	public GameObject m_ApplicationManager;
	protected GameObject m_ApplicationManagerGO;

	protected virtual void Awake()
	{
		// Defaults to true so that an exception below never causes a second ApplicationManager to
		// be instantiated.
		bool managersAlreadyLaunched = true;

		// If no ApplicationManager exists, FindObjectOfType returns null and .gameObject throws.
		// The flag is already set by then.
		try
		{
			managersAlreadyLaunched = ManagerLauncher.IsInstantiated;

			ApplicationManager applicationManager = UnityEngine.Object.FindObjectOfType<ApplicationManager>();
			m_ApplicationManagerGO = applicationManager.gameObject;
		}
		catch (System.Exception) 
		{
		}

		// Create an instance of the ApplicationManager if we not start from the SplashScreen
		// The ManagerLauncher allow us to know if the managers was launched
		if (!managersAlreadyLaunched)
		{
			m_ApplicationManagerGO = (GameObject)UnityEngine.Object.Instantiate(m_ApplicationManager);
		}
	}

	private void Start()
	{
		// Init runs once: either now, or when the launch event fires.
		if (ManagerLauncher.Instance.IsInit)
		{
			ManagerLauncher_OnManagersLaunched();
		}
		else
		{
			ManagerLauncher.OnManagersLaunched += ManagerLauncher_OnManagersLaunched;
		}
	}

	private void OnDestroy()
	{
		ManagerLauncher.OnManagersLaunched -= ManagerLauncher_OnManagersLaunched;
	}

	private void ManagerLauncher_OnManagersLaunched()
	{
		Init();
	}

	protected virtual void Init()
	{
	    
	}
}
