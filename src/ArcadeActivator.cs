/*
 * Schedules hazards and runes from a once-per-second timer that only advances while a game is
 * underway. Each ActivateTimes entry is a level-and-timer rule. On each tick the Arcade or
 * TwoPlayer checker tests its rules and calls the spawn methods. Those methods hand the work to
 * GameController or the left power-up spawner, or for doom act directly on tagged units; the
 * editor context-menu test entries reuse them.
 */
using UnityEngine;

[System.Serializable]
public class ActivateTimes
{
    public int minLvl;
    public int modLvlAmt;
    public int modLvlEquals;
    public int modTimeAmt;
    public int modTimeEquals;
    public int minTime;
    public int qty;

    /// <summary>
    /// Example: modLvlAmt 2, modLvlEquals 0, minLvl 2, modTimeAmt 10, modTimeEquals 5, minTime 20
    /// fires at level 4 on ticks 25, 35, 45, and never on odd levels. modLvlAmt and modTimeAmt must
    /// be nonzero or the modulo throws, and for non-negative counts an equals value at or above its
    /// amount never matches.
    /// </summary>
    public bool IsItTime(int timerCount)
    {
        if (GodController.level % modLvlAmt == modLvlEquals && GodController.level >= minLvl &&
            timerCount % modTimeAmt == modTimeEquals && timerCount >= minTime)
            return true;
        return false;
    }
}

public class ArcadeActivator : MonoBehaviour
{
    public GameObject FXholder;
    public AudioClip activateSound;
    /// <summary>
    /// Counts only ticks taken while GodController.UNDERWAY, so rule timings are seconds of play,
    /// not wall time.
    /// </summary>
    private int timerCount = 0;
    public ActivateTimes normalTrapTime;
    public ActivateTimes catapultTrapTime;
    public ActivateTimes poisonTrapTime;
    public ActivateTimes ampRuneTime;
    public ActivateTimes nullRuneTime;
    public ActivateTimes poisonRuneTime;
    public ActivateTimes doomTime;
    public ActivateTimes directCatapultTime;
    public ActivateTimes beaconRuneTime;

    void Start()
    {
        // First tick after five seconds, then one per second; the method is looked up by name, so
        // renaming IncrementTime requires changing this string.
        InvokeRepeating("IncrementTime", 5, 1);
    }

    void IncrementTime()
    {
        if (GodController.UNDERWAY)
        {
            timerCount++;
            if (GodController.gameType == GodController.GameType.Arcade)
                CheckForActivateArcade();
            else if (GodController.gameType == GodController.GameType.TwoPlayer)
                CheckForActivate2P();
        }
    }

    /// <summary>
    /// Two-player games only spawn amp and beacon runes, whatever the other rules say.
    /// </summary>
    void CheckForActivate2P()
    {
        if (ampRuneTime.IsItTime(timerCount))
            SpawnRune(0, Random.Range(1, ampRuneTime.qty + 1), 2, -1, 30);
        if(beaconRuneTime.IsItTime(timerCount))
            SpawnRune(6, Random.Range(1, beaconRuneTime.qty + 1), 2, -1, 30);
    }

    void CheckForActivateArcade()
    {
        if (normalTrapTime.IsItTime(timerCount))
            SpawnNormalTrap(normalTrapTime.qty);
        if (catapultTrapTime.IsItTime(timerCount))
            CatapultTrap(catapultTrapTime.qty);
        if (poisonTrapTime.IsItTime(timerCount))
            PoisonTrap(poisonTrapTime.qty);
        if (ampRuneTime.IsItTime(timerCount))
            SpawnRune(0, Random.Range(1, ampRuneTime.qty + 1), 2, -1, 30);
        if (nullRuneTime.IsItTime(timerCount))
            SpawnRune(2, Random.Range(1, nullRuneTime.qty + 1), 1, -1, 60);
        if (poisonRuneTime.IsItTime(timerCount))
            SpawnRune(1, Random.Range(1, poisonRuneTime.qty + 1), 1, -1, 60);
        if (doomTime.IsItTime(timerCount))
            DeployDoom("Enemy");
        if (directCatapultTime.IsItTime(timerCount))
            ShootCatapult(Random.Range(1, directCatapultTime.qty + 1));
    }

