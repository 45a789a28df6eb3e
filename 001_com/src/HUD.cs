/*
 * Screen whose create button asks GameplayManager to create spheres.
 */
using BelmeZa;

public class HUD : UIScreen
{
    public void Quit_OnClick()
    {

    }
    
    public void Create_OnClick()
    {
        MonoSingleton<GameplayManager>.Instance.CreateSpheres();
    }
}
