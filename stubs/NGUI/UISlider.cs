// Stand-in for NGUI's UISlider: a progress bar that the user drags (see UIProgressBar).
public class UISlider : UIProgressBar
{
}