    //******************************************************************************
    [ContextMenu("CatapultTrap")]
    public void TestCata()
    {
        CatapultTrap(1);
    }

    public void CatapultTrap(int qty)
    {
        GameController.current.SpawnTrapCatapult(Random.Range(1, qty + 1));
    }

    //******************************************************************************
    [ContextMenu("NormalTrap")]
    public void TestNormal()
    {
        SpawnNormalTrap(1);
    }

    public void SpawnNormalTrap(int qty)
    {
        // Skipped entirely when NOTRAPS is set; the other trap types have no such check.
        if (!GodController.NOTRAPS)
            GameController.current.ActivateTraps(Random.Range(1, qty + 1));
    }

    //******************************************************************************
    [ContextMenu("ShootCatapult")]
    public void TestShootCata()
    {
        ShootCatapult(1);
    }

    public void ShootCatapult(int qty)
    {
        for (int a = 0; a < qty; a++)
            GameController.current.ActivateCatapult("Enemy", 75, Random.Range(1, 4), 50);
    }


    //******************************************************************************
    [ContextMenu("PoisonTrap")]
    public void TestPoisonTrap()
    {
        PoisonTrap(1);
    }

    public void PoisonTrap(int qty)
    {
        GameController.current.SpawnTrapPoison(Random.Range(1, qty + 1));
    }


    //******************************************************************************
    [ContextMenu("Amp Rune")]
    public void RuneAmp()
    {
        SpawnRune(0, Random.Range(1, ampRuneTime.qty + 1), 1, -1, 30);
    }
    [ContextMenu("Poison Rune")]
    public void RunePoison()
    {
        SpawnRune(1, Random.Range(1, ampRuneTime.qty + 1), 1, -1, 60);
    }
    [ContextMenu("Null Rune")]
    public void RuneNull()
    {
        SpawnRune(2, Random.Range(1, ampRuneTime.qty + 1), 1, -1, 60);
    }

    public void SpawnRune(int which, int qty, int uses, float timeramt, float lifetime)
    {
        for (int a = 0; a < qty; a++)
        {
            GameController.current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(which, -1, uses, timeramt, lifetime);
        }
    }

    //******************************************************************************
    public void DeployDoom(string fact)
    {

        GameObject[] targets;
        string myFaction = "Friendly";
        // Any fact other than "Friendly" is treated as the enemy side: the doom then hits
        // Friendly-tagged units and the effect's faction becomes "Enemy".
        if (fact == "Friendly")
        {
            targets = GameObject.FindGameObjectsWithTag("Enemy");
            GameController.current.pudm.AddEffect(-13);
        }
        else
        {
            targets = GameObject.FindGameObjectsWithTag("Friendly");
            GameController.current.pudm.AddEffect(13);
            myFaction = "Enemy";
        }
        // One effect instance is built, and the same object is handed to every target.
        BulletBonus newEffect = new BulletBonus();
        newEffect.name = "dice-doom";
        newEffect.isBoon = false;
        newEffect.lifetime = 10;
        newEffect.dieOnImpact = false;
        newEffect.targetType = 0;
        newEffect.bnsHeal = -1;
        newEffect.duration = 10;
        newEffect.overTime = true;
        newEffect.fxNum = 10;
        newEffect.colorGroup = "orange";
        newEffect.isDoom = true;
        newEffect.faction = myFaction;
        if (FXholder)
        {
            Instantiate(FXholder, Vector3.zero, Quaternion.identity);
        }
        if (activateSound)
            AudioDirector.current.PlaySoundUnlimited(activateSound);
        foreach (GameObject t in targets)
        {
            // Every unit with the target tag must carry PlayerAI, otherwise GetComponent returns
            // null and this call throws, leaving later targets unaffected.
            t.GetComponent<PlayerAI>().InfectUnit(newEffect, false);
        }
    }
}
