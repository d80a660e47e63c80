/*
 * Coordinates three dice: it rolls the texture each die face shows, records which bullet each die
 * has selected and looks for colour matches across the dice. DiceController calls RollForDecal as
 * faces turn and SetSideDecal when a face is chosen or cleared. A non-empty selection runs
 * HasMatchingDice, which colours the dice's bullets and can ask PowerUpMasterControl for a
 * power-up. FireBullet reads the die's recorded bullet stats, launches the bullet toward the touch
 * end point and then clears that die's record.
 */
using UnityEngine;

public class DiceMasterControl : MonoBehaviour {

    public string faction = "Friendly";
    public GameObject gameController;
    private GameController gc;
    public GameObject powerupController;
    private PowerUpMasterControl puc;
    public enum DiceMode
    {
        Normal, Yellows, Blues, Greens, Reds, BuffsOnly, Explosions, Reapers, Mining, NoYellows, Dynamite
    }
    public DiceMode diceMode = DiceMode.Normal;
    public GameObject dice1GameObj;
    public GameObject dice2GameObj;
    public GameObject dice3GameObj;
    private Vector3 bulletLastPosition;
    public bool firingBullet = false;
    public DiceCounter[] diceCounter;
    private DiceController d1c;
    private DiceController d2c;
    private DiceController d3c;

    public AudioClip[] selectSound;
    /// <summary>
    /// Decal tables hold indices into gc.decalsList for each colour group, and repeated entries
    /// weight the draw; for example BlueDice gives 1 in three of five draws and 5 in two.
    /// </summary>
    private int[] BlueDice = { 1, 5, 1, 5, 1};
    private int[] OrangeDice = { 2, 8, 10, 0, 6 };
    private int[] GreenDice = { 3, 9, 11, 3, 9, 11, 12 };
    private int[] YellowDice = { 4, 7 };
    /// <summary>
    /// Last colour group rolled for each die, indexed by die number, so a die never gets the same
    /// group twice in a row; -1 means none yet.
    /// </summary>
    private int[] lastColor = { -1, -1, -1, -1 };
    private int[] noYellowDice = { 0, 1, 2, 3, 5, 6, 8, 9, 10, 11, 12 };
    
    // Use this for initialization
    void Awake ()
    {
        // gc is fetched in Awake, which Unity runs before Start, because RollForDecal reads
        // gc.decalsList.
        gc = gameController.GetComponent<GameController>();
    }
    
    void Start()
    {
        puc = powerupController.GetComponent<PowerUpMasterControl>();

        d1c = dice1GameObj.GetComponent<DiceController>();
        d2c = dice2GameObj.GetComponent<DiceController>();
        d3c = dice3GameObj.GetComponent<DiceController>();
        diceCounter = new DiceCounter[3];
        InitDice();

        // Mode overrides: two-player games with diceType 1 roll only yellows, and a mining battle
        // switches to Mining, which wins because it is applied last.
        if (GodController.diceType == 1 && GodController.gameType == GodController.GameType.TwoPlayer)
        {
            diceMode = DiceMode.Yellows;
        }

        if (GodController.battleType == GodController.BattleType.Mining)
        {
            diceMode = DiceMode.Mining;
        }
    }

