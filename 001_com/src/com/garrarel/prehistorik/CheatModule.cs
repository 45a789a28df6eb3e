namespace com.garrarel.prehistorik
{
	using System.Collections.Generic;
	using UnityEngine;
	using BelmeZa;
	using com.garrarel.dinotrux.ai;
	
	/// <summary>
	/// Debug menu holding one CheatSection per ECheatSection value. The console prefab reads the
	/// active section from here.
	/// </summary>
	public class CheatModule : MonoSingleton<CheatModule>
	{
		public RData m_CheatScreenRData;
		public bool m_DisplayButtonCheatConsole;

		public static bool m_IsDisplayAiOdds = false;
		public static bool m_IsDisplayAiMoodChange = false;
		private List<CheatSection> mCheatSectionList;
		private List<AbstractCheat> mAccountBoundCheatList = new List<AbstractCheat>();
		private GameObject mCheatConsole;
		private int mCheatSectionIndex;
		private bool mIsAccountCheatAdded = false;
		private MemorySnapshot m_PreviousMemSnap = null;
		private bool m_GameLanguageAdded = false;
		private AbstractCheat m_ReserverServerCheat = null;
		
		
		/// <summary>
		/// A section is created for every enum value. Because of this, GetCheatSection finds a
		/// section for any ECheatSection.
		/// </summary>
		protected override void Init()
		{
			mCheatSectionList = new List<CheatSection>();
			
			ECheatSection[] lCheatSection = (ECheatSection[])System.Enum.GetValues(typeof(ECheatSection));
			int lValuesCount = lCheatSection.Length;
			
			// Initialisation of each cheat section.
			for (int i = 0; i < lValuesCount; i++)
			{
				mCheatSectionList.Add(new CheatSection(lCheatSection[i]));
			}
			
			AddDefaultCheats();
		}

		public List<RData> m_ListDebugSceneName;
		public RData m_SceneRestart;

		private void AddDefaultCheats()
		{
			AddCheat(ECheatSection.Application, CheatCallback.Create("Snapshot Memory Usage", OnSnapshotMemoryUsage));
			AddCheat(ECheatSection.Application, CheatCallback.Create("Restart App", OnRestartApp));
			AddCheat(ECheatSection.Application, CheatToggle.Create("Remove Date Limitation", OnRemoveDateLimitation, false));
			AddCheat(ECheatSection.Application, CheatCallback.Create("Force Logout", OnForceLogout));
			// The reference is kept so that OnResetServerConnection can remove this entry after it
			// runs.
			m_ReserverServerCheat = AddCheat(ECheatSection.Application, CheatCallback.Create("Reset Server Connection", OnResetServerConnection));

			// Splits the scenes across pages. Indices 0–8 (9 scenes) go to DebugScene, 9–16 (8
			// scenes) to DebugScene2, and 17 and above to DebugScene3. With 20 scenes, the pages
			// hold 9, 8 and 3.
			for (int i=0 ; i<m_ListDebugSceneName.Count ; i++)
			{
				ECheatSection lSection = ECheatSection.DebugScene;
				if (i >16)
				{
					lSection = ECheatSection.DebugScene3;
				}
				else if (i >8)
				{
					lSection = ECheatSection.DebugScene2;
				}

				AddCheat(lSection, CheatCallbackObject.Create("Start Debug Scene: "+ m_ListDebugSceneName[i].name, OnLaunchScene, m_ListDebugSceneName[i]));
			}

			AddCheat(ECheatSection.Application, CheatToggle.Create("Toggle Log Console", OnToggleLogConsole, false));
			
			AddCheat(ECheatSection.LockUnlock, CheatCallback.Create("Unlock All Dinotrux", OnUnlockDinotrux));
			AddCheat(ECheatSection.LockUnlock, CheatCallback.Create("Lock All Dinotrux", OnLockDinotrux));
			AddCheat(ECheatSection.LockUnlock, CheatCallback.Create("Unlock All Reptools", OnUnlockReptools));
			AddCheat(ECheatSection.LockUnlock, CheatCallback.Create("Lock All Reptools", OnLockReptools));
			AddCheat(ECheatSection.LockUnlock, CheatCallback.Create("Unlock All Decors", OnUnlockDecor));
			AddCheat(ECheatSection.LockUnlock, CheatCallback.Create("Lock All Decors", OnLockDecor));
			
			AddCheat(ECheatSection.Miscellaneous, CheatCallback.Create("Add 1 Ore", OnOreAdded));
			
			AddCheat(ECheatSection.Miscellaneous, CheatToggle.Create("Log AI Odds", OnToggleAiOdds, m_IsDisplayAiOdds));
			AddCheat(ECheatSection.Miscellaneous, CheatToggle.Create("Log AI Mood Change", OnToggleAiMoodChange, m_IsDisplayAiMoodChange));
		}
		
		/// <summary>
		/// The flag makes this run only once, so calling it again does not add duplicate language
		/// entries.
		/// </summary>
		public void AddCheatLanguage()
		{
			if (!m_GameLanguageAdded)
			{
				m_GameLanguageAdded = true;
				//After login and downloading language we add language cheat
				List<string> lListLanguageName = TGameLanguageHelper.GetAllLanguageShortName();
				
				foreach (string lLanguageName in lListLanguageName)
				{
					AddCheat(ECheatSection.GameLanguages, CheatCallbackObject.Create("Set Language " + lLanguageName, OnLanguageChanged, lLanguageName));
				}
				
			}
		}

		/// <summary>
		/// Tracks the cheat so that ClearAccountBoundCheats can remove it later.
		/// </summary>
		private void AddAccountBoundCheat(ECheatSection aCheatSection, AbstractCheat aCheat)
		{
			mAccountBoundCheatList.Add(AddCheat(aCheatSection, aCheat));
		}

		/// <summary>
		/// Clean up the Account Bound Cheat that got added when the user logged into his account
		/// </summary>
		public void ClearAccountBoundCheats()
		{
			int lAccountCheatCount = mAccountBoundCheatList.Count;
			
			for (int i = 0; i < lAccountCheatCount; i++)
			{
				RemoveCheat(mAccountBoundCheatList[i]);
			}
			
			mAccountBoundCheatList.Clear();
			
			//Refresh the console if needed
			HideConsole();
		}

		/// <summary>
		/// Toggles the cheat console.
		/// </summary>
		[ContextMenu("ToggleCheatConsole")]
		public void ToggleCheatConsole()
		{
			if (mCheatConsole == null)
			{
				ShowConsole();
			}
			else
			{
				HideConsole();
			}
		}
		
		/// <summary>
		/// Does nothing if a console already exists or if the RData is null or empty.
		/// </summary>
		public void ShowConsole()
		{
			if (mCheatConsole != null)
			{
				return;
			}
			
			if (RData.IsNullOrEmpty(m_CheatScreenRData))
			{
				Debug.LogWarning("Invalid Cheat Console RData.");
				return;
			}
			
			m_CheatScreenRData.Load();
			mCheatConsole = Instantiate(m_CheatScreenRData.target) as GameObject;
		}
		
		public void HideConsole()
		{
			if (mCheatConsole != null)
			{
				Destroy(mCheatConsole);
				mCheatConsole = null;
			}
		}
		
		public void GoToNextCheatSection()
		{
			mCheatSectionIndex++;
			
			if (mCheatSectionIndex >= mCheatSectionList.Count)
			{
				mCheatSectionIndex = 0;
			}
		}
		
		
		/// <summary>
		/// From index 0 this wraps to Count - 1. With 6 sections, 0 becomes 5.
		/// </summary>
		public void GoToPreviousCheatSection()
		{
			if (mCheatSectionIndex == 0)
			{
				mCheatSectionIndex = mCheatSectionList.Count;
			}
			
			mCheatSectionIndex--;
		}
		
		public CheatSection ActiveCheatSection
		{
			get
			{
				return mCheatSectionList[mCheatSectionIndex];
			}
		}

		/// <summary>
		/// Returns the same cheat so callers can keep the reference for later removal.
		/// </summary>
		public AbstractCheat AddCheat(ECheatSection aCheatSection, AbstractCheat aCheat)
		{
			CheatSection lCheatSection = GetCheatSection(aCheatSection);
			lCheatSection.AddCheat(aCheat);
			return aCheat;
		}
		
		public AbstractCheat RemoveCheat(AbstractCheat aCheat)
		{
			CheatSection lCheatSection = GetCheatSection(aCheat.CheatSection);
			lCheatSection.RemoveCheat(aCheat);
			return aCheat;
		}

		/// <summary>
		/// Returns null for a value that has no section.
		/// </summary>
		private CheatSection GetCheatSection(ECheatSection aCheatSection)
		{
			int lCheatSectionCount = mCheatSectionList.Count;
			
			for (int i = 0; i < lCheatSectionCount; i++)
			{
				CheatSection lCheatSection = mCheatSectionList[i];
				
				if (lCheatSection.Section == aCheatSection)
				{
					return lCheatSection;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Each call logs the new snapshot and, after the first call, the difference from the
		/// previous snapshot.
		/// </summary>
		private void OnSnapshotMemoryUsage()
		{
			List<System.Type> lTypeToExcludes = new List<System.Type>();

			lTypeToExcludes.Add(typeof(Texture2D));
			lTypeToExcludes.Add(typeof(Mesh));
			lTypeToExcludes.Add(typeof(Material));
			lTypeToExcludes.Add(typeof(AnimationClip));
			lTypeToExcludes.Add(typeof(AudioClip));
			lTypeToExcludes.Add(typeof(GameObject));
			MemorySnapshot lMemSnap = MemoryMonitor.GetMemorySnapshot(lTypeToExcludes,SnapshotFlags.All,InitType.Before);

			
			
			Logger.Log.Info(lMemSnap, this);
			if (m_PreviousMemSnap != null)
			{
				MemorySnapshot lDiff = lMemSnap-m_PreviousMemSnap;
				Logger.Log.Info(lDiff, this);
			}

			m_PreviousMemSnap = lMemSnap;
		}

		private void OnRestartApp()
		{
			ScreenManager.Instance.ChangeLevel(m_SceneRestart);
		}

		private void OnRemoveDateLimitation(bool aIsActivated)
		{
			MonoSingleton<TimeProfile>.Instance.CheatRemoveDateLimitation(aIsActivated);
		}

		/// <summary>
		/// Saves straight away so the logged-out state persists.
		/// </summary>
		private void OnForceLogout()
		{
			MonoSingleton<PlayerProfile>.Instance.SetIsLogged(false);
			MonoSingleton<PlayerProfile>.Instance.SaveAll();
		}

		/// <summary>
		/// Removes its own menu entry after use.
		/// </summary>
		private void OnResetServerConnection()
		{
			ServerConnectionsAcess.Instance.ResetServerConnectionPref();
			RemoveCheat(m_ReserverServerCheat);
			m_ReserverServerCheat = null;
		}

		private void OnLaunchScene(object aObject)
		{
			// The cheat is created with an RData object, so this cast matches how it was
			// registered.
			RData lData = (RData)aObject;
			ScreenManager.Instance.ChangeLevel(lData);
		}

		private void OnToggleLogConsole(bool aIsActive)
		{
			ConsolePlusScreen.ActivateDebuggerDevice(aIsActive, true);
			ConsolePlusScreen.ShowConsole = aIsActive;
		}
		
		/// <summary>
		/// SaveAll runs once, after all unlocks, and not on each item.
		/// </summary>
		private void OnUnlockDinotrux()
		{
			List<TCharacter> lDinoList = TCommonItemHelper.GetAllDinotrux();
			// For all dinos
			foreach (TCharacter lDino in lDinoList) 
			{
				MonoSingleton<Unlocks>.Instance.UnlockDino(lDino.Name);
			}
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}
		
		private void OnLockDinotrux()
		{
			MonoSingleton<Unlocks>.Instance.LockAllDino();
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}

		private void OnUnlockReptools()
		{
			List<TCharacter> lReptoolList = TCommonItemHelper.GetAllReptools();
			// For all reptools
			foreach (TCharacter lDino in lReptoolList) 
			{
				MonoSingleton<Unlocks>.Instance.UnlockReptool(lDino.Name);
			}
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}
		
		private void OnLockReptools()
		{
			MonoSingleton<Unlocks>.Instance.LockAllReptool();
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}
		
		private void OnUnlockDecor()
		{
			List<TDecor> lTDecorList =  TCommonItemHelper.GetAllDecor();
			
			// for all decors
			foreach (TDecor lTDecor in lTDecorList) 
			{
				MonoSingleton<Unlocks>.Instance.UnlockProp(lTDecor.Name);
			}
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}
		
		private void OnLockDecor()
		{
			MonoSingleton<Unlocks>.Instance.LockAllProp();
			MonoSingleton<Unlocks>.Instance.SaveAll();
		}
		
		private void OnOreAdded()
		{
			MonoSingleton<PlayerProfile>.Instance.AddOre(1);
			MonoSingleton<PlayerProfile>.Instance.SaveAll();
		}
		
		private void OnLanguageChanged(object aLanguageName)
		{
			TGameLanguageHelper.ForceChangeLanguageDebug((string)aLanguageName);
		}

		/// <summary>
		/// Static so that other code can read it without the instance.
		/// </summary>
		private void OnToggleAiMoodChange(bool aIsActive)
		{
			m_IsDisplayAiMoodChange = aIsActive;
		}
		
		private void OnToggleAiOdds(bool aIsActive)
		{
			m_IsDisplayAiOdds = aIsActive;
		}
	}
}
