/*
 * TSpawnableBase subclass holding a rock's numeric settings, floats for rigidbody, health, damage,
 * impact, scale, speed and forces, plus strings for a camera shake, an ore and an effect, a list
 * of rock strings and a list of GrabbableRockSettings. ToString concatenates all eighteen of its
 * own fields, omitting the inherited inGameObjectName, and the two lists show only their type
 * names.
 */
using System;
using System.Collections.Generic;
using com.garrarel.dinotrux.config.ai;
namespace com.garrarel.dinotrux.spawnable.rock {
	
    [Serializable]
    public class TSpawnableRock : TSpawnableBase {
        public float rigidbodyMass;
        public float rigidbodyDrag;
        public float rigidbodyAngularDrag;
        public float rockMaxHealth;
        public float rockMaxDamage;
        public float rockMinImpactThreshold;
        /// <summary>
        /// Three separate floats rather than one vector, so each axis can differ; nothing here
        /// requires positive values.
        /// </summary>
        public float rockScaleX;
        public float rockScaleY;
        public float rockScaleZ;
        public float maxRockSpeed;
        public float maxFlickForce;
        public float touchForceAmplitude;
        public string cameraShake;
        public float oreDropPercentage;
        /// <summary>
        /// A list, so zero, one or many rock types may be named, duplicates included, while
        /// oreToSpawnOnDestroy below holds just one string.
        /// </summary>
        public List<string> rockToSpawnOnDestroy;	// rock type
        public string oreToSpawnOnDestroy;	// ore type
        public string rockFxPlayOnDestroy;
        /// <summary>
        /// Printed by ToString only as the list's type name, so individual settings never appear in
        /// that output.
        /// </summary>
        public List<GrabbableRockSettings> grabbableRockSettings;
	
        public override string ToString() {
            return "[TSpawnableRock rigidbodyMass=\"" + rigidbodyMass + "\", rigidbodyDrag=\"" + rigidbodyDrag + "\", rigidbodyAngularDrag=\"" + rigidbodyAngularDrag + "\", rockMaxHealth=\"" + rockMaxHealth + "\", rockMaxDamage=\"" + rockMaxDamage + "\", rockMinImpactThreshold=\"" + rockMinImpactThreshold + "\", rockScaleX=\"" + rockScaleX + "\", rockScaleY=\"" + rockScaleY + "\", rockScaleZ=\"" + rockScaleZ + "\", maxRockSpeed=\"" + maxRockSpeed + "\", maxFlickForce=\"" + maxFlickForce + "\", touchForceAmplitude=\"" + touchForceAmplitude + "\", cameraShake=\"" + cameraShake + "\", oreDropPercentage=\"" + oreDropPercentage + "\", rockToSpawnOnDestroy=\"" + rockToSpawnOnDestroy + "\", oreToSpawnOnDestroy=\"" + oreToSpawnOnDestroy + "\", rockFxPlayOnDestroy=\"" + rockFxPlayOnDestroy + "\", grabbableRockSettings=\"" + grabbableRockSettings + "\"]";
        }
    }
}
