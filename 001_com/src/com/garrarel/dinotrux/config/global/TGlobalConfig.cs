/*
 * Template subclass gathering many separate settings in one serializable object: ints, floats,
 * strings, string lists, two single URL strings with their per-language variants, and a nested
 * AppVersion. The @ before global only escapes the contextual keyword, so this is the same
 * namespace PrivacyAndTermOfUseLocalization declares without it and no using is needed between
 * them. ToString concatenates every field in declaration order.
 */
using System;
using System.Collections.Generic;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.config.version;

namespace com.garrarel.dinotrux.config.@global {
    [Serializable]
    public class TGlobalConfig : Template {
        public string defaultUnknowLanguage;
        /// <summary>
        /// A list rather than a single path, so any number of entries, including none, is accepted.
        /// </summary>
        public List<string> globalDataVOPath;
        /// <summary>
        /// Held as a string, unlike the float waitStimuliTime beside it; this class does no parsing
        /// of it.
        /// </summary>
        public string stimuliTimePass;
        public float waitStimuliTime;
        public List<string> spawnedRivalId;
        public int maxiumRockSpawn;
        public List<string> rockSpawnableInPlayArea;
        public List<string> oreSpawnableInPlayAreaRival;
        public int nbOreSpawnedWithRival;
        public float serverTimeoutDelay;
        public int nbRockAvailableAtSpawn;
        public int dirtRemovedPerWash;
        public int fixDonePerRepair;
        public int hungerRemovePerFeed;
        public float tapOrGrabDelay;
        public string revvitTutorialActor;
        public float timeBeforeRandomPartGlow;
        public string termOfUseUrl;
        public string privacyUrl;
        /// <summary>
        /// Kept alongside the single termOfUseUrl and privacyUrl strings; this class does not
        /// choose between the two forms.
        /// </summary>
        public List<PrivacyAndTermOfUseLocalization> privacyAndTermOfUseLocalization;

        public float rivalOreRandomPitchAtSpawn;
        public float rivalOreRandomYawAtSpawn;
        /// <summary>
        /// Min and max are independent floats; nothing here checks that the min is not above the
        /// max.
        /// </summary>
        public float rivalOreMinForceAppliedAtSpawn;
        public float rivalOreMaxForceAppliedAtSpawn;

        public float rivalOreVelocityAppliedOnTap;
        public float rivalOreXTapLimit;

        /// <summary>
        /// Embedded in this class's ToString through AppVersion's own override; a null value prints
        /// as empty quotes.
        /// </summary>
        public AppVersion appVersions;
	
        public override string ToString() {
            // Lists render as their type names and floats follow the current culture, so 1.5 may
            // show as 1,5.
            return "[TGlobalConfig defaultUnknowLanguage=\"" + defaultUnknowLanguage + "\", globalDataVOPath=\"" + globalDataVOPath + "\", stimuliTimePass=\"" + stimuliTimePass + "\", waitStimuliTime=\"" + waitStimuliTime + "\", spawnedRivalId=\"" + spawnedRivalId + "\", maxiumRockSpawn=\"" + maxiumRockSpawn + "\", rockSpawnableInPlayArea=\"" + rockSpawnableInPlayArea + "\", oreSpawnableInPlayAreaRival=\"" + oreSpawnableInPlayAreaRival + "\", nbOreSpawnedWithRival=\"" + nbOreSpawnedWithRival + "\", serverTimeoutDelay=\"" + serverTimeoutDelay + "\", nbRockAvailableAtSpawn=\"" + nbRockAvailableAtSpawn + "\", dirtRemovedPerWash=\"" + dirtRemovedPerWash + "\", fixDonePerRepair=\"" + fixDonePerRepair + "\", hungerRemovePerFeed=\"" + hungerRemovePerFeed + "\", tapOrGrabDelay=\"" + tapOrGrabDelay + "\", revvitTutorialActor=\"" + revvitTutorialActor + "\", timeBeforeRandomPartGlow=\"" + timeBeforeRandomPartGlow + "\", termOfUseUrl=\"" + termOfUseUrl + "\", privacyUrl=\"" + privacyUrl + "\", privacyAndTermOfUseLocalization=\"" + privacyAndTermOfUseLocalization + "\", rivalOreRandomPitchAtSpawn=\"" + rivalOreRandomPitchAtSpawn + "\", rivalOreRandomYawAtSpawn=\"" + rivalOreRandomYawAtSpawn + "\", rivalOreMinForceAppliedAtSpawn=\"" + rivalOreMinForceAppliedAtSpawn + "\", rivalOreMaxForceAppliedAtSpawn=\"" + rivalOreMaxForceAppliedAtSpawn + "\", rivalOreVelocityAppliedOnTap=\"" + rivalOreVelocityAppliedOnTap + "\", rivalOreXTapLimit=\"" + rivalOreXTapLimit + "\", appVersions=\"" + appVersions + "\"]";
        }
    }
}
