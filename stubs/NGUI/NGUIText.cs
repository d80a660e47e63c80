// Stand-in for NGUI's NGUIText (not available here): its text alignment.
public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
}
