/*
 * Serializable settings for one layer: a numeric id, a name, and two input flags that default to
 * true.
 */
namespace BelmeZa
{
    using System;

    [Serializable]
    public class LayerInfos
    {
        public Int32 m_LayerID;
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public String m_LayerName = String.Empty;
        public Boolean m_InputOnTopOnly = true;
        public Boolean m_BlockInputs = true;
        /// <summary>
        /// ID and LayerId both return m_LayerID.
        /// </summary>
        [Obsolete("Use 'LayerId' instead")]
        public Int32 ID { get { return m_LayerID; }  }
        public Int32 LayerId { get { return m_LayerID;  } }

        public LayerInfos(Int32 aLayerId)
        {
            m_LayerID = aLayerId;
        }
    }
}
