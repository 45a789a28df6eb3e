/*
 * Serializable trio of strings keyed by language, not a Template subclass; ToString quotes all
 * three, nulls as empty.
 */
using System;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.news {
    [Serializable]
    public class NewsContent {
        public string language;
        public string urlNewsImage;
        public string urlLoadAtClick;
        public override string ToString() {
            return "[NewsContent language=\"" + language + "\", urlNewsImage=\"" + urlNewsImage + "\", urlLoadAtClick=\"" + urlLoadAtClick + "\"]";
        }
		
    }
}
