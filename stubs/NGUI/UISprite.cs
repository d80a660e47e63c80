// Stand-in for NGUI's UISprite (not available here): keeps the name of the atlas sprite shown.
public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}
