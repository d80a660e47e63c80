// Stand-in for NGUI's UILabel (not available here): keeps the text, size and alignment shown.
public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 16;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
}
