using System.IO;
using BelmeZa;
using System.Collections.Generic;
using OptimizedSerialization;

/// <summary>
/// Holds the player's unlocked dinos, reptools, badguys and props, plus skin lists keyed by owner
/// name. The data is persisted through ProfileManager under PROFILE_SAVE_NAME in the user folder.
/// </summary>
public class Unlocks : BaseSavegame<Unlocks>
{
	private const string PROFILE_SAVE_NAME = "Unlocks";
	private const int VERSION = 1;
	private const bool USER_FOLDER = true;

    private List<string> m_UnlockedDinotruxes = new List<string>();

    private List<string> m_UnlockedReptools = new List<string>();

    private List<string> m_UnlockedBadguys = new List<string>();

    private List<string> m_UnlockedProps = new List<string>();

    private Dictionary<string, List<string>> m_UnlockedDinotruxSkins = new Dictionary<string, List<string>>();

    private Dictionary<string, List<string>> m_UnlockedReptoolSkins = new Dictionary<string, List<string>>();

    private Dictionary<string, List<string>> m_UnlockedBadguySkins = new Dictionary<string, List<string>>();

    protected override void Init()
    {

    }

	/// <summary>
	/// Start the ProfileManager that handle this class
	/// </summary>
	private void Start()
	{
        // Registration must come before LoadDataFromFile so that the load finds the OnLoad, OnSave
        // and OnReset callbacks registered under this name.
        ProfileManager.InstanceQuick.Register(PROFILE_SAVE_NAME,
            OnLoad,
            OnSave,
            OnReset,
            VERSION,
            USER_FOLDER,
            false);

        // Any load result other than SUCCESS invalidates this save.
        if (ProfileManager.InstanceQuick.LoadDataFromFile(PROFILE_SAVE_NAME, USER_FOLDER) != ELoadResult.SUCCESS)
        {
            InvalidateSave(PROFILE_SAVE_NAME, USER_FOLDER);
        }
	}

    #region handling_save_data

    /// <summary>
    /// Reset the data loaded. Called when an error is detected in your save data (unrecoverable failure)
    /// </summary>
    private void OnReset()
    {
        m_UnlockedDinotruxes.Clear();
        m_UnlockedReptools.Clear();
        m_UnlockedBadguys.Clear();
        m_UnlockedProps.Clear();
        m_UnlockedDinotruxSkins.Clear();
        m_UnlockedReptoolSkins.Clear();
        m_UnlockedBadguySkins.Clear();
    }

    /// <summary>
    /// Save the data in a file on the disk. This function must be fully synchronized with its Load counter part
    /// </summary>
    /// <param name="aWriter">Stream to write in. Will be closed by ProfileManager</param>
    private void OnSave(BinaryWriter aWriter)
    {
        // The write order is the file format. ReadVersion1 reads the same seven fields in the same
        // order: four lists, then three dictionaries. To change the order or add a field, bump
        // VERSION and add a new read case.
        OptzSerializer<List<string>, string>.Write(aWriter, m_UnlockedDinotruxes);

        OptzSerializer<List<string>, string>.Write(aWriter, m_UnlockedReptools);

        OptzSerializer<List<string>, string>.Write(aWriter, m_UnlockedBadguys);

        OptzSerializer<List<string>, string>.Write(aWriter, m_UnlockedProps);

        WriteDictionary(aWriter, m_UnlockedDinotruxSkins);

        WriteDictionary(aWriter, m_UnlockedReptoolSkins);
        
        WriteDictionary(aWriter, m_UnlockedBadguySkins);
    }

    /// <summary>
    /// Unlock and LockAll calls only change memory. Nothing reaches disk until this is called.
    /// </summary>
    public void SaveAll()
    {
        Save(PROFILE_SAVE_NAME, USER_FOLDER);
    }

    /// <summary>
    /// Load data from a file on the disk.
    /// </summary>
    /// <param name="aReader">Stream to read in. Will be closed by ProfileManager</param>
    /// <param name="aVersion">Version of the file being read. You are in charge of backward compatibility.</param>
    private void OnLoad(BinaryReader aReader, int aVersion)
    {
        // Every VERSION ever written needs a case here. Keep old cases so older saves still load.
        switch (aVersion)
        {
            case 1:
                ReadVersion1(aReader);
                break;
            default:
                ReadInvalidVersion(aVersion);
                break;
        }
    }

    private void ReadVersion1(BinaryReader aReader)
    {
        // Must mirror OnSave exactly, field for field.
        OptzSerializer<List<string>, string>.Read(aReader, ref m_UnlockedDinotruxes);

        OptzSerializer<List<string>, string>.Read(aReader, ref m_UnlockedReptools);

        OptzSerializer<List<string>, string>.Read(aReader, ref m_UnlockedBadguys);

        OptzSerializer<List<string>, string>.Read(aReader, ref m_UnlockedProps);

        ReadDictionary(aReader, m_UnlockedDinotruxSkins);

        ReadDictionary(aReader, m_UnlockedReptoolSkins);

        ReadDictionary(aReader, m_UnlockedBadguySkins);
    }

