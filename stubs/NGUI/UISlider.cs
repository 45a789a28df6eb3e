// Stand-in for NGUI's UISlider: a progress bar whose value the player sets.
public class UISlider : UIProgressBar
{
}
