/// <summary>
/// One die slot: the face (decal name) it shows, or string.Empty when unused, and the bullet
/// number of that face (-1 when empty).
/// </summary>
[System.Serializable]
public class DiceCounter
{
    public string dice;
    public int diceNum;
    public int diceCategory;
}
