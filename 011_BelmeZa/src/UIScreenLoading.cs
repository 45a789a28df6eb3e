namespace BelmeZa
{
    using System.Collections;
    using UnityEngine;

    /// <summary>
    /// Loading screen that ScreenManager.ChangeLevel shows between two levels (m_PreviousScreen, null at the first
    /// level, and m_NextScreen). StartIntro plays the intro (m_IntroDuration seconds), then OnAnimationDoneCall(true)
    /// lets a subclass do its loading; EndLoading plays the outro, then OnAnimationDoneCall(false) marks it done and
    /// the manager hides it once the level is there.
    /// </summary>
    public class UIScreenLoading : UIScreen
    {
        public float m_IntroDuration;
        public float m_OutroDuration;

        [System.NonSerialized] public RData m_PreviousScreen;
        [System.NonSerialized] public RData m_NextScreen;

        internal bool IsDone { get; private set; }

        public virtual Coroutine StartIntro()
        {
            return StartCoroutine(PlayAnimation(true));
        }

        public void EndLoading()
        {
            StartCoroutine(PlayAnimation(false));
        }

        protected virtual void OnAnimationDoneCall(bool aIsIntro)
        {
            if (!aIsIntro)
            {
                IsDone = true;
            }
        }

        private IEnumerator PlayAnimation(bool aIsIntro)
        {
            yield return new WaitForSeconds(aIsIntro ? m_IntroDuration : m_OutroDuration);
            OnAnimationDoneCall(aIsIntro);
        }
    }
}
