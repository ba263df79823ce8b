// Stand-in for NGUI's UISlider: a progress bar the user drags (headless: nobody drags, the value
// is what the code sets).
public class UISlider : UIProgressBar
{
}