    public Texture RollForDecal(int side)
    {
        // Integer Random.Range excludes the max, so groups are 0 to 3, which the switch below maps
        // to the blue, orange, green and yellow tables.
        int color = Random.Range(0, 4);
        int rider = -1;
        bool doubleDipDetected = false;

        //no more double dips allowed!
        while (!doubleDipDetected)
        {
            // Rerolls until the group differs from this die's last one, then records it; the
            // Mining remap below comes after this check.
            if (color == lastColor[side])
            {
                color = Random.Range(0, 4);
            }
            else
            {
                doubleDipDetected = true;
                lastColor[side] = color;
            }
        }
        
        //special case for Buffs only diceMode
        if (diceMode == DiceMode.BuffsOnly)
        {
            // BuffsOnly maps orange and yellow to blue, leaving only the blue and green tables.
            if (color == 1 || color == 3)
            {
                color = 0;
            }
        } 
        else if (diceMode == DiceMode.Mining)
        {
            // Mining replaces the blue table field, so from then on blue picks give decal 13 nine
            // times in ten and 14 once; it also flips a coin between the yellow and blue tables.
            BlueDice = new int[] {13, 13, 13, 13, 13, 13, 13, 13, 13, 14};
            color = Random.Range(0, 2);
            if (color == 0)
            {
                color = 3;
            }
            else
            {
                color = 0;
            }
        }

        switch(color)
        {
            case 0: rider = BlueDice[Random.Range(0, BlueDice.Length)]; break;
            case 1: rider = OrangeDice[Random.Range(0, OrangeDice.Length)]; break;
            case 2: rider = GreenDice[Random.Range(0, GreenDice.Length)]; break;
            case 3: rider = YellowDice[Random.Range(0, YellowDice.Length)]; break;
            default: break;
        }

        // Single-table modes then throw away the rolled group's pick. Explosions and Reapers
        // always use the first and second yellow entries, and Dynamite always uses decal 14.
        if (diceMode == DiceMode.Yellows)
        {
            rider = YellowDice[Random.Range(0, YellowDice.Length)];
        }
        else if (diceMode == DiceMode.Blues)
        {
            rider = BlueDice[Random.Range(0, BlueDice.Length)];
        }
        else if (diceMode == DiceMode.Greens)
        {
            rider = GreenDice[Random.Range(0, GreenDice.Length)];
        }
        else if (diceMode == DiceMode.Reds)
        {
            rider = OrangeDice[Random.Range(0, OrangeDice.Length)];
        }
        else if (diceMode == DiceMode.NoYellows)
        {
            rider = noYellowDice[Random.Range(0, noYellowDice.Length)];
        }
        else if (diceMode == DiceMode.Explosions)
        {
            rider = YellowDice[0];
        }
        else if (diceMode == DiceMode.Dynamite)
        {
            rider = 14;
        }
        else if (diceMode == DiceMode.Reapers)
        {
            rider = YellowDice[1];
        }

        Texture retVal = gc.decalsList[rider];

        // If the result has the same name as the decal recorded as selected on this die, it rolls
        // again recursively.
        if (GetSideDecal(side) == retVal.name)
        {
            retVal = RollForDecal(side);
        }

        return retVal;
    }

    public string GetSideDecal(int side)
    {
        // Sides are 1-based; the diceCounter index is side - 1.
        return diceCounter[side-1].dice;
    }

    public int GetSideDecalNum(int side)
    {
        return diceCounter[side - 1].diceNum;
    }

    public void SetSideDecal(int side, string val)
    {
        // An empty value clears the die's record, as happens on a spin or after firing, and skips
        // the match check; WhichBullet gives -1 for it.
        diceCounter[side - 1].dice = val;
        diceCounter[side - 1].diceNum = WhichBullet(val);
        if (val != string.Empty)
        {
            HasMatchingDice(side);
        }
    }

    private void HasMatchingDice(int side)
    {
        int matches = 0;
        Color bonusColor = Color.yellow;
        string diceColor = "-1";
        int maxMatch = 0;
        string newPowerup = string.Empty;

        // Dice 1 and 2 act as anchors, which covers every pair among three dice; for each anchor
        // it counts the dice 1 to 3 sharing its colour group, the anchor included.
        for (int i = 1; i < 3; i++)
        {
            matches = 0;
            //get the number of the bullet in the GodController.BulletStats
            int bulletNum = GetSideDecalNum(i);
            if (bulletNum != -1)
            {
                //get the color of that die
                diceColor = GodController.BulletStats[bulletNum].colorGroup;

                for (int j = 1; j < 4 && diceColor != string.Empty; j++)
                {
                    bulletNum = GetSideDecalNum(j);
                    if (bulletNum != -1 && GodController.BulletStats[bulletNum].colorGroup == diceColor)
                    {
                        matches++;
                    }
                }
                //if matches > 1 then change to comet that matches, and display
                if (matches > 1)
                {
                    // Two matches tint yellow and three magenta; matching dice get that colour and
                    // the match count, others white with 1, so groups A, A, B give dice 1 and 2
                    // yellow with 2 and die 3 white.
                    if (matches == 3)
                    {
                        bonusColor = Color.magenta;
                    }
                    else
                    {
                        bonusColor = Color.yellow;
                    }

                    for (int j = 1; j < 4 && diceColor != string.Empty; j++)
                    {
                        bulletNum = GetSideDecalNum(j);
                        if (bulletNum != -1)
                        {
                            if (GodController.BulletStats[bulletNum].colorGroup == diceColor)
                            {
                                SendBonusInfo(j, bonusColor, matches);
                            }
                            else
                            {
                                SendBonusInfo(j, Color.white, 1);
                            }
                            newPowerup = diceColor;
                        }
                    }

                    if (matches > maxMatch)
                    {
                        maxMatch = matches;
                    }
                    
                    //also alert for tutorial window
                    if (GodController.gameType == GodController.GameType.Tutorial)
                    {
                        GameController.current.TutorialHasMatched();
                    }
                }
            }
        }

        // A power-up is rolled only when the die just set is in the matched group. Sound index
        // maxMatch - 2 gives 0 for a pair and 1 for three, and every other selection plays sound
        // 0.
        if (maxMatch > 1 && GodController.BulletStats[GetSideDecalNum(side)].colorGroup == newPowerup)
        {
            puc.RollForPowerUp(maxMatch);
            AudioDirector.current.PlaySoundUnlimited(selectSound[maxMatch-2]);
        }
        else
        {
            AudioDirector.current.PlaySoundUnlimited(selectSound[0]);
        }
    }

