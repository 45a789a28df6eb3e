/*
 * Registers single-manager save files in the root folder "/", appending "_Qu" to each name, so a
 * file is addressed by its name alone. Every registration uses the fixed manager id
 * "QuickManagerId", so each name holds one registration per dictionary, and registering the same
 * name twice logs RegisterDic's duplicate error. Load, save and reset look the key "/" + name +
 * "_Qu" up with the indexer and throw KeyNotFoundException before Register; delete and exists do
 * not.
 */
using System;
using System.IO;

namespace BelmeZa
{
    public class SaveMethodQuick : SaveMethodGlobal
    {
        private const string SUFFIX_QUICK = "_Qu";
        private const string PATH_FOLDER_BASE = "/";
        private const string NAME_MANAGER_DEFAULT = "QuickManagerId";

        [Obsolete("You should specify the cloud backup param. (Default to false.)")]
        public void Register(string aNameFile, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder)
        {
            Register(aNameFile, aLoad, aSave, aReset, aVersion, aUserfolder, false);
        }

        public void Register(string aNameFile, Action<BinaryReader, int> aLoad, Action<BinaryWriter> aSave, Action aReset, int aVersion, bool aUserfolder, bool aCloudBackup)
        {
            string lNameFile = aNameFile + SUFFIX_QUICK;
            // The info records path "/" and the name without its suffix, so its m_Path + m_File
            // ("/Options") differs from the dictionary key ("/Options_Qu") built on the next line.
            RegistrationInfo lInfoRegistration = new RegistrationInfo(PATH_FOLDER_BASE, aNameFile, NAME_MANAGER_DEFAULT, aLoad, aSave, aReset, aVersion, aUserfolder, aCloudBackup);
            RegisterDic(aUserfolder ? m_DicDatasUser : m_DicDatasGlobal, PATH_FOLDER_BASE + lNameFile, lInfoRegistration);
        }

        public void Unregister(string aNameFile, bool aUserOnly)
        {
            string lNameFile = aNameFile + SUFFIX_QUICK;
            // aUserOnly picks the dictionary; only the QuickManagerId registration is removed, and
            // the key stays with an empty list.
            UnregisterDic(aUserOnly ? m_DicDatasUser : m_DicDatasGlobal, PATH_FOLDER_BASE + lNameFile, NAME_MANAGER_DEFAULT);
        }

        public ELoadResult LoadDataFromFile(string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_QUICK;
            if (!aUserFile)
            {
                // For "Options" the global file is Persistent + "/Options_Qu" + extension, and the
                // key is "/Options_Qu".
                return LoadDataFromFile(GetGlobalPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasGlobal[PATH_FOLDER_BASE + lNameFile]);
            }
            // User files need a selected user; without one the result is CurrentUserNotSelected
            // and nothing is read.
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return LoadDataFromFile(GetUserPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasUser[PATH_FOLDER_BASE + lNameFile]);
            }
            MLog.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ELoadResult.CurrentUserNotSelected;
        }

        public ESaveResult SaveDataToFile(string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_QUICK;
            if (!aUserFile)
            {
                return SaveDataToFile(GetGlobalPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasGlobal[PATH_FOLDER_BASE + lNameFile]);
            }
            if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
            {
                return SaveDataToFile(GetUserPath(PATH_FOLDER_BASE, lNameFile), m_DicDatasUser[PATH_FOLDER_BASE + lNameFile]);
            }
            MLog.Warn("ProfileManager: ProfileManager.Instance.CurrentUser == null");
            return ESaveResult.CurrentUserNotSelected;
        }

        public void ResetDataFile(string aNameFile, bool aUserFile)
        {
            string lNameFile = aNameFile + SUFFIX_QUICK;
            if (aUserFile)
            {
                // Without a selected user, a user-file reset does nothing and reports nothing.
                if (!string.IsNullOrEmpty(ProfileManager.Instance.CurrentUser))
                {
                    ResetDataFile(PATH_FOLDER_BASE + lNameFile, m_DicDatasUser[PATH_FOLDER_BASE + lNameFile]);
                }
            }
            else
            {
                ResetDataFile(PATH_FOLDER_BASE + lNameFile, m_DicDatasGlobal[PATH_FOLDER_BASE + lNameFile]);
            }
        }

        public EDeleteResult DeleteFile(string aFileName, bool aUserFile)
        {
            string lNameFile = aFileName + SUFFIX_QUICK;
            // Works for unregistered names too: the base then hands a null registration list to
            // the back end.
            return InternalDeleteFile(PATH_FOLDER_BASE, lNameFile, aUserFile);
        }

        public EFileExistsResult FileExists(string aFileName, bool aUserFile)
        {
            string lNameFile = aFileName + SUFFIX_QUICK;
            return InternalFileExists(PATH_FOLDER_BASE, lNameFile, aUserFile);
        }
    }
}