    /// <summary>
    /// Reached for any version without a case, for example a version 2 file read while VERSION is
    /// 1.
    /// </summary>
    private void ReadInvalidVersion(int aVersion)
    {
        Logger.Log.Error("Invalid Unlocks save. Trying to read version " + aVersion + " while current version is " + VERSION);        
        
        //Notify we are invalidating our save
        InvalidateSave(PROFILE_SAVE_NAME, USER_FOLDER);
    }

    /// <summary>
    /// Clears only the dino list. Dino skin unlocks are kept.
    /// </summary>
    public void LockAllDino()
    {
        m_UnlockedDinotruxes.Clear();
    }

    public void LockAllReptool()
    {
        m_UnlockedReptools.Clear();
    }

    public void LockAllProp()
    {
        m_UnlockedProps.Clear();
    }

    /// <summary>
    /// Matching is an exact, case-sensitive Equals. A null aDino never matches.
    /// </summary>
    public bool IsDinoUnlocked(string aDino)
    {
        for (int i = 0; i < m_UnlockedDinotruxes.Count; ++i)
        {
            if (m_UnlockedDinotruxes[i].Equals(aDino))
            {
                return true;
            }
        }

        return false;
    }

    public int NbUnlockedDinos()
    {
        return m_UnlockedDinotruxes.Count;
    }

    public List<string> GetUnlockedDinos()
    {
        // Returns a copy, so callers cannot change the stored list.
        return new List<string>(m_UnlockedDinotruxes);
    }

    /// <summary>
    /// Unlock a specific dino. This does NOT re-create a savegame 
    /// </summary>
    /// <param name="aDino"></param>
    public void UnlockDino(string aDino)
    {
        // Skips duplicates, so each name is stored and saved once, in unlock order.
        if (IsDinoUnlocked(aDino))
        {
            return;
        }

        m_UnlockedDinotruxes.Add(aDino);
    }

    public bool IsReptoolUnlocked(string aReptool)
    {
        // An empty name always counts as unlocked. UnlockReptool("") therefore adds nothing.
        if (aReptool == string.Empty)
        {
            return true;
        }

        for (int i = 0; i < m_UnlockedReptools.Count; ++i)
        {
            if (m_UnlockedReptools[i].Equals(aReptool))
            {
                return true;
            }
        }

        return false;
    }

    public int NbUnlockedReptools()
    {
        return m_UnlockedReptools.Count;
    }

    public List<string> GetUnlockedReptools()
    {
        return new List<string>(m_UnlockedReptools);
    }

    /// <summary>
    /// Unlock a specific reptool. This does NOT re-create a savegame 
    /// </summary>
    /// <param name="aReptool"></param>
    public void UnlockReptool(string aReptool)
    {
        if (IsReptoolUnlocked(aReptool))
        {
            return;
        }

        m_UnlockedReptools.Add(aReptool);
    }

    public bool IsBadGuyUnlocked(string aBadguy)
    {
        for (int i = 0; i < m_UnlockedBadguys.Count; ++i)
        {
            if (m_UnlockedBadguys[i].Equals(aBadguy))
            {
                return true;
            }
        }
 
        return false;
    }

    public int NbUnlockedBadGuys()
    {
        return m_UnlockedBadguys.Count;
    }

    public List<string> GetUnlockedBadguys()
    {
        return new List<string>(m_UnlockedBadguys);
    }

    /// <summary>
    /// Unlock a specific badguy
    /// </summary>
    /// <param name="aBadGuy"></param>
    /// <returns>true if the badguy is now unlocked, false otherwise (already unlocked)</returns>
    public bool UnlockBadGuy(string aBadGuy)
    {
        // Returns false when already unlocked and true only when the name was added.
        if (IsBadGuyUnlocked(aBadGuy))
        {
            return false;
        }

        m_UnlockedBadguys.Add(aBadGuy);
        return true;
    }

    public bool IsPropUnlocked(string aProp)
    {
        if (aProp == string.Empty)
        {
            return true;
        }

        for (int i = 0; i < m_UnlockedProps.Count; ++i)
        {
            if (m_UnlockedProps[i].Equals(aProp))
            {
                return true;
            }
        }

        return false;
    }

    public int NbUnlockedProps()
    {
        return m_UnlockedProps.Count;
    }

    public List<string> GetUnlockedProps()
    {
        return new List<string>(m_UnlockedProps);
    }

