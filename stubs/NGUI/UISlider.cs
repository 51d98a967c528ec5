// Stand-in for NGUI's UISlider: a progress bar that the player can drag (no input is read here).
public class UISlider : UIProgressBar
{
}
