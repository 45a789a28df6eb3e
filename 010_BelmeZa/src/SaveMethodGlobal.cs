/*
 * Keeps a registry of save files and the callbacks of the managers that share each file, and
 * routes load, save, reset, delete and exists requests to one static ISaveLoadMethods back end.
 * Registrations live in two dictionaries, one global and one per-user, each keyed by folder + file
 * name and holding a list of RegistrationInfo. Bulk operations walk a dictionary's keys and split
 * each key back into folder and name. They then resolve the disk path under ProfileManager's
 * persistent roots and hand that path, with the file's registration list, to ReadWriteInstance.
 * ReadWriteInstance must be set before any load, save, delete or exists call, and user files also
 * need a non-empty ProfileManager.Instance.CurrentUser; resets call the callbacks directly and
 * need no back end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Apart from Success from the bulk loops, code here returns only CurrentUserNotSelected and
    /// ReadWriteInstanceNull by itself; the remaining values can only come back from
    /// ReadWriteInstance.
    /// </summary>
    public enum ESaveResult
    {
        Success,
        CurrentUserNotSelected,
        ReadWriteInstanceNull,
        FileNotFound,
        ReadFileError,
        WriteFileError,
        CreateDirectoryError,
        SaveFunctionNull,
        NotEnoughFreeStorageSpace
    }

    public enum ELoadResult
    {
        /// <summary>
        /// Several names below share these values, so comparing with OK, Okay or SUCCESS is the
        /// same as comparing with Success, and ToString on such a value may return any one of the
        /// equal names.
        /// </summary>
        Success,
        CurrentUserNotSelected,
        ReadWriteInstanceNull,
        FileNotFound,
        ReadFileError,
        // The spellings the game's callers use.
        OK = Success,
        Okay = Success,
        SUCCESS = Success,
        FILE_NOT_FOUND = FileNotFound
    }

    public enum EDeleteResult
    {
        Success,
        CurrentUserNotSelected,
        FileNotFound,
        ReadWriteInstanceNull
    }

    public enum EFileExistsResult
    {
        FileExists,
        CurrentUserNotSelected,
        FileNotFound,
        ReadWriteInstanceNull
    }

    public abstract class SaveMethodGlobal
    {
        protected InternalLogWrapper m_Log;

        protected InternalLogWrapper MLog
        {
            get
            {
                // The logger is created on first use and cached per instance; its name is built
                // from SaveMethodGlobal, so every subclass logs under the same name.
                return m_Log ?? (m_Log = global::Debug.GetInternalLogger(global::Debug.GenerateLoggerName(typeof(SaveMethodGlobal), "")));
            }
        }

        [Obsolete("You should use TODO CBP instead. The constructor now takes the file path as first parameter and file name as second.")]
        public class RegisteredDataFile
        {
            public string m_Path = string.Empty;
            public string m_File = string.Empty;
            public string m_ManagerId = string.Empty;
            public Action<BinaryReader, int> m_LoadFunction;
            public Action<BinaryWriter> m_SaveFunction;
            public Action m_ResetFunction;
            public int m_Version;
            public bool m_UserFolder;
            public bool m_CloudBackup;

            public RegisteredDataFile()
            {
            }

            [Obsolete("You should specify the cloud backup parameter. (Default to false.)")]
            public RegisteredDataFile(string aFile, string aPath, string aManagerId, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder)
                : this(aFile, aPath, aManagerId, aLoad, aSave, aReset, aVersion, aUserfolder, false)
            {
            }

            /// <summary>
            /// Takes the file before the path, the reverse of RegistrationInfo's constructor;
            /// mixing up the two orders swaps path and file and so changes the key built from them.
            /// </summary>
            public RegisteredDataFile(string aFile, string aPath, string aManagerId, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
            {
                ErrorMessageDataFile(aLoad, aSave, aReset);
                m_File = aFile;
                m_Path = aPath;
                m_ManagerId = aManagerId;
                m_LoadFunction = aLoad;
                m_SaveFunction = aSave;
                m_ResetFunction = aReset;
                m_Version = aVersion;
                m_UserFolder = aUserfolder;
                m_CloudBackup = aCloudBackup;
            }

            private void ErrorMessageDataFile(Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset)
            {
                if (aLoad == null)
                    return;
                if (aSave == null)
                    return;
            }
        }

        /// <summary>
        /// Holds one manager's callbacks for one file. Several instances with different m_ManagerId
        /// can share a file, and they sit together in the list stored under that file's key.
        /// </summary>
        public class RegistrationInfo
        {
            /// <summary>
            /// RegisterDic(aDico, aInfoRegistration) keys on the plain concatenation m_Path +
            /// m_File, so "Saves/" and "Options" give "Saves/Options", while "Saves" would give
            /// "SavesOptions".
            /// </summary>
            public string m_Path = string.Empty;
            public string m_File = string.Empty;
            public string m_ManagerId = string.Empty;
            public Action<BinaryReader, int> m_LoadFunction;
            public Action<BinaryWriter> m_SaveFunction;
            public Action m_ResetFunction;
            /// <summary>
            /// m_Version and m_CloudBackup are not read here; they reach ReadWriteInstance only
            /// inside the registration list.
            /// </summary>
            public int m_Version;
            /// <summary>
            /// SaveMethodAdvanced's Register methods read this to choose between the user and the
            /// global dictionary.
            /// </summary>
            public bool m_UserFolder;
            public bool m_CloudBackup;

            public RegistrationInfo()
            {
            }

            public RegistrationInfo(string aPath, string aFile, string aManagerId, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
            {
                ErrorMessageDataFile(aLoad, aSave, aReset);
                m_File = aFile;
                m_Path = aPath;
                m_ManagerId = aManagerId;
                m_LoadFunction = aLoad;
                m_SaveFunction = aSave;
                m_ResetFunction = aReset;
                m_Version = aVersion;
                m_UserFolder = aUserfolder;
                m_CloudBackup = aCloudBackup;
            }

            private void ErrorMessageDataFile(Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset)
            {
                if (aLoad == null)
                    return;
                if (aSave == null)
                    return;
            }
        }

        protected SaveMethodGlobal()
        {
        }

        static SaveMethodGlobal()
        {
            ReadWriteInstance = null;
        }

        /// <summary>
        /// The property is static, so one back end is shared by every subclass and instance, and
        /// only this class can read it. While it is null, each load, save, delete and exists call
        /// logs a debug message and returns ReadWriteInstanceNull.
        /// </summary>
        public static ISaveLoadMethods ReadWriteInstance { private get; set; }

        /// <summary>
        /// The key is folder + file name including any subclass suffix, such as "/Options_Qu"; the
        /// list holds the registrations of every manager on that file.
        /// </summary>
        protected Dictionary<string, List<RegistrationInfo>> m_DicDatasGlobal = new Dictionary<string, List<RegistrationInfo>>();
        protected Dictionary<string, List<RegistrationInfo>> m_DicDatasUser = new Dictionary<string, List<RegistrationInfo>>();
        protected List<String> m_Profiles = new List<string>();

        protected void RegisterDic(Dictionary<string, List<RegistrationInfo>> aDico, RegistrationInfo aInfoRegistration)
        {
            var path = aInfoRegistration.m_Path + aInfoRegistration.m_File;
            RegisterDic(aDico, path, aInfoRegistration);
        }

        protected void RegisterDic(Dictionary<string, List<RegistrationInfo>> aDico, string aPath, RegistrationInfo aInfoRegistration)
        {
            // A duplicate manager id on the same key is logged as an error but still added. The
            // list then holds both entries, and UnregisterDic and ResetPartialFile reach only the
            // first.
            if (aDico.ContainsKey(aPath) && aDico[aPath].Find(aX => aX.m_ManagerId == aInfoRegistration.m_ManagerId) != null)
            {
                MLog.Error(" you already have a manager " + aInfoRegistration.m_ManagerId + " register to the filepath => " + aPath);
            }
            if (!aDico.ContainsKey(aPath))
            {
                aDico.Add(aPath, new List<RegistrationInfo>());
            }

            aDico[aPath].Add(aInfoRegistration);
        }

        protected void UnregisterDic(Dictionary<string, List<RegistrationInfo>> aDico, string aPath, string aManagerId)
        {
            // Unregistering a key that is not present does nothing.
            if (!aDico.ContainsKey(aPath))
            {
                return;
            }
            List<RegistrationInfo> regsForPath = aDico[aPath];
            int MaxIndex = aDico[aPath].Count;
            for (int i = 0; i < MaxIndex; i++)
            {
                if (regsForPath[i].m_ManagerId != aManagerId)
                    continue;
                // Removes only the first matching entry, and the break right after keeps the loop
                // from indexing past the shortened list. When the last entry goes, the key stays
                // with an empty list, so bulk loads and saves still pass that list to the back
                // end.
                regsForPath.Remove(regsForPath[i]);
                break;
            }
        }

        public bool LoadAllFiles()
        {
            // Global files load first. User files are tried only when a user is selected and every
            // global file succeeded, so a global failure or a missing user leaves user files
            // unloaded; the bool hides which of these happened.
            var result = LoadGlobalFiles() == ELoadResult.Success;
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                if (result)
                {
                    result = LoadUserFiles() == ELoadResult.Success;
                }
            }
            return result;
        }

        /// <summary>
        /// Splits each key back into directory and name, then rebuilds it. For "/Options_Qu": the
        /// directory comes out as "/" (or "\" and then "/"), GetPath keeps "/", and "/" +
        /// "Options_Qu" matches the key again. A key whose name contains a dot keeps its full
        /// name and matches as well.
        /// </summary>
        public ELoadResult LoadGlobalFiles()
        {
            foreach (string filePathKey in m_DicDatasGlobal.Keys)
            {
                // A key needs a folder part: for a bare "Options", GetDirectoryName returns "",
                // GetPath turns that into "/", and the lookup of "/Options" throws
                // KeyNotFoundException.
                var subpath = Path.GetDirectoryName(filePathKey);
                var loadResult = LoadDataFromFileInternal(GetPath(subpath), Path.GetFileName(filePathKey), false);
                // Stops at the first failure and returns it, so files later in the enumeration
                // order stay unloaded; an empty dictionary gives Success.
                if (loadResult != ELoadResult.Success)
                {
                    return loadResult;
                }
            }
            return ELoadResult.Success;
        }

        public ELoadResult LoadUserFiles()
        {
            // Same round trip as LoadGlobalFiles. With no current user the first key returns
            // CurrentUserNotSelected, while an empty user dictionary returns Success.
            foreach (string filePathKey in m_DicDatasUser.Keys)
            {
                var subpath = Path.GetDirectoryName(filePathKey);
                var loadResult = LoadDataFromFileInternal(GetPath(subpath), Path.GetFileName(filePathKey), true);
                if (loadResult != ELoadResult.Success)
                {
                    return loadResult;
                }
            }
            return ELoadResult.Success;
        }

        /// <summary>
        /// aPath is the folder with the trailing separator that GetPath adds, so aPath + aNameFile
        /// rebuilds the key; the indexer throws KeyNotFoundException when the file was never
        /// registered.
        /// </summary>
        protected ELoadResult LoadDataFromFileInternal(string aPath, string aNameFile, bool aUserFile)
        {
            if (!aUserFile)
            {
                return LoadDataFromFile(GetGlobalPath(aPath, aNameFile), m_DicDatasGlobal[aPath + aNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return LoadDataFromFile(GetUserPath(aPath, aNameFile), m_DicDatasUser[aPath + aNameFile]);
            }
            MLog.Warn("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ELoadResult.CurrentUserNotSelected;
        }

        protected ELoadResult LoadDataFromFile(string aPath, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance != null)
            {
                // Passes the file's whole registration list; how each manager's load callback is
                // invoked is left to the back end.
                return ReadWriteInstance.LoadFromFile(aPath, aRegsData);
            }
            DisplayErrorInterface();
            return ELoadResult.ReadWriteInstanceNull;
        }

        protected ELoadResult LoadDataPartialFromFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance != null)
            {
                return ReadWriteInstance.LoadPartialFromFile(aPath, aManagerId, aRegsData);
            }
            DisplayErrorInterface();
            return ELoadResult.ReadWriteInstanceNull;
        }

        public bool SaveAll()
        {
            // Same order and short-circuit as LoadAllFiles: global files first, then user files
            // only if a user is selected and every global save succeeded.
            var result = SaveGlobalFiles() == ESaveResult.Success;
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                if (result)
                {
                    result = SaveUserFiles() == ESaveResult.Success;
                }
            }
            return result;
        }

        public ESaveResult SaveGlobalFiles()
        {
            // Stops at the first failing file and returns its result, so no later file is written.
            foreach (KeyValuePair<string, List<RegistrationInfo>> lPair in m_DicDatasGlobal)
            {
                var subpath = Path.GetDirectoryName(lPair.Key);
                var saveResult = SaveDataToFileInternal(GetPath(subpath), Path.GetFileName(lPair.Key), false);
                if (saveResult != ESaveResult.Success)
                {
                    return saveResult;
                }
            }
            return ESaveResult.Success;
        }

        public ESaveResult SaveUserFiles()
        {
            foreach (KeyValuePair<string, List<RegistrationInfo>> lPair in m_DicDatasUser)
            {
                var subpath = Path.GetDirectoryName(lPair.Key);
                var saveResult = SaveDataToFileInternal(GetPath(subpath), Path.GetFileName(lPair.Key), true);
                if (saveResult != ESaveResult.Success)
                {
                    return saveResult;
                }
            }
            return ESaveResult.Success;
        }

        protected ESaveResult SaveDataToFileInternal(string aPath, string aNameFile, bool aUserFile)
        {
            if (!aUserFile)
            {
                return SaveDataToFile(GetGlobalPath(aPath, aNameFile), m_DicDatasGlobal[aPath + aNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return SaveDataToFile(GetUserPath(aPath, aNameFile), m_DicDatasUser[aPath + aNameFile]);
            }
            MLog.Warn("[IGLOO] ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ESaveResult.CurrentUserNotSelected;
        }

        protected ESaveResult SaveDataToFile(string aPath, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance != null)
            {
                return ReadWriteInstance.SaveToFile(aPath, aRegsData);
            }
            DisplayErrorInterface();
            return ESaveResult.ReadWriteInstanceNull;
        }

        protected ESaveResult SaveDataPartialFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            if (ReadWriteInstance != null)
            {
                return ReadWriteInstance.SavePartialToFile(aPath, aManagerId, aRegsData);
            }
            DisplayErrorInterface();
            return ESaveResult.ReadWriteInstanceNull;
        }

        public void ResetAllFiles()
        {
            // Resets need no ReadWriteInstance because they call each manager's callback directly.
            // Global resets always run; user resets run only when a user is selected.
            ResetGlobalFiles();
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                ResetUserFiles();
            }
        }

        public void ResetGlobalFiles()
        {
            foreach (string lKey in m_DicDatasGlobal.Keys)
            {
                ResetDataFile(lKey, m_DicDatasGlobal[lKey]);
            }
        }

        public void ResetUserFiles()
        {
            // Checked here as well because this public method can be called without going through
            // ResetAllFiles.
            if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                return;
            foreach (string lKey in m_DicDatasUser.Keys)
            {
                ResetDataFile(lKey, m_DicDatasUser[lKey]);
            }
        }

        /// <summary>
        /// aPath appears only in the warning, where "/Options_Qu" shows as "Options_Qu". Every
        /// registration is reset in list order, a null callback is logged and skipped, and an empty
        /// list does nothing.
        /// </summary>
        protected void ResetDataFile(string aPath, List<RegistrationInfo> aRegsData)
        {
            foreach (RegistrationInfo lRegsData in aRegsData)
            {
                if (lRegsData.m_ResetFunction != null)
                {
                    lRegsData.m_ResetFunction();
                }
                else
                {
                    MLog.Warn("[ProfileManager] Reset Callback file (" + Path.GetFileNameWithoutExtension(aPath) + ") and manager (" + lRegsData.m_ManagerId + ") is NULL");
                }
            }
        }

        protected void ResetPartialFile(string aPath, string aManagerId, List<RegistrationInfo> aRegsData)
        {
            foreach (RegistrationInfo lRegsData in aRegsData)
            {
                // Only the first registration with this manager id is handled, whether its
                // callback runs or is missing; if none matches, nothing runs and nothing is
                // logged.
                if (lRegsData.m_ManagerId != aManagerId)
                    continue;
                if (lRegsData.m_ResetFunction != null)
                {
                    lRegsData.m_ResetFunction();
                    break;
                }
                MLog.Warn("[ProfileManager] Reset Callback for file (" + Path.GetFileNameWithoutExtension(aPath) + ") and manager (" + lRegsData.m_ManagerId + ") is NULL");
                break;
            }
        }

        public static string PathToUnixFormat(string aPath)
        {
            // A null path throws NullReferenceException.
            return aPath.Replace("\\", "/");
        }

        protected string GetUserPath(string aPath, string aNameFile)
        {
            aPath = PathToUnixFormat(aPath);
            if (aPath == "/")
            {
                // For the root folder "/", the folder is dropped: with user "u1" and file
                // "Options_Qu" the result is PersistentUser + "u1/Options_Qu" + extension. Replace
                // swaps every "@CurUser" in the whole string, including any inside aPath or
                // aNameFile.
                return (ProfileManager.Instance.PersistentUser + "@CurUser/" + aNameFile + ProfileManager.Instance.m_ExtensionFile).Replace("@CurUser", ProfileManager.Instance.CurrentUser);
            }
            // "Saves/" and "Options_Ad" give PersistentUser + "u1/Saves/Options_Ad" + extension;
            // aPath must already end with "/", as GetPath leaves it, or folder and name run
            // together.
            return (ProfileManager.Instance.PersistentUser + "@CurUser/" + aPath + aNameFile + ProfileManager.Instance.m_ExtensionFile).Replace("@CurUser", ProfileManager.Instance.CurrentUser);
        }

        protected string GetGlobalPath(string aPath, string aNameFile)
        {
            aPath = PathToUnixFormat(aPath);
            if (aPath == "/")
            {
                // The root "/" yields Persistent + "/Options_Qu" + extension, so the separator is
                // not doubled.
                return ProfileManager.Instance.Persistent + "/" + aNameFile + ProfileManager.Instance.m_ExtensionFile;
            }
            // "Saves/" and "Options_Ad" yield Persistent + "/Saves/Options_Ad" + extension.
            return ProfileManager.Instance.Persistent + "/" + aPath + aNameFile + ProfileManager.Instance.m_ExtensionFile;
        }

        protected string GetPath(string aPath)
        {
            aPath = PathToUnixFormat(aPath);
            // Adds the trailing separator that key rebuilding needs: "Saves" becomes "Saves/",
            // "a\b" becomes "a/b/", and the root "/" is returned unchanged.
            if (aPath == "/")
            {
                return aPath;
            }
            return aPath + "/";
        }

        private void DisplayErrorInterface()
        {
            MLog.Debug("No ISaveLoadMethod implementation initialized, use SetReadWriteMethods from ProfileManager.");
        }

        protected EDeleteResult InternalDeleteFile(string aPath, string aFileName, bool aUserFile)
        {
            // The back end is checked before the current user, so with no back end the result is
            // ReadWriteInstanceNull even when no user is selected.
            if (null != ReadWriteInstance)
            {
                string filePath;
                List<RegistrationInfo> regs;
                if (aUserFile)
                {
                    if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                    {
                        return EDeleteResult.CurrentUserNotSelected;
                    }
                    filePath = GetUserPath(aPath, aFileName);
                    // An unregistered file yields a null list instead of the KeyNotFoundException
                    // that load and save throw, so a file can be deleted without being registered.
                    regs = m_DicDatasUser.ContainsKey(aPath + aFileName)
                        ? m_DicDatasUser[aPath + aFileName] : null;
                }
                else
                {
                    filePath = GetGlobalPath(aPath, aFileName);
                    regs = m_DicDatasGlobal.ContainsKey(aPath + aFileName)
                        ? m_DicDatasGlobal[aPath + aFileName] : null;
                }

                return ReadWriteInstance.DeleteFile(filePath, regs);
            }

            DisplayErrorInterface();
            return EDeleteResult.ReadWriteInstanceNull;
        }

        protected EFileExistsResult InternalFileExists(string aPath, string aFileName, bool aUserFile)
        {
            if (null != ReadWriteInstance)
            {
                string filePath;
                List<RegistrationInfo> regs;

                if (aUserFile)
                {
                    if (string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                    {
                        return EFileExistsResult.CurrentUserNotSelected;
                    }
                    filePath = GetUserPath(aPath, aFileName);
                    // Same lookup as in InternalDeleteFile: the list is null when the key is
                    // absent.
                    regs = m_DicDatasUser.ContainsKey(aPath + aFileName)
                        ? m_DicDatasUser[aPath + aFileName] : null;
                }
                else
                {
                    filePath = GetGlobalPath(aPath, aFileName);
                    regs = m_DicDatasGlobal.ContainsKey(aPath + aFileName)
                        ? m_DicDatasGlobal[aPath + aFileName] : null;
                }

                return ReadWriteInstance.FileExists(filePath, regs);
            }

            DisplayErrorInterface();
            return EFileExistsResult.ReadWriteInstanceNull;
        }
    }
}
