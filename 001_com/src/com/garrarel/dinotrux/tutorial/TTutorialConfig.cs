/*
 * Template subclass of five strings; ToString quotes each in declaration order, printing null as
 * empty.
 */
using System;
using com.garrarel.snowstorm.template;
using UnityEngine;

namespace com.garrarel.dinotrux.tutorial {
    [Serializable]
    public class TTutorialConfig : Template {
        /// <summary>
        /// TGlobalConfig also declares a revvitTutorialActor string; the two fields are independent
        /// and nothing here keeps them in step.
        /// </summary>
        public string revvitTutorialActor;
        public string tyruxSelectionContent;
        public string tyruxCharacter;
        public string tyruxHeadInteraction;
        public string decorSelectionContent;

        public override string ToString() {
            return "[TTutorialConfig revvitTutorialActor=\"" + revvitTutorialActor + "\", tyruxSelectionContent=\"" + tyruxSelectionContent + "\", tyruxCharacter=\"" + tyruxCharacter + "\", tyruxHeadInteraction=\"" + tyruxHeadInteraction + "\", decorSelectionContent=\"" + decorSelectionContent + "\"]";
        }
    }
}
