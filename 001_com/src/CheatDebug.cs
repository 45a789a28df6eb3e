/*
 * Registers four sample cheats with the CheatModule singleton when the scene starts, one of each
 * kind: callback, text input, toggle and numeric value. They are spread over the Application, User
 * and Miscellaneous sections, and each handler only logs what it receives.
 */
using UnityEngine;

public class CheatDebug : SceneStarterBase
{
	protected override void Init ()
    {
        Logger.PAL.Info("PAL :: CheatDebug :: Creating Cheats");

        BelmeZa.MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Application, CheatCallback.Create("Application - CheatCallback", OnCheatCallback));

        // "10", true, and 50f and 100f are handed to the cheat factories exactly as written.
        BelmeZa.MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.User, CheatInput.Create("User CheatInput", OnCheatInput, "10"));

        BelmeZa.MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.Miscellaneous, CheatToggle.Create("Miscellaneous CheatToggle", OnCheatToggle, true));

        // The first argument decides the section, so this cheat goes under User whatever its label
        // says.
        BelmeZa.MonoSingleton<CheatModule>.Instance.AddCheat(ECheatSection.User, CheatNumericValue.Create("Application CheatNumericValue", OnCheatNumericValue, 50f, 100f));
    }

    private void OnCheatCallback()
    {
        Logger.PAL.Info("PAL :: Cheat activated :: OnCheatCallback");
    }

    private void OnCheatInput(string a_Value)
    {
        Logger.PAL.Info("PAL :: Cheat activated :: OnCheatInput :: a_Value=" + a_Value);
    }

    private void OnCheatToggle(bool a_Value)
    {
        Logger.PAL.Info("PAL :: Cheat activated :: OnCheatToggle :: a_Value=" + a_Value);
    }

    private void OnCheatNumericValue(float a_Value)
    {
        Logger.PAL.Info("PAL :: Cheat activated :: OnCheatNumericValue :: a_Value=" + a_Value);
    }
}
