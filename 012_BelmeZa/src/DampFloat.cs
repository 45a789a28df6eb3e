/*
 * Moves one float along a decelerating quadratic path, position(t) = A·(t² − t0²) + B·(t − t0) +
 * start, whose velocity 2At + B equals the given momentum at the start time t0 and reaches zero at
 * t2 = −B / 2A. The Start factories pick the sign of A against the momentum, solve B and t2, and
 * either take the position at t2 as the target or solve a new A so the path ends at a given
 * target. Update is then called with later frame times and returns true once the motion has
 * stopped or reached the target.
 */
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Calculation was taken from here: https://www.gamedev.net/topic/558295-inertia-and-deceleration/
    /// </summary>
    public class DampFloat
    {
        /// <summary>
        /// Start overloads return null when |momentum| is below VELOCITY_EPSILLON or t2 lies within
        /// TIME_EPSILLON of the start time, so callers must handle a null instance.
        /// </summary>
        public const float VELOCITY_EPSILLON = 0.001f;
        public const float TIME_EPSILLON = 0.001f;

        /// <summary>
        /// Distance from m_Target at which Update treats the motion as arrived.
        /// </summary>
        private const float EPSILLON = 0.001f;

        /// <summary>
        /// m_A and m_B are the quadratic and linear coefficients of the delta curve;
        /// m_InitialFrameTime is t0, so the delta is exactly zero at the start time.
        /// </summary>
        private float m_A;
        private float m_B;
        private float m_InitialFrameTime;
        private float m_InitialPosition;
        public readonly float m_Target;
        /// <summary>
        /// Delta from the previous Update call, compared with the new one to detect the turning
        /// point where the curve starts moving back.
        /// </summary>
        private float m_LastDelta;

        private DampFloat(float a, float b, float aInitialFrameTime, float aInitialPosition, float aTarget)
        {
            m_A = a;
            m_B = b;
            m_InitialFrameTime = aInitialFrameTime;
            m_InitialPosition = aInitialPosition;
            m_Target = aTarget;
            m_LastDelta = 0f;
        }

        /// <summary>
        /// Evaluates the curve at aFrameTime, which must use the same clock as the start time. With
        /// momentum 10, decay 5 and start time 0, A is −5 and B is 10, so t = 0.5 gives −1.25 + 5 =
        /// 3.75.
        /// </summary>
        public bool Update(float aFrameTime, out float aValue)
        {
            var delta = m_A * (aFrameTime * aFrameTime - (m_InitialFrameTime * m_InitialFrameTime)) + (m_B * (aFrameTime - m_InitialFrameTime));
            aValue = delta + m_InitialPosition;

            // With A < 0 the delta rises until t2 and then falls, so a smaller delta means t2 has
            // passed (mirrored for A > 0); either that or closeness to the target ends the motion
            // and snaps the output to m_Target.
            if ((m_A < 0 && delta < m_LastDelta) ||
                (m_A > 0 && delta > m_LastDelta) ||
                Mathf.Abs(aValue - m_Target) < EPSILLON)
            {
                // We finished
                aValue = m_Target;
                return true;
            }

            // Only stored on unfinished frames, so the next comparison is against the latest
            // moving value.
            m_LastDelta = delta;
            return false;
        }

        /// <summary>
        /// Uses the decay magnitude with a sign opposite to the momentum. Example: momentum 10,
        /// decay 5, start 0 gives damping −5, B 10, t2 = 1 and target −5 + 10 + start = start + 5.
        /// </summary>
        public static DampFloat Start(float aMomentum, float aDecay, float aStartTime, float aInitialPosition)
        {
            if (Mathf.Abs(aMomentum) < VELOCITY_EPSILLON)
                return null;

            var damping = aMomentum > 0 ? -Mathf.Abs(aDecay) : Mathf.Abs(aDecay);

            var b = FindB(aMomentum, damping, aStartTime);
            var timeForZeroMomentum = GetTimeForZeroMomentum(b, damping); // t2

            if (Mathf.Abs(timeForZeroMomentum - aStartTime) < TIME_EPSILLON)
                return null;

            var target = GetTargetFromMomentum(b, aStartTime, timeForZeroMomentum, damping, aInitialPosition);

            return new DampFloat(damping, b, aStartTime, aInitialPosition, target);
        }

        /// <summary>
        /// B and t2 come from the sign-corrected damping, then A is replaced so the curve hits
        /// aTarget exactly at that same t2.
        /// </summary>
        public static DampFloat Start(float aMomentum, float aDamping, float aStartTime, float aInitialPosition, float aTarget)
        {
            if (Mathf.Abs(aMomentum) < VELOCITY_EPSILLON)
                return null;

            float damping = GetDampingForMomentum(aMomentum, aDamping);

            var b = FindB(aMomentum, damping, aStartTime);
            var timeForZeroMomentum = GetTimeForZeroMomentum(b, damping); // t2

            if (Mathf.Abs(timeForZeroMomentum - aStartTime) < TIME_EPSILLON)
                return null;

            var dampingToReachTarget = GetDampingToReachTarget(b, aStartTime, timeForZeroMomentum, aInitialPosition, aTarget);

            return new DampFloat(dampingToReachTarget, b, aStartTime, aInitialPosition, aTarget);
        }

        /// <summary>
        /// Runs the same steps as the five-argument Start.
        /// </summary>
        public static DampFloat StartWithFixValue(float aMomentum, float aDamping, float aStartTime, float aInitialPosition, float aTarget)
        {
            if (Mathf.Abs(aMomentum) < VELOCITY_EPSILLON)
                return null;

            float damping = GetDampingForMomentum(aMomentum, aDamping);

            var b = FindB(aMomentum, damping, aStartTime);
            var timeForZeroMomentum = GetTimeForZeroMomentum(b, damping); // t2

            if (Mathf.Abs(timeForZeroMomentum - aStartTime) < TIME_EPSILLON)
                return null;

            var dampingToReachTarget = GetDampingToReachTarget(b, aStartTime, timeForZeroMomentum, aInitialPosition, aTarget);

            return new DampFloat(dampingToReachTarget, b, aStartTime, aInitialPosition, aTarget);
        }

        /// <summary>
        /// Chosen so the velocity 2·damping·t + B equals aMomentum at aStartTime.
        /// </summary>
        public static float FindB(float aMomentum, float aDamping, float aStartTime)
        {
            return aMomentum - (2 * aDamping * aStartTime);
        }

        public static float GetTimeForZeroMomentum(float aMomentum, float aDamping, float aStartTime)
        {
            var b = FindB(aMomentum, aDamping, aStartTime);
            return -b / (aDamping * 2);
        }

        /// <summary>
        /// Zero damping makes this float division return infinity, or NaN when B is also zero.
        /// </summary>
        public static float GetTimeForZeroMomentum(float aB, float aDamping)
        {
            // k
            return -aB / (aDamping * 2);
        }

        /// <summary>
        /// The curve evaluated at aEndTime, normally t2, which is where the motion comes to rest.
        /// </summary>
        public static float GetTargetFromMomentum(float aB, float aStartTime, float aEndTime, float aDamping, float aInitialPosition)
        {
            // return value: g(t2) + h = r3
            return (aDamping * (aEndTime * aEndTime - (aStartTime * aStartTime)) + (aB * (aEndTime - aStartTime)) + aInitialPosition);
        }


        /// <summary>
        /// Computes the same rest position as the momentum-only Start but skips its threshold
        /// checks, so it always returns a number; aCurrentValue is the start position.
        /// </summary>
        public static float GetTarget(float aMomentum, float aDamping, float aStartTime, float aCurrentValue)
        {
            var damping = GetDampingForMomentum(aMomentum, aDamping);

            var b = FindB(aMomentum, damping, aStartTime);
            var timeForZeroMomentum = GetTimeForZeroMomentum(b, damping); // t2

            return damping * (timeForZeroMomentum * timeForZeroMomentum - (aStartTime * aStartTime)) + b * (timeForZeroMomentum - aStartTime) + aCurrentValue;
        }


        /// <summary>
        /// Zero momentum falls into the positive-damping branch.
        /// </summary>
        public static float GetDampingForMomentum(float aMomentum, float aDamping)
        {
            //ex: apply negative damping when scroll direction is down, meaning it should stop when it's near the top.
            return aMomentum > 0 ? -Mathf.Abs(aDamping) : Mathf.Abs(aDamping);
        }

        /// <summary>
        /// Solves A·(t2² − t0²) + B·(t2 − t0) + start = final for A; an end time equal to ± the
        /// start time divides by zero.
        /// </summary>
        public static float GetDampingToReachTarget(float aB, float aStartTime, float aEndTime, float aInitialPosition, float aFinalPosition)
        {
            return (aFinalPosition - aB * (aEndTime - aStartTime) - aInitialPosition) / (aEndTime * aEndTime - aStartTime * aStartTime); // w
        }

        public static float GetDampingToReachTarget(float aMomentum, float aDamping, float aStartTime, float aEndTime, float aInitialPosition, float aFinalPosition)
        {
            var b = FindB(aMomentum, aDamping, aStartTime);
            return GetDampingToReachTarget(b, aStartTime, aEndTime, aInitialPosition, aFinalPosition);
        }
    }
}
