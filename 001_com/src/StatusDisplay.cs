/*
 * Experience bar and level label for the current character. Init hooks the status and experience
 * events, places the bar and draws the first progress. Later experience changes for that character
 * redraw through SetLevelProgression. A normal gain sets the bar to the new fraction. A level
 * change or a drop in progress fills the bar and runs WaitForFullProgress. That coroutine waits
 * for the delayed fill, fades and resets the fills, plays the level-up tween and redraws. Hide and
 * OnDestroy remove the subscriptions.
 */
using UnityEngine;
using System.Collections;
using BelmeZa;
using com.garrarel.dinotrux.character;

public class StatusDisplay : MonoBehaviour
{
    public UIProgressBar m_LevelProgressBar;
    public FillDelayUI m_FillDelayUI;
    public FillDelayUI m_FillBgDelayUI;
    public GameObject m_LevelProgressBarGlow;
    public GameObject m_IconStatusGlow;
    public UISprite m_ProgressBarSprite;
    public UIPanel m_Panel;

    public event System.Action OnDisplayClick = () => {};
    
    /// <summary>
    /// The first draw snaps all three bars with ForceFill instead of animating.
    /// </summary>
    private bool firstSetProgression = true;

    private TActor m_Actor;
    public float m_LevelUpAlphaSpeed = 0.1f;
    private bool isWaitingXpFill;
    public UISprite m_XPAnchor;
    public UILabel m_LevelLabel;
    /// <summary>
    /// -1 means no level has been seen yet; the first SetLevelProgression stores the level and
    /// writes the label.
    /// </summary>
    private int m_OldLevel = -1;
    public UISprite m_LevelBackground;
    public AllalorTween m_LevelTween;

    public bool m_CanShowEmote = true;

    public void OnDisplayButton()
    {
        OnDisplayClick();
    }

    public void Init(Camera aCamera, Vector3 aPosition)
    {
        TStatusIconConfigHelper.OnStatusChanged += OnStatusChanged;
        MonoSingleton<CharacterStateManager>.Instance.OnNeedValueChanged += OnStatusChanged;
        m_Panel.mCam = aCamera;
        m_LevelProgressBar.transform.position = aPosition;
        SetCurrentDinoProgression();
        MonoSingleton<CharacterProfiles>.Instance.OnCharacterExperienceChanged += CharacterExperienceChanged;
    }

    private void SetCurrentDinoProgression()
    {
        string playerActor = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino();
       
        m_Actor = TActorHelper.GetCharaterActorByName(playerActor,
                                                      MonoSingleton<CharacterProfiles>.Instance.
                                                          GetCharacterSkin(playerActor));
        SetLevelProgression(playerActor);
    }

    public void Hide()
    {
        if (MonoSingleton<CharacterProfiles>.IsInstantiated)
        {
            MonoSingleton<CharacterProfiles>.Instance.OnCharacterExperienceChanged -= CharacterExperienceChanged;
        }
    }

    private void OnStatusChanged()
    {
    }

    private void CharacterExperienceChanged(string aCharacterName)
    {
        string playerActorName = MonoSingleton<PlayerProfile>.Instance.GetCurrentDino(); 
        if (playerActorName == aCharacterName)
        {
            SetLevelProgression(playerActorName);
        }
    }

