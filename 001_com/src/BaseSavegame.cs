/*
 * Gives singleton save-game classes helpers that pass save and reset requests to the profile
 * manager, and that write and read a string-to-string-list dictionary in one binary layout. The
 * layout is an int entry count followed, for each entry, by its key and then its list.
 * ReadDictionary must read back exactly what WriteDictionary wrote, in the same order.
 */
using BelmeZa;
using System.IO;
using System.Collections.Generic;
using OptimizedSerialization;

public abstract class BaseSavegame<T> : MonoSingleton<T> where T : MonoSingleton<T>
{
    protected void InvalidateSave(string aSaveName, bool aUserFolder)
    {
        ProfileManager.InstanceQuick.ResetDataFile(aSaveName, aUserFolder);
    }

    protected void Save(string aSaveName, bool aUserFolder)
    {
        ProfileManager.InstanceQuick.SaveDataToFile(aSaveName, aUserFolder);
    }

    protected void ReadDictionary(BinaryReader aReader, Dictionary<string, List<string>> aDic)
    {
        // The dictionary is cleared first so that afterwards it holds only the entries read from
        // the stream.
        aDic.Clear();

        int vCountList = 0;
        string vSectionName = "";
        List<string> vReadedList = null;

        OptzSerializer<int>.Read(aReader, out vCountList);
        for (int i = 0; i < vCountList; ++i)
        {
            OptzSerializer<string>.Read(aReader, out vSectionName);
            // Add throws if the stream repeats a key, so a duplicate section fails here instead of
            // silently replacing the earlier list.
            aDic.Add(vSectionName, null);
            
            OptzSerializer<List<string>, string>.Read(aReader, ref vReadedList);
            aDic[vSectionName] = vReadedList;
        }
    }

    protected void WriteDictionary(BinaryWriter aWriter, Dictionary<string, List<string>> aDic)
    {
        OptzSerializer<int>.Write(aWriter, aDic.Count);
        
        // Each key is written right before its list, which is the pairing ReadDictionary expects.
        foreach (string vSection in aDic.Keys)
        {
            OptzSerializer<string>.Write(aWriter, vSection);
            OptzSerializer<List<string>, string>.Write(aWriter, aDic[vSection]);
        }
    }
}
