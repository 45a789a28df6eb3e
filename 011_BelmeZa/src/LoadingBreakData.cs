/*
 * Bundles a screen's RData, an argument object and a callback that receives a UIScreen, so the
 * three are held together as one unit.
 */
namespace BelmeZa
{
    using System;

    internal class LoadingBreakData
    {
        public RData m_Screen;
        public Object m_Args;
        public Action<UIScreen> m_Callback;

        public LoadingBreakData(RData aScreen, Object aArgs, Action<UIScreen> aCallback)
        {
            m_Screen = aScreen;
            m_Args = aArgs;
            m_Callback = aCallback;
        }
    }
}
