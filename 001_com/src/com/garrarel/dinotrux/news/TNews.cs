/*
 * Template subclass with start and end DateTime values and a list of NewsContent; ToString formats
 * the dates by current culture and the list as its type name.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.news {
    [Serializable]
    public class TNews : Template {
        public DateTime startDate;
        public DateTime endDate;
        public List<NewsContent> newsContent;
        public override string ToString() {
            return "[TNews startDate=\"" + startDate + "\", endDate=\"" + endDate + "\", newsContent=\"" + newsContent + "\"]";
        }
    }
}