    private void SendBonusInfo(int side, Color bonusColor, int matches)
    {
        switch (side)
        {
            case 1: d1c.SetMatchBonus(matches, bonusColor); break;
            case 2: d2c.SetMatchBonus(matches, bonusColor); break;
            case 3: d3c.SetMatchBonus(matches, bonusColor); break;
            default: break;
        }
    }
    
    private int WhichBullet(string val)
    {
        // Linear search by name over the first maxBulletArrayLength entries, with -1 when nothing
        // matches.
        for (int i = 0; i < GodController.maxBulletArrayLength; i++)
        {
            if (GodController.BulletStats[i].name == val)
            {
                return i;
            }
        }
        return -1;
    }

    public void SetFiringBullet(bool val)
    {
        firingBullet = val;
    }
	
    public void FireBullet(GameObject cb, TouchVector tv)
    {
        if (cb != null)
        {
            BulletCommand bc = cb.GetComponent<BulletCommand>();

            // The die number LockDie returns picks the 1-based record whose bullet stats are sent.
            int die = bc.LockDie();
            
            // The touch end becomes a world point on z = 0, and the force is the vector from the
            // bullet to that point scaled by the bullet speed, so farther targets push harder.
            Vector3 endVect = Camera.main.ScreenToWorldPoint(tv.touchEnd);

            endVect.z = 0;
            
            // Stats are sent before SetSideDecal clears the record, because GetSideDecalNum
            // returns -1 afterwards.
            bc.SendBulletStats(GodController.BulletStats[GetSideDecalNum(die)], faction);

            cb.GetComponent<Rigidbody>().AddForce((endVect - cb.transform.position)*bc.GetSpeed());
            
            SetSideDecal(die,string.Empty);

            if (die == 1)
            {
                d1c.ChangeAnimState(1);
            }
            if (die == 2)
            {
                d2c.ChangeAnimState(1);
            }
            if (die == 3)
            {
                d3c.ChangeAnimState(1);
            }

        }
        // Cleared even when cb is null.
        firingBullet = false;
    }

    public int WhichDieUsed()
    {
        // First die, in order 1 to 3, with a recorded decal, or -1 when none has one.
        if (diceCounter[0].dice != string.Empty){ return 1; }
        if (diceCounter[1].dice != string.Empty){ return 2; }
        if (diceCounter[2].dice != string.Empty){ return 3; }
        return -1;
    }

    private void InitDice()
    {
        // An empty name and -1 number are the no-selection state that the match check and
        // WhichDieUsed test for.
        diceCounter[0] = new DiceCounter {dice = string.Empty, diceNum = -1, diceCategory = -1 };
        diceCounter[1] = new DiceCounter {dice = string.Empty, diceNum = -1, diceCategory = -1 };
        diceCounter[2] = new DiceCounter {dice = string.Empty, diceNum = -1, diceCategory = -1 };
    }
    
}
