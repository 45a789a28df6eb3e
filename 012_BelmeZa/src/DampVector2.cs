/*
 * Runs two independent DampFloat motions, one for x and one for y, and combines them into a
 * Vector2 each frame. The Start factories fix the damping signs, take the larger of the two axes'
 * stop times, and either compute an end point or adjust damping toward a given one before the
 * constructor builds each axis with DampFloat.StartWithFixValue. Update advances whichever axes
 * are still active, holds stopped axes at their last value, and returns the exact end value once
 * both have finished.
 */
using UnityEngine;

namespace BelmeZa
{
    public class DampVector2
    {
        public const float VELOCITY_EPSILLON = 0.001f;
        public const float TIME_EPSILLON = 0.001f;

        /// <summary>
        /// A null axis means no motion on that axis, either from construction or after it finished.
        /// </summary>
        protected DampFloat m_DampingX;
        protected DampFloat m_DampingY;

        /// <summary>
        /// m_EndValue is returned exactly on the finishing frame; m_LastValue feeds the axes that
        /// are not moving.
        /// </summary>
        protected Vector2 m_EndValue;
        protected Vector2 m_LastValue;
        protected Vector2 m_Momentum;

        /// <summary>
        /// Each axis reapplies the momentum-based sign and solves its own damping so it stops on
        /// its component of aEndValue. An axis whose momentum is under the threshold gets null and
        /// stays at its start value until the whole motion finishes.
        /// </summary>
        private DampVector2(Vector2 aMomentum, Vector2 aDamping, float aStartTime, Vector2 aStartValue, Vector2 aEndValue)
        {
            m_EndValue = aEndValue;
            m_LastValue = aStartValue;
            m_Momentum = aMomentum;

            m_DampingX = DampFloat.StartWithFixValue(aMomentum.x, aDamping.x, aStartTime, aStartValue.x, aEndValue.x);
            m_DampingY = DampFloat.StartWithFixValue(aMomentum.y, aDamping.y, aStartTime, aStartValue.y, aEndValue.y);
        }

        public bool Update(float aFrameTime, out Vector2 aValue)
        {
            // Initialize to last value if any of the floats are null
            //   this is really important because it allows for dampening
            //   completely in one axis and not another easily.

            float x = m_LastValue.x;
            float y = m_LastValue.y;

            // Short-circuit: a null axis counts as finished and its out variable keeps the last
            // value set above.
            var finishedX = m_DampingX == null || m_DampingX.Update(aFrameTime, out x);
            var finishedY = m_DampingY == null || m_DampingY.Update(aFrameTime, out y);

            // Finished axes are dropped so later frames do not call Update on them again.
            if (m_DampingX != null)
            {
                if (finishedX)
                {
                    m_DampingX = null;
                }
            }

            if (m_DampingY != null)
            {
                if (finishedY)
                {
                    m_DampingY = null;
                }
            }

            var finished = finishedX && finishedY;

            // Finishing returns m_EndValue rather than the last computed x and y, so an axis that
            // never moved jumps to its end component here.
            if (finished)
            {
                aValue = m_EndValue;
            }
            else
            {
                aValue = new Vector2(x, y);
            }

            m_LastValue = aValue;

            return finished;
        }

        /// <summary>
        /// Returns null for a near-zero momentum vector or when the combined stop time is within
        /// TIME_EPSILLON of the start.
        /// </summary>
        public static DampVector2 Start(Vector2 aMomentum, Vector2 aDamping, float aStartTime, Vector2 aStartValue)
        {
            if (aMomentum.magnitude < VELOCITY_EPSILLON)
                return null;

            var damping = GetDampingForMomentum(aMomentum, aDamping);
            var timeForZeroMomentum = GetTimeForZeroMomentum(aMomentum, damping, aStartTime);
            var target = GetTarget(aMomentum, damping, aStartTime, aStartValue);

            if (Mathf.Abs(timeForZeroMomentum - aStartTime) < TIME_EPSILLON)
                return null;

            return new DampVector2(aMomentum, damping, aStartTime, aStartValue, target);
        }

        /// <summary>
        /// The damping returned by GetDampingToReachTarget is solved against the shared stop time,
        /// then passed on; the constructor re-solves each axis again toward aEndValue.
        /// </summary>
        public static DampVector2 Start(Vector2 aMomentum, Vector2 aDamping, float aStartTime, Vector2 aStartValue, Vector2 aEndValue)
        {
            if (aMomentum.magnitude < VELOCITY_EPSILLON)
                return null;

            var damping = GetDampingForMomentum(aMomentum, aDamping);
            var timeForZeroMomentum = GetTimeForZeroMomentum(aMomentum, damping, aStartTime);

            if (Mathf.Abs(timeForZeroMomentum - aStartTime) < TIME_EPSILLON)
                return null;

            damping = GetDampingToReachTarget(aMomentum, damping, aStartTime, timeForZeroMomentum, aStartValue, aEndValue);

            return new DampVector2(aMomentum, damping, aStartTime, aStartValue, aEndValue);
        }

        /// <summary>
        /// An axis with zero momentum and zero damping yields NaN, which becomes float.MinValue so
        /// the other axis decides. For example, tx = 1 and ty = NaN give 1.
        /// </summary>
        private static float GetTimeForZeroMomentum(Vector2 aMomentum, Vector2 aDamping, float aStartTime)
        {
            // return value: t2

            float tx = DampFloat.GetTimeForZeroMomentum(aMomentum.x, aDamping.x, aStartTime);
            float ty = DampFloat.GetTimeForZeroMomentum(aMomentum.y, aDamping.y, aStartTime);

            return Mathf.Max(float.IsNaN(tx) ? float.MinValue : tx, float.IsNaN(ty) ? float.MinValue : ty);
        }

        public static Vector2 GetDampingForMomentum(Vector2 aMomentum, Vector2 aDamping)
        {
            return new Vector2()
            {
                x = aMomentum.x > 0 ? -Mathf.Abs(aDamping.x) : Mathf.Abs(aDamping.x),
                y = aMomentum.y > 0 ? -Mathf.Abs(aDamping.y) : Mathf.Abs(aDamping.y)
            };
        }

        /// <summary>
        /// Each component is the rest position of that axis, computed without the null thresholds.
        /// </summary>
        public static Vector2 GetTarget(Vector2 aMomentum, Vector2 aDamping, float aStartTime, Vector2 aCurrentValue)
        {
            var damping = GetDampingForMomentum(aMomentum, aDamping);

            return new Vector2()
            {
                x = DampFloat.GetTarget(aMomentum.x, damping.x, aStartTime, aCurrentValue.x),
                y = DampFloat.GetTarget(aMomentum.y, damping.y, aStartTime, aCurrentValue.y)
            };
        }

        /// <summary>
        /// Per-axis damping that ends each axis on its aEndValue component at aEndTime.
        /// </summary>
        public static Vector2 GetDampingToReachTarget(Vector2 aMomentum, Vector2 aDamping, float aStartTime, float aEndTime, Vector2 aStartValue, Vector2 aEndValue)
        {
            // return value: w

            return new Vector2()
            {
                x = DampFloat.GetDampingToReachTarget(aMomentum.x, aDamping.x, aStartTime, aEndTime, aStartValue.x, aEndValue.x),
                y = DampFloat.GetDampingToReachTarget(aMomentum.y, aDamping.y, aStartTime, aEndTime, aStartValue.y, aEndValue.y)
            };
        }
    }
}