    /// <summary>
    /// Unlock a specific prop
    /// </summary>
    /// <param name="aProp"></param>
    /// <returns>true if the prop is now unlocked, false otherwise (already unlocked)</returns>
    public bool UnlockProp(string aProp)
    {
        // Returns false for "", because an empty prop counts as unlocked.
        if (IsPropUnlocked(aProp))
        {
            return false;
        }

        m_UnlockedProps.Add(aProp);
        return true;
    }

    public bool IsDinoSkinUnlocked(string aDino, string aSkin)
    {
        if (!DinoHasUnlockedSkins(aDino))
        {
            return false;
        }

        return m_UnlockedDinotruxSkins[aDino].Contains(aSkin);
    }

    public bool DinoHasUnlockedSkins(string aDino)
    {
        // A key whose list is empty or null counts as having no skins. aDino must not be null,
        // because Dictionary.ContainsKey throws ArgumentNullException for a null key.
        if (m_UnlockedDinotruxSkins.ContainsKey(aDino) && m_UnlockedDinotruxSkins[aDino] != null && m_UnlockedDinotruxSkins[aDino].Count > 0)
        {
            return true;
        }
        
        return false;
    }

    public List<string> GetDinoUnlockedSkins(string aDino)
    {
        if (!DinoHasUnlockedSkins(aDino))
        {
            return new List<string>();  // Return empty list
        }
        
        return new List<string>(m_UnlockedDinotruxSkins[aDino]);
    }

    /// <summary>
    /// Returns true only when the skin was newly added.
    /// </summary>
    public bool UnlockDinoSkin(string aDino, string aSkin)
    {
        if (IsDinoSkinUnlocked(aDino, aSkin))
        {
            return false;
        }

        // Do we already have unlock skins for this dino? If not we need to create the list.
        if (!m_UnlockedDinotruxSkins.ContainsKey(aDino))
        {
            m_UnlockedDinotruxSkins.Add(aDino, new List<string>());
        }

        m_UnlockedDinotruxSkins[aDino].Add(aSkin);
        
        return true;
    }
    
    public bool IsReptoolSkinUnlocked(string aReptool, string aSkin)
    {
        if (!ReptoolHasUnlockedSkins(aReptool))
        {
            return false;
        }

        return m_UnlockedReptoolSkins[aReptool].Contains(aSkin);
    }

    public bool ReptoolHasUnlockedSkins(string aReptool)
    {
        if (m_UnlockedReptoolSkins.ContainsKey(aReptool) && m_UnlockedReptoolSkins[aReptool] != null && m_UnlockedReptoolSkins[aReptool].Count > 0)
        {
            return true;
        }
        
        return false;
    }

    public List<string> GetReptoolUnlockedSkins(string aReptool)
    {
        if (!ReptoolHasUnlockedSkins(aReptool))
        {
            return new List<string>();  // Return empty list
        }
        
        return new List<string>(m_UnlockedReptoolSkins[aReptool]);
    }

    public bool UnlockReptoolSkin(string aReptool, string aSkin)
    {
        if (IsReptoolSkinUnlocked(aReptool, aSkin))
        {
            return false;
        }

        // Do we already have unlock skins for this reptool? If not we need to create the list.
        if (!m_UnlockedReptoolSkins.ContainsKey(aReptool))
        {
            m_UnlockedReptoolSkins.Add(aReptool, new List<string>());
        }

        m_UnlockedReptoolSkins[aReptool].Add(aSkin);
        
        return true;
    }
    
    public bool IsBadGuySkinUnlocked(string aBadguy, string aSkin)
    {
        if (!BadguyHasUnlockedSkins(aBadguy))
        {
            return false;
        }

        return m_UnlockedBadguySkins[aBadguy].Contains(aSkin);
    }
    
    public bool BadguyHasUnlockedSkins(string aBadguy)
    {
        if (m_UnlockedBadguySkins.ContainsKey(aBadguy) && m_UnlockedBadguySkins[aBadguy] != null && m_UnlockedBadguySkins[aBadguy].Count > 0)
        {
            return true;
        }
        
        return false;
    }

    public List<string> GetBadguyUnlockedSkins(string aBadguy)
    {
        if (!BadguyHasUnlockedSkins(aBadguy))
        {
            return new List<string>();  // Return empty list
        }
        
        return new List<string>(m_UnlockedBadguySkins[aBadguy]);
    }

    public bool UnlockBadguySkin(string aBadguy, string aSkin)
    {
        if (IsBadGuySkinUnlocked(aBadguy, aSkin))
        {
            return false;
        }

        // Do we already have unlocked skins for this badguy? If not we need to create the list.
        if (!m_UnlockedBadguySkins.ContainsKey(aBadguy))
        {
            m_UnlockedBadguySkins.Add(aBadguy, new List<string>());
        }

        m_UnlockedBadguySkins[aBadguy].Add(aSkin);
        
        return true;
    }

    #endregion
}
