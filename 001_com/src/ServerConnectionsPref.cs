/*
 * Saves and loads a server type choice, stored as text in a profile through
 * ProfileManager.InstanceQuick. Each save or load registers the profile key with the three
 * serialization callbacks, runs the file operation, then unregisters, so the key is registered
 * only during that call. The callbacks move m_SavedText in and out of the file.
 */
using System.IO;

public class ServerConnectionsPref
{
    private const string PROFILE_TEMP_SAVE = "ServerTypeDevelopment";

    private string m_SavedText = string.Empty;

    public EServerType CurrentServerType
    {
        get
        {
            return EServerType.LIVE_1;
        }
    }

    public void SaveServerType(EServerType aServerType)
    {
        // Stored as the enum member name; for example, LIVE_1 is saved as the text "LIVE_1".
        m_SavedText = aServerType.ToString();

        InternalSaveCurrentServer();
    }

    private void InternalSaveCurrentServer()
    {
        BelmeZa.ProfileManager.InstanceQuick.Register(PROFILE_TEMP_SAVE, SerializationLoad, SerializationSave, SerializationReset, 0, false, false);
        BelmeZa.ProfileManager.InstanceQuick.SaveDataToFile(PROFILE_TEMP_SAVE, false);
        BelmeZa.ProfileManager.InstanceQuick.Unregister(PROFILE_TEMP_SAVE, false);
    }

    public bool LoadServerType()
    {
        BelmeZa.ProfileManager.InstanceQuick.Register(PROFILE_TEMP_SAVE, SerializationLoad, SerializationSave, SerializationReset, 0, false, false);
        // A load counts as a success only when the file loads OK and yields a non-empty string.
        // The text is not turned back into an EServerType here.
        bool _success = (BelmeZa.ProfileManager.InstanceQuick.LoadDataFromFile(PROFILE_TEMP_SAVE, false) == BelmeZa.ELoadResult.OK);
        BelmeZa.ProfileManager.InstanceQuick.Unregister(PROFILE_TEMP_SAVE, false);

        if (_success)
        {
            _success = (m_SavedText != string.Empty);
        }

        return _success;
    }

    //-----------------------------
            //DATA SERIALIZATION
            //-----------------------------
    private void SerializationLoad(BinaryReader reader, int version)
    {
        OptimizedSerialization.OptzSerializer<string>.Read(reader, out m_SavedText);
    }

    private void SerializationSave(BinaryWriter writer)
    {
        OptimizedSerialization.OptzSerializer<string>.Write(writer, m_SavedText);
    }

    /// <summary>
    /// If the profile manager resets the data instead of reading it, the empty text makes
    /// LoadServerType report false.
    /// </summary>
    private void SerializationReset()
    {
        m_SavedText = string.Empty;
    }

    public void ResetSavedServerConnection()
    {
        // Deletes the profile through ProfileManager.Instance and logs the flag it returns.
        bool _ret = BelmeZa.ProfileManager.Instance.DestroyProfile(PROFILE_TEMP_SAVE);
        UnityEngine.Debug.Log("PAL :: test = " + _ret);
    }
}
