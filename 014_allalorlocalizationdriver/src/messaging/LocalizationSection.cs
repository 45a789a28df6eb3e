/*
 * Holds one section: byte blobs of length-prefixed UTF-8 records plus sorted offset lists that
 * StringSection binary-searches.
 */
using System.Collections.Generic;
using SollaBex.attribute;

namespace allalor.localization.driver.messaging
{
    [RemoteClass(alias = "com.garrarel.snowstorm.core.resource.amf.LocalizationSection")]
    public class LocalizationSection
    {
        public string sectionName;
        public string cultureCode;
        public List<int> sortedByUTF;
        public List<long> resourceIdSortedByUTF;
        /// <summary>
        /// Entries are [guid offset, string offset] pairs, ordered by guid text.
        /// </summary>
        public List<List<int>> sortedByGuid;
        public List<List<long>> sortedByResourceId;
        public byte[] guids;
        public byte[] strings;
    }
}
