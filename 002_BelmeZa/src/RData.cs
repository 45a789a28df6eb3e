using System;
using UnityEngine;

using Object = UnityEngine.Object;

namespace BelmeZa
{
    /// <summary>
    /// A reference to a resource (its Resources folder path, name and type) that is loaded on
    /// demand and released with Dispose. Two references to the same resource are equal, so one
    /// can stand for the other as a dictionary key.
    /// </summary>
    [Serializable]
    public class RData
    {
        [SerializeField]
        private string m_Path;

        [SerializeField]
        private string m_Name;

        [NonSerialized]
        private Type m_Type;

        [NonSerialized]
        private Object m_Target;

        /// <summary>
        /// Loads not yet disposed: the resource is released when the last one is.
        /// </summary>
        [NonSerialized]
        private int m_LoadCount;

        public RData(string aPath, string aName, Type aType)
        {
            m_Path = aPath;
            m_Name = aName;
            m_Type = aType;
        }

        /// <summary>
        /// The resource's unique id: its path in the Resources folders.
        /// </summary>
        public string GUID
        {
            get { return m_Path + "/" + m_Name; }
        }

        /// <summary>
        /// The loaded resource; null before Load and once every Load is disposed of.
        /// </summary>
        public Object target
        {
            get { return m_Target; }
        }

        /// <summary>
        /// Loads the resource. Resources load at once, so there is nothing to wait for: yielding
        /// the result waits one frame.
        /// </summary>
        public Coroutine Load()
        {
            m_LoadCount++;
            if (m_Target == null)
            {
                m_Target = Resources.Load(GUID, m_Type ?? typeof(Object));
            }
            return null;
        }

        /// <summary>
        /// Ends one Load; the resource is released once every Load is disposed of.
        /// </summary>
        public void Dispose()
        {
            m_LoadCount = Math.Max(0, m_LoadCount - 1);
            if (m_LoadCount == 0)
            {
                m_Target = null;
            }
        }

        public override bool Equals(object aOther)
        {
            var other = aOther as RData;
            return other != null && other.GUID == GUID;
        }

        public override int GetHashCode()
        {
            return GUID.GetHashCode();
        }

        public override string ToString()
        {
            return GUID;
        }
    }
}
