/*
 * Template of camera shake settings: position and rotation amplitudes per axis, a shake duration
 * with ease-in and ease-out times, a local flag, a period and a priority. Every field is a float
 * except localShake, and nothing here relates the ease times to the total duration.
 */
using UnityEngine;
using com.garrarel.snowstorm.template;
using com.garrarel.dinotrux.common;

namespace com.garrarel.dinotrux.camera{
    [System.Serializable]
    public class TCameraShake : Template
    {
        public float ampliturePositionX;
        public float ampliturePositionY;
        public float ampliturePositionZ;
        public float amplitureRotationX;
        public float amplitureRotationY;
        public float amplitureRotationZ;
        public float shakeDuration;
        public float easeInDuration;
        public float easeOutDuration;
        public bool localShake;
        public float shakePeriod;
        /// <summary>
        /// Priority is a float here, while TMoods uses an int priority.
        /// </summary>
        public float priority;

        public override string ToString()
        {
            // Prints all twelve fields in declaration order.
            return "[TCameraShake" + 
            " ampliturePositionX=\"" + ampliturePositionX + "\"" +
            ", ampliturePositionY=\"" + ampliturePositionY + "\"" +
            ", ampliturePositionZ=\"" + ampliturePositionZ + "\"" +
            ", amplitureRotationX=\"" + amplitureRotationX + "\"" +
            ", amplitureRotationY=\"" + amplitureRotationY + "\"" +
            ", amplitureRotationZ=\"" + amplitureRotationZ + "\"" +
            ", shakeDuration=\"" + shakeDuration + "\"" +
            ", easeInDuration=\"" + easeInDuration + "\"" +
            ", easeOutDuration=\"" + easeOutDuration + "\"" +
            ", localShake=\"" + localShake + "\"" +
            ", shakePeriod=\"" + shakePeriod + "\"" +
            ", priority=\"" + priority + "\"" +
             "]";
        }
    }
}
