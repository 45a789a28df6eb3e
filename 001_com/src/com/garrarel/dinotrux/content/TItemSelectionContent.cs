/*
 * Template subclass for one selectable item: an order int, two strings, two DateTime values, three
 * display floats and a list of ActorSelectionContent. ToString quotes all nine fields, with dates
 * and floats following the current culture.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;

namespace com.garrarel.dinotrux.content {
    [Serializable]
    public class TItemSelectionContent : Template {
        public int displayOrder;
        public string iconPath;
        public string commonItemId;
        public DateTime comingSoonDate;
        /// <summary>
        /// Nothing here checks that comingSoonDate falls before availableDate.
        /// </summary>
        public DateTime availableDate;
        public float displayScale;
        public float displayPositionX;
        public float displayPositionY;
        /// <summary>
        /// Each ActorSelectionContent carries its own date pair; the list prints only as its type
        /// name.
        /// </summary>
        public List<ActorSelectionContent> skinSpecialDate;
		
        public override string ToString() {
            return "[TItemSelectionContent displayOrder=\"" + displayOrder + "\", iconPath=\"" + iconPath + "\", commonItemId=\"" + commonItemId + "\", comingSoonDate=\"" + comingSoonDate + "\", availableDate=\"" + availableDate + "\", displayScale=\"" + displayScale + "\", displayPositionX=\"" + displayPositionX + "\", displayPositionY=\"" + displayPositionY + "\", skinSpecialDate=\"" + skinSpecialDate + "\"]";
        }
    }
}
