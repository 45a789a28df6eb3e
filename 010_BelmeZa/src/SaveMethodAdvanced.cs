/*
 * Registers and drives save files under a folder the caller chooses, appending "_Ad" to every file
 * name before it becomes a dictionary key or a disk path. Each public method rebuilds the key as
 * path + name + "_Ad" and uses its flag to pick the user or the global dictionary. It then hands
 * the resolved path and the registration list to the base class, which forwards them to the shared
 * ReadWriteInstance. Load, save and reset look the key up with the dictionary indexer, so they
 * throw KeyNotFoundException for a name that was never registered; delete and exists pass a null
 * list instead.
 */
using System;

namespace BelmeZa
{
    public class SaveMethodAdvanced : SaveMethodGlobal
    {
        private const string SUFFIX_ADVANCED = "_Ad";

        [Obsolete]
        public void Register(string aPath, string aNameFile, RegistrationInfo aInfoRegistration)
        {
            // The key is built from the arguments, not from the info's m_Path and m_File, which
            // are stored unchanged.
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            RegisterDic(aInfoRegistration.m_UserFolder ? m_DicDatasUser : m_DicDatasGlobal, aPath + lNameFile, aInfoRegistration);
        }

        public void Register(RegistrationInfo aInfoRegistration)
        {
            // RegistrationInfo is a class, so this copies only the reference: the next line
            // appends "_Ad" to the caller's own object, and Unregister(RegistrationInfo) relies on
            // that by stripping the suffix again.
            var lInfoRegistration = aInfoRegistration;
            lInfoRegistration.m_File = lInfoRegistration.m_File + SUFFIX_ADVANCED;
            // The key comes from m_Path + m_File, so m_Path "Saves/" and m_File "Options" give
            // "Saves/Options_Ad".
            RegisterDic(aInfoRegistration.m_UserFolder ? m_DicDatasUser : m_DicDatasGlobal, lInfoRegistration);
        }

        public void Unregister(string aPath, string aNameFile, string aManagerId, bool aUserOnly)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            UnregisterDic(aUserOnly ? m_DicDatasUser : m_DicDatasGlobal, aPath + lNameFile, aManagerId);
        }

        public void Unregister(RegistrationInfo aInfoRegistration)
        {
            string lNameFile = aInfoRegistration.m_File;
            // Strips the suffix that Register added, because the overload called below appends it
            // again; without this the key would become "Options_Ad_Ad" and match nothing.
            if (lNameFile.EndsWith(SUFFIX_ADVANCED, StringComparison.Ordinal))
            {
                lNameFile = lNameFile.Substring(0, lNameFile.Length - SUFFIX_ADVANCED.Length);
            }
            Unregister(aInfoRegistration.m_Path, lNameFile, aInfoRegistration.m_ManagerId, aInfoRegistration.m_UserFolder);
        }

        public ELoadResult LoadDataFromFile(string aPath, string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            // Global files need no current user. User files do, and without one the method warns
            // and returns CurrentUserNotSelected without touching the dictionary.
            if (!aUserFile)
            {
                // For aPath "Saves/" and name "Options" this reads Persistent +
                // "/Saves/Options_Ad" + extension, under the key "Saves/Options_Ad".
                return LoadDataFromFile(GetGlobalPath(aPath, lNameFile), m_DicDatasGlobal[aPath + lNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return LoadDataFromFile(GetUserPath(aPath, lNameFile), m_DicDatasUser[aPath + lNameFile]);
            }
            MLog.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ELoadResult.CurrentUserNotSelected;
        }

        public ELoadResult LoadPartialFromFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            if (!aUserFile)
            {
                // aManagerId goes to the back end's LoadPartialFromFile together with the whole
                // registration list of the shared file.
                return LoadDataPartialFromFile(GetGlobalPath(aPath, lNameFile), aManagerId, m_DicDatasGlobal[aPath + lNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return LoadDataPartialFromFile(GetUserPath(aPath, lNameFile), aManagerId, m_DicDatasUser[aPath + lNameFile]);
            }
            MLog.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ELoadResult.CurrentUserNotSelected;
        }

        public ESaveResult SaveDataToFile(string aPath, string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            if (!aUserFile)
            {
                return SaveDataToFile(GetGlobalPath(aPath, lNameFile), m_DicDatasGlobal[aPath + lNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return SaveDataToFile(GetUserPath(aPath, lNameFile), m_DicDatasUser[aPath + lNameFile]);
            }
            MLog.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ESaveResult.CurrentUserNotSelected;
        }

        public ESaveResult SavePartialFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            if (!aUserFile)
            {
                return SaveDataPartialFile(GetGlobalPath(aPath, lNameFile), aManagerId, m_DicDatasGlobal[aPath + lNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return SaveDataPartialFile(GetUserPath(aPath, lNameFile), aManagerId, m_DicDatasUser[aPath + lNameFile]);
            }
            MLog.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ESaveResult.CurrentUserNotSelected;
        }

        public void ResetDataFile(string aPath, string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            // Without a current user, a user-file reset is skipped silently: there is no warning
            // and, since the method returns void, no result.
            if (aUserFile)
            {
                if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                {
                    // The key string is passed, not the disk path; the base method uses it only in
                    // its warning text.
                    ResetDataFile(aPath + lNameFile, m_DicDatasUser[aPath + lNameFile]);
                }
            }
            else
            {
                ResetDataFile(aPath + lNameFile, m_DicDatasGlobal[aPath + lNameFile]);
            }
        }

        public void ResetPartialFile(string aPath, string aNameFile, string aManagerId, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_ADVANCED;
            if (aUserFile)
            {
                if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                {
                    // Only the first registration whose manager id matches has its reset callback
                    // run.
                    ResetPartialFile(aPath + lNameFile, aManagerId, m_DicDatasUser[aPath + lNameFile]);
                }
            }
            else
            {
                ResetPartialFile(aPath + lNameFile, aManagerId, m_DicDatasGlobal[aPath + lNameFile]);
            }
        }

        public EDeleteResult DeleteFile(string aPath, string aFileName, bool aUserFile)
        {
            string lNameFile = aFileName + SUFFIX_ADVANCED;
            // Unlike load and save, an unregistered name does not throw here; the base passes a
            // null registration list to the back end.
            return InternalDeleteFile(aPath, lNameFile, aUserFile);
        }

        public EFileExistsResult FileExists(string aPath, string aFileName, bool aUserFile)
        {
            string lNameFile = aFileName + SUFFIX_ADVANCED;
            return InternalFileExists(aPath, lNameFile, aUserFile);
        }
    }
}
