using System.IO;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Entry point of the save system. Instance tells where the files go (shared files straight
    /// under Application.persistentDataPath, each user's files in a folder of their own) and who
    /// the current user is; InstanceQuick is the quick save method the game registers its files
    /// with. It plugs the file back end, FileSaveLoadMethods, into SaveMethodGlobal.
    /// </summary>
    public class ProfileManager
    {
        private const string DEFAULT_USER = "Default";
        private const string USERS_FOLDER = "/Profiles/";

        private static ProfileManager s_Instance;

        public string m_ExtensionFile = ".sav";

        private readonly SaveMethodQuick m_Quick = new SaveMethodQuick();

        private ProfileManager()
        {
            CurrentUser = DEFAULT_USER;
            SaveMethodGlobal.ReadWriteInstance = new FileSaveLoadMethods();
        }

        public static ProfileManager Instance
        {
            get { return s_Instance ?? (s_Instance = new ProfileManager()); }
        }

        public static SaveMethodQuick InstanceQuick
        {
            get { return Instance.m_Quick; }
        }

        /// <summary>
        /// The game has one player, so the current user is always the default one.
        /// </summary>
        public string CurrentUser { get; private set; }

        public string Persistent
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// The folder that holds one folder per user; it ends with a slash.
        /// </summary>
        public string PersistentUser
        {
            get { return Persistent + USERS_FOLDER; }
        }

        /// <summary>
        /// Deletes the named user's folder with all its files. False when there is no such folder.
        /// </summary>
        public bool DestroyProfile(string aUser)
        {
            string lFolder = PersistentUser + aUser;
            if (!Directory.Exists(lFolder))
            {
                return false;
            }
            Directory.Delete(lFolder, true);
            return true;
        }
    }
}
