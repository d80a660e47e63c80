// Stand-in for NGUI's UIButton (not available here). NGUI calls the scene's onClick targets (the
// scripts' Handle... methods) when the button is clicked; the host calls them directly.
public class UIButton : UIButtonColor
{
}
