/*
 * Exercises the save layer directly with a plain slot object instead of the game's profiles: the
 * advanced method keeping several managers' parts in one file and rewriting a single part, and the
 * quick method reporting a missing file, resetting a slot and losing its file once the profile is
 * destroyed. SavedSlot supplies the load, save and reset callbacks that the save methods call, and
 * records the version each load passes in.
 */
using System;
using System.IO;
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// A save slot as the game's profiles keep one: a name and a count, written and read by the save
/// callbacks, with the version the file was read at.
/// </summary>
public class SavedSlot
{
	public string m_Name = "new";
	public int m_Count;
	/// <summary>
	/// Stays -1 until a load runs; OnLoad stores the version the save method passes, so a test can
	/// check each part kept its own registered version.
	/// </summary>
	public int m_ReadVersion = -1;

	public void OnLoad(BinaryReader aReader, int aVersion)
	{
		// Reads in the same order OnSave writes, string then int; any other order would misread
		// the file.
		m_Name = aReader.ReadString();
		m_Count = aReader.ReadInt32();
		m_ReadVersion = aVersion;
	}

	public void OnSave(BinaryWriter aWriter)
	{
		aWriter.Write(m_Name);
		aWriter.Write(m_Count);
	}

	public void OnReset()
	{
		m_Name = "new";
		m_Count = 0;
	}
}

public class SaveTests
{
	private static void FreshDataFolder()
	{
		// Only the data path changes here, the engine is not reset; each test gets a folder no
		// other test writes to.
		StandInEngine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "save-tests-" + Guid.NewGuid().ToString("N"));
	}

	[Fact]
	public void AdvancedSaveKeepsEachManagersPartOfAFile()
	{
		FreshDataFolder();
		var advanced = new SaveMethodAdvanced();
		var garage = new SavedSlot { m_Name = "garage", m_Count = 1 };
		var yard = new SavedSlot { m_Name = "yard", m_Count = 2 };
		advanced.Register(new SaveMethodGlobal.RegistrationInfo("Areas/", "World", "Garage", garage.OnLoad, garage.OnSave, garage.OnReset, 1, false, false));
		advanced.Register(new SaveMethodGlobal.RegistrationInfo("Areas/", "World", "Yard", yard.OnLoad, yard.OnSave, yard.OnReset, 2, false, false));
		Assert.Equal(ESaveResult.Success, advanced.SaveDataToFile("Areas/", "World", false));

		yard.m_Count = 5;
		// Only the yard part is rewritten; the reload shows the garage part from the first save
		// still intact, each part with its registered version.
		Assert.Equal(ESaveResult.Success, advanced.SavePartialFile("Areas/", "World", "Yard", false));
		garage.OnReset();
		yard.OnReset();
		Assert.Equal(ELoadResult.Success, advanced.LoadDataFromFile("Areas/", "World", false));
		Assert.Equal(("garage", 1, 1), (garage.m_Name, garage.m_Count, garage.m_ReadVersion));
		Assert.Equal(("yard", 5, 2), (yard.m_Name, yard.m_Count, yard.m_ReadVersion));
	}

	[Fact]
	public void AMissingFileIsReportedAndAResetProfileLoadsAsNew()
	{
		FreshDataFolder();
		var slot = new SavedSlot { m_Name = "Revvit", m_Count = 4 };
		ProfileManager.InstanceQuick.Register("ResetSlot", slot.OnLoad, slot.OnSave, slot.OnReset, 1, true, false);
		// Nothing has been saved yet in the fresh folder.
		Assert.Equal(ELoadResult.FILE_NOT_FOUND, ProfileManager.InstanceQuick.LoadDataFromFile("ResetSlot", true));

		ProfileManager.InstanceQuick.SaveDataToFile("ResetSlot", true);
		ProfileManager.InstanceQuick.ResetDataFile("ResetSlot", true);
		Assert.Equal(("new", 0), (slot.m_Name, slot.m_Count));
		ProfileManager.InstanceQuick.SaveDataToFile("ResetSlot", true);
		slot.m_Name = "changed";
		Assert.Equal(ELoadResult.Success, ProfileManager.InstanceQuick.LoadDataFromFile("ResetSlot", true));
		// The file now holds the reset values, so the load overwrites the change with them.
		Assert.Equal(("new", 0), (slot.m_Name, slot.m_Count));

		Assert.True(ProfileManager.Instance.DestroyProfile(ProfileManager.Instance.CurrentUser));
		// Destroying the current user's profile removes the file; this reports FileNotFound, a
		// different member from the FILE_NOT_FOUND returned above.
		Assert.Equal(ELoadResult.FileNotFound, ProfileManager.InstanceQuick.LoadDataFromFile("ResetSlot", true));
		// The quick instance is shared across tests, so the name is unregistered before another
		// test registers saves.
		ProfileManager.InstanceQuick.Unregister("ResetSlot", true);
	}
}
