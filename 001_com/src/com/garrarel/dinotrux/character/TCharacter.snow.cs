/*
 * Template for a character that extends TCommonItem's typeItem with movement values, actor
 * unlocks, info and voice names, landing effects, reptool repair state names, grabbable rocks and
 * shop filters. Most cross-references are strings, and TRival derives from it without adding
 * fields.
 */
using System.Collections.Generic;
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.character{
    [System.Serializable]
    public class TCharacter : TCommonItem
    {
        /// <summary>
        /// These movement floats carry no range checks here.
        /// </summary>
        public float moveSpeed;
        public float angularSpeed;
        public float acceleration;
        public float navMeshAgentSize;
        public string defaultUnlockActor;
        public List<string> actors;
        public string moreInfoSuffix;
        public string moreInfoBioVo;
        public bool haveBestFriend;
        /// <summary>
        /// cameraShakeOnLand is kept even when applyCameraShakeOnLand is false, and nothing here
        /// ties the two together.
        /// </summary>
        public bool applyCameraShakeOnLand;
        public string cameraShakeOnLand;
        public string landingFx;
        public string landingExplosionForce;
        public string repairReptool;
        /// <summary>
        /// The repair state names are split into an in name, a list and an out name, held in three
        /// separate fields.
        /// </summary>
        public string reptoolMecanimRepairInStateName;
        public List<string> reptoolMecanimRepairStateNames;
        public string reptoolMecanimRepairOutStateName;
        public List<string> grabbableRocks;
        public List<com.garrarel.dinotrux.shop.realshop.RealShopDinotruxFilter> dinotruxFilters;
        public string onCharacterSelectionVOName;

        public override string ToString()
        {
            // Prints TCharacter's own twenty fields only and leaves out typeItem from TCommonItem.
            return "[TCharacter" + 
            " moveSpeed=\"" + moveSpeed + "\"" +
            ", angularSpeed=\"" + angularSpeed + "\"" +
            ", acceleration=\"" + acceleration + "\"" +
            ", navMeshAgentSize=\"" + navMeshAgentSize + "\"" +
            ", defaultUnlockActor=\"" + defaultUnlockActor + "\"" +
            ", actors=\"" + actors + "\"" +
            ", moreInfoSuffix=\"" + moreInfoSuffix + "\"" +
            ", moreInfoBioVo=\"" + moreInfoBioVo + "\"" +
            ", haveBestFriend=\"" + haveBestFriend + "\"" +
            ", applyCameraShakeOnLand=\"" + applyCameraShakeOnLand + "\"" +
            ", cameraShakeOnLand=\"" + cameraShakeOnLand + "\"" +
            ", landingFx=\"" + landingFx + "\"" +
            ", landingExplosionForce=\"" + landingExplosionForce + "\"" +
            ", repairReptool=\"" + repairReptool + "\"" +
            ", reptoolMecanimRepairInStateName=\"" + reptoolMecanimRepairInStateName + "\"" +
            ", reptoolMecanimRepairStateNames=\"" + reptoolMecanimRepairStateNames + "\"" +
            ", reptoolMecanimRepairOutStateName=\"" + reptoolMecanimRepairOutStateName + "\"" +
            ", grabbableRocks=\"" + grabbableRocks + "\"" +
            ", dinotruxFilters=\"" + dinotruxFilters + "\"" +
            ", onCharacterSelectionVOName=\"" + onCharacterSelectionVOName + "\"" +
             "]";
        }
    }
}
