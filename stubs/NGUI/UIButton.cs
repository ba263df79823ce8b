// Stand-in for NGUI's UIButton: a clickable control with state-dependent looks (see UIButtonColor).
public class UIButton : UIButtonColor
{
}