    private void SetLevelProgression(string aCharacterName)
    {
        int xp = MonoSingleton<CharacterProfiles>.Instance.GetCharacterXP(aCharacterName);
        int xpNeededForNextLevel = CharacterLevelUtil.GetXpNeededForNextLevel(aCharacterName, xp);
        int totalXpNeededForCurrentLevel = CharacterLevelUtil.GetTotalXpNeededForCurrentLevel(aCharacterName, xp);
        int currentLevel = CharacterLevelUtil.GetCurrentLevel(aCharacterName, xp);

        if (m_OldLevel < 0)
        {
            m_OldLevel = currentLevel;

            if (m_LevelLabel != null)
            {
                // The label shows the computed level minus one; for example, level 3 displays as
                // 2.
                m_LevelLabel.text = (currentLevel - 1).ToString();
            }
        }

        // XP span of the current level: XP gained within it plus XP still needed. Example: xp 150,
        // level starting at 100, 50 to go gives 100, so progress is 0.5.
        int lenghtToDo = (xp - totalXpNeededForCurrentLevel) + xpNeededForNextLevel;
        float progress = 0f;
        
        // A zero span leaves progress at 0 instead of dividing by zero.
        if (lenghtToDo > 0)
        {
            progress = (float) (xp - totalXpNeededForCurrentLevel)/(float) lenghtToDo;
        }

        if (firstSetProgression)
        {
            m_LevelProgressBar.value = progress;
            m_FillDelayUI.ForceFill(progress);
            m_FillBgDelayUI.ForceFill(progress);
            firstSetProgression = false;
        }
        else
        {
            // Progress below the bar, or a new level, means the bar wrapped, so it is set full and
            // the reset animation plays.
            if (progress < m_LevelProgressBar.value || m_OldLevel != currentLevel)
            {
                m_OldLevel = currentLevel;
                m_LevelProgressBar.value = 1.0f;

                // While the animation runs, the bar just stays full; its final
                // SetCurrentDinoProgression redraws with the latest XP.
                if (!isWaitingXpFill)
                {
                    // Coroutines started by name can only be stopped by name, so both calls use
                    // the string form.
                    StopCoroutine("WaitForFullProgress");
                    StartCoroutine("WaitForFullProgress");
                }
            }
            else
            {
                m_LevelProgressBar.value = progress;
                
                if (m_LevelLabel != null)
                {
                    m_LevelLabel.text = (currentLevel - 1).ToString();
                }
            }
        }
    }

    private IEnumerator WaitForFullProgress()
    {
        isWaitingXpFill = true;
        // Waits each frame until the delayed fill catches up with the full bar.
        while (m_FillDelayUI.CurrentFill < m_LevelProgressBar.value)
        {
            yield return 0;
        }
        
        Debug.Log("TRIGGER Level UP visual");
        // Alpha drops by m_LevelUpAlphaSpeed per frame; with 0.1 the fade takes about ten frames.
        while(m_FillDelayUI.alpha >  0f)
        {
            m_FillDelayUI.alpha -= m_LevelUpAlphaSpeed;
            yield return 0;
        }

        m_LevelTween.StopAll();
        m_LevelTween.Play("LevelUpBegin");

        while (m_FillBgDelayUI.alpha > 0f)
        {
            m_FillBgDelayUI.alpha -= m_LevelUpAlphaSpeed;
            yield return 0;
        }

        m_FillDelayUI.ForceFill(0);
        m_FillBgDelayUI.ForceFill(0);
        m_LevelProgressBar.value = 0;
        m_FillBgDelayUI.alpha = 1;
        m_FillDelayUI.alpha = 1;

        Debug.Log("TRIGGER Empty visual");
        isWaitingXpFill = false;

        // Redraws from current XP. m_OldLevel was already updated, so a same-level redraw takes
        // the plain progress branch.
        SetCurrentDinoProgression();
    }

    public void UpdateLevelLabel()
    {
        int xp = MonoSingleton<CharacterProfiles>.Instance.GetCharacterXP(MonoSingleton<PlayerProfile>.Instance.GetCurrentDino());
        int currentLevel = CharacterLevelUtil.GetCurrentLevel(MonoSingleton<PlayerProfile>.Instance.GetCurrentDino(), xp);
        if (m_LevelLabel != null)
        {
            m_LevelLabel.text = (currentLevel - 1).ToString();
        }
    }

    public void ShowLevelProgressBarGlow(bool aShow)
    {
        m_LevelProgressBarGlow.SetActive(aShow);
    }

    public void ShowIconStatusGlow(bool aShow)
    {
        m_IconStatusGlow.SetActive(aShow);
    }

    public void OnDestroy()
    {
        if (MonoSingleton<CharacterStateManager>.IsInstantiated)
        {
            MonoSingleton<CharacterStateManager>.Instance.OnNeedValueChanged -= OnStatusChanged;
        }
        // Hide also removes the experience handler, so destruction undoes all three subscriptions
        // made in Init.
        TStatusIconConfigHelper.OnStatusChanged -= OnStatusChanged;
        Hide();
    }

    public Vector3 GetBarScreenPosition()
    {
        return m_Panel.mCam.WorldToScreenPoint(m_XPAnchor.transform.position);
    }
}
