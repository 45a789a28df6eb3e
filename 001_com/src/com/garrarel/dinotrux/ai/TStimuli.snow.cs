/*
 * Template that groups a description with a list of Stimulus entries; TStimuliHelper fetches it by
 * id or Name and returns that list as is.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.ai{
    [System.Serializable]
    public class TStimuli : Template
    {
        public string description;
        public List<Stimulus> stimulus;

        public override string ToString()
        {
            return "[TStimuli" + 
            " description=\"" + description + "\"" +
            ", stimulus=\"" + stimulus + "\"" +
             "]";
        }
    }
}
