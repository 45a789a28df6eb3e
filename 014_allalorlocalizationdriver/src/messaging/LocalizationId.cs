using System;
using SollaBex.attribute;

namespace allalor.localization.driver.messaging
{
    /// <summary>
    /// Stores the ids for a localized string.
    /// </summary>
    [RemoteClass(alias = "com.garrarel.snowstorm.localization.messaging.LocalizationId")]
    [Serializable]
    public class LocalizationId
    {
        /// <summary>
        /// Serialized fields are public and named to match the remote class alias, so renaming them
        /// breaks AMF mapping.
        /// </summary>
        public string sectionName;
        public string stringGuid;
    }
}
