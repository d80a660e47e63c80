/*
 * Runs one battle scene: Start reads the static settings on GodController to choose the
 * background, boulders, tower stats and enemy ballista timing for arcade, campaign, two-player or
 * tutorial play, and Awake publishes the instance as the static current for other scripts. Each
 * frame Update drains the touch slots of NRinput, and FireRayCheckUp raycasts each press to hand
 * it to spell balls, dice, skills, power-ups, traps or menus. Public helpers apply ballista,
 * repair, champion and catapult effects to one column tower per side or to all three. GameCheck
 * counts standing towers and schedules the mode's end method, while InvokeRepeating timers drive
 * skill cooldowns, the two-player clock, mining time and the per-minute escalation.
 * TutorialStartup is a step machine keyed by level and GodController.tutorialState, advanced by
 * Next presses, timers and tutorial hooks in the input handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SceneManagement;

/// <summary>
/// Awake stores this instance in the static current and OnDestroy clears it, so code here such as
/// DeployDoom and the rune steps reach the battle through GameController.current; if two instances
/// existed in one scene, the later Awake would win.
/// </summary>
public class GameController : MonoBehaviour {

    public Sprite[] powerUpSprites;

    /// <summary>
    /// Set to this in Awake and back to null in OnDestroy, so it only points at a controller while
    /// a battle scene is loaded.
    /// </summary>
    public static GameController current;

    public GameObject LevelText;
    public GameObject pauseMenu;
    public GameObject HomeCastle;
    public GameObject EnemyCastle;
    /// <summary>
    /// Boulder prefabs, indexed by RezBoulder's which argument; InitBoulder's random type is 0 or
    /// 1, and on a one-in-twenty roll 0 to 4, so up to five entries can be asked for.
    /// </summary>
    public GameObject[] boulder;
    /// <summary>
    /// Spawn point per lane, indexed 0 to 2 by RezBoulder; in two-player mode each spawn lowers the
    /// stored element's y by 0.6, and because the array element itself is written, the shift stays
    /// for later spawns in that lane.
    /// </summary>
    public Vector3[] boulderPositions;
    public Texture[] decalsList;

    /// <summary>
    /// Touch buffer created in Start; Update scans 15 entries of its tList and reads touchCount,
    /// and the tutorial writes scripted entries into the same slots to replay taps and swipes.
    /// </summary>
    private NRinput NRi;
    public GameObject friendTower1;
    public GameObject friendTower2;
    public GameObject friendTower3;

    public GameObject enemyTower1;
    public GameObject enemyTower2;
    public GameObject enemyTower3;
    /// <summary>
    /// Shooters for the three enemy columns, indexed 0 to 2 by FireAllEnemyBullets and by tower
    /// number minus one in FireSingleEnemyBullet; LevelStartup and CampaignStartup configure every
    /// entry.
    /// </summary>
    public GameObject[] enemyBallistas;

    public GameObject powerUpSpawnerL;

    public GameObject countdownTimer;

    public GameObject diceControl;
    /// <summary>
    /// Player dice controller, fetched from diceControl in Start before TutorialStartup or the
    /// first Update can use it; HideDice, the tutorial steps and FireRayCheckUp all read it.
    /// </summary>
    private DiceMasterControl dmc;
    public GameObject enemyDiceControl;
    /// <summary>
    /// Opponent dice controller, assigned only in Start's two-player branch; FireRayCheckUp uses it
    /// only when a spell ball's faction differs from dmc's in two-player mode.
    /// </summary>
    private DiceMasterControl edmc;
    public GameObject powerupControl;
    /// <summary>
    /// Start overwrites this with the component on powerupControl, replacing any reference set in
    /// the Inspector.
    /// </summary>
    public PowerUpMasterControl pumc;
    public GameObject enemyPowerupControl;
    /// <summary>
    /// Opponent power-up controller, assigned only for two-player games; FireRayCheckUp reads its
    /// four buttons only in that mode.
    /// </summary>
    public PowerUpMasterControl epumc;
    /// <summary>
    /// Skill bars for the player (fsmc) and the opponent (esmc), set in the Inspector; SkillCool
    /// tolerates null, but FireRayCheckUp's skill and column handlers and Start's boss and
    /// SkillsAlive checks use fsmc directly.
    /// </summary>
    public SkillMasterControl fsmc;
    public SkillMasterControl esmc;

    public Backgrounds background;

    private PauseMenu pauseInstance;
    /// <summary>
    /// True while a pause menu is open; it keeps Update reading input when the game is not underway
    /// and stops Shake from moving the camera. The settings button and OnApplicationPause set it,
    /// ResumeGame clears it.
    /// </summary>
    private bool inMenu;

    /// <summary>
    /// Passed to GodController.CheckBulletCount on each periodic Update check to gate
    /// FireSingleEnemyBullet; LevelStartup and CampaignStartup compute it, and mining sets it to
    /// 999.
    /// </summary>
    private int counterattack;

    public TextMesh magReader;

    public GameObject settingsButtonRef;
    public GameObject tutorialArrowRef;
    public GameObject tutorialPopup;
    /// <summary>
    /// The popup for the current tutorial step; created in a level's first step, or again where a
    /// step destroyed it, and then read by later steps of the same scene load without a null check.
    /// </summary>
    private GameObject tutorialWindowRef;
    TouchVector tvnull;

    public ObjectPooler deathFXManager;

    /// <summary>
    /// Each entry and the TextMesh on its parent get the same clock text in ShowTime, so every
    /// entry needs a parent carrying a TextMesh.
    /// </summary>
    public TextMesh[] timeKeeper;

    // 2 Player
    private bool launchedEnd;
    public PowerUpDisplayManager pudm;
    public Sprite[] hitPoints;
    public Sprite[] enemyHitPoints;
    public Sprite[] towerHitPoints;
    /// <summary>
    /// Length of the debug ray drawn in FireRayCheckUp; it does not limit the physics raycast.
    /// </summary>
    private float distance = 25.0f;

    /// <summary>
    /// Seconds accumulated since the last periodic check in Update; set back to zero when a check
    /// runs, so time past the threshold is dropped.
    /// </summary>
    private float intervalTimer;
    /// <summary>
    /// Threshold for the current frame: interval, or that frame's deltaTime when it is larger.
    /// </summary>
    private float usedInterval;

    /// <summary>
    /// Latches for GameCheck: the lose or win branch runs its end-of-match setup only while its
    /// flag is still true and then clears it; EndMatchArcade reads HomeAlive to choose between
    /// retry and victory.
    /// </summary>
    public bool HomeAlive = true;
    public bool EnemyAlive = true;

    public GameObject redGold;
    public GameObject blueGold;

    public TextMesh stopwatch;
    /// <summary>
    /// Counts seconds of campaign play in steps of 5, one step per GameCheckAI call.
    /// </summary>
    private int AItimer;

    public GameObject towerExplosion;
    /// <summary>
    /// One modifier per column, indexes 0 to 2, set by ActivateColumnModifiers.
    /// </summary>
    public ColumnModifier[] colModifiers;
    /// <summary>
    /// Six casualty displays; Start's campaign branch always shows indexes 0 to 2 and shows 3 to 5
    /// only for columns that have enemies, and ShowCasualty takes a 1-based number.
    /// </summary>
    public CasualtyDisplay[] casualtyText;
    /// <summary>
    /// The countdown object shown before a match ends; several paths create it only when it is
    /// null, IncreaseEverything returns early while it exists, and MineWatch blanks its text
    /// meanwhile.
    /// </summary>
    public GameObject timer;
    /// <summary>
    /// Shown or hidden through SetArmyBlocker, which tolerates it being unassigned.
    /// </summary>
    public GameObject armyBlocker;

    /// <summary>
    /// Time of the last tutorial Next press; presses within 0.3 seconds of it are ignored.
    /// </summary>
    private float lastTutSkipTime;

    /// <summary>
    /// In the tutorial, false blocks real touches on spell balls, dice and power-up buttons;
    /// scripted touches marked special still go through.
    /// </summary>
    private bool canTouch = true;

    /// <summary>
    /// Whole minutes left on the two-player clock as last seen by DecreaseTimer; starting at 999
    /// makes the first tick always record the real value.
    /// </summary>
    private int minutesLeft = 999;
    /// <summary>
    /// Minimum seconds between the periodic checks in Update.
    /// </summary>
    private float interval = 0.6f; //By default

    // mining
    public int mineTimer = 60;

    /// <summary>
    /// Rocks left to break; KillMine ends the mining battle when it reaches exactly zero.
    /// </summary>
    public int minesLeft = 25;

    /// <summary>
    /// Seconds counted by SkillCool while the game is underway, passed to both skill bars and used
    /// for the 5-second AI and 60-second escalation cadences.
    /// </summary>
    public int cooldownClock;
    // 2 Player

    private float duration = 1f;
    /// <summary>
    /// Largest camera offset in world units on each axis for Shake; the duration field above is
    /// overwritten by Shake before each use, 1 second for a big shake and 0.2 for a small one.
    /// </summary>
    private float magnitude = 0.1f;

    // PUBLIC METHODS

    // ActivateBallistas()
    //
    // Spawns up to 3 ballistas, based on user input.
    public void ActivateBallistas(float lifetime, string faction, int which) {
        // Outside campaigns strength comes from buffLevel: damage is buffLevel + 50 and crit is
        // 20% of it truncated, so buffLevel 12 gives 62 and 2. The enemy side always uses these
        // values.
        int dmg = GodController.buffLevel + 50;
        int crit = (int)(GodController.buffLevel * 0.20f);

        // Any faction other than "Friendly" is treated as the enemy. In a campaign the friendly
        // side instead uses siege + 50 and 40% of siege, so siege 10 gives 60 and 4.
        if (faction == "Friendly") {

            if (GodController.gameType == GodController.GameType.Campaign) {
                dmg = OverWorldDataLoader.camp.adventure.tempArmy.siege + 50;
                crit = (int)(OverWorldDataLoader.camp.adventure.tempArmy.siege * 0.4f);
            }

            // which picks one column tower, 1 to 3, or all of them with 99; other values change
            // nothing. Unity's bool test on the tower skips any destroyed tower.
            if (friendTower1) {
                if ((which == 1) || (which == 99)) {
                    friendTower1.GetComponent<TowerAI>().RezBallisa(lifetime, dmg, crit);
                }
            }
            if (friendTower2) {
                if ((which == 2) || (which == 99)) {
                    friendTower2.GetComponent<TowerAI>().RezBallisa(lifetime, dmg, crit);
                }
            }
            if (friendTower3) {
                if ((which == 3) || (which == 99)) {
                    friendTower3.GetComponent<TowerAI>().RezBallisa(lifetime, dmg, crit);
                }
            }
        } else { // Enemy

            if (enemyTower1) {
                if ((which == 1) || (which == 99)) {
                    enemyTower1.GetComponent<TowerAI>().RezBallisa(lifetime, dmg, crit);
                }
            }
            if (enemyTower2) {
                if ((which == 2) || (which == 99)) {
                    enemyTower2.GetComponent<TowerAI>().RezBallisa(lifetime, dmg, crit);
                }
            }
            if (enemyTower3) {
                if ((which == 3) || (which == 99)) {
                    enemyTower3.GetComponent<TowerAI>().RezBallisa(lifetime, dmg, crit);
                }
            }
        }
    }

    // ActivateTraps()
    //
    // Spawns up to 3 traps, on random enemy units.
    public void ActivateTraps(int numTraps) {
        // Mining battles get no traps. Each loop pass asks the spawner for one trap with default
        // arguments, so zero or a negative count spawns none.
        if (GodController.battleType == GodController.BattleType.Mining) {
            return;
        }
        for (int i = 0; i < numTraps; i++) {
            powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap();
        }
    }

    // SpawnTrapCoin()
    //
    // Spawns coins at random locations around the battlefield.
    public void SpawnTrapCoin(int numTraps) {

        // Unlike ActivateTraps there is no mining check here; each pass spawns one coin through
        // pumc.
        for (int i = 0; i < numTraps; i++) {
            pumc.SpawnCoin();
        }
    }

    // SpawnTrapCatapult()
    //
    // Spawns catapults at random locations around the battlefield.
    public void SpawnTrapCatapult(int numTraps) {

        for (int i = 0; i < numTraps; i++) {
            // Same first three arguments as CreateTraps' call, plus a fourth argument of 1;
            // SpawnTrapPoison passes 2 in that place. Tutorial level 8 uses this to spawn eight at
            // once.
            powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(-1, -1, -1, 1);
        }
    }

    // SpawnTrapPoison()
    //
    // Spawns poison traps at random locations around the battlefield.
    public void SpawnTrapPoison(int numTraps) {

        // Same loop as SpawnTrapCatapult, differing only in the fourth argument, 2.
        for (int i = 0; i < numTraps; i++) {
            powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(-1, -1, -1, 2);
        }
    }

    // ActivateTowerRepair()
    //
    // Activates towers to regenerate health as if they were rezzed by ballistas.
    public void ActivateTowerRepair(string faction, int which) {

        // Each selected tower is repaired and then given a five-second ballista. Only the friendly
        // campaign side scales it from siege: damage siege + 50 and crit 20% of siege, so siege 10
        // gives 60 and 2, half the crit share ActivateBallistas uses; every other case uses 50
        // damage and no crit.
        if (faction == "Friendly") {
            if (friendTower1) {
                if ((which == 1) || (which == 99)) {
                    friendTower1.GetComponent<TowerAI>().RepairTower();
                    if (GodController.gameType == GodController.GameType.Campaign) {
                        friendTower1.GetComponent<TowerAI>().RezBallisa(5f, OverWorldDataLoader.camp.adventure.tempArmy.siege + 50, (int)(OverWorldDataLoader.camp.adventure.tempArmy.siege * 0.2f));
                    } else {
                        friendTower1.GetComponent<TowerAI>().RezBallisa(5f, 50, 0);
                    }
                }
            }
            if (friendTower2) {
                if ((which == 2) || (which == 99)) {
                    friendTower2.GetComponent<TowerAI>().RepairTower();
                    if (GodController.gameType == GodController.GameType.Campaign) {
                        friendTower2.GetComponent<TowerAI>().RezBallisa(5f, OverWorldDataLoader.camp.adventure.tempArmy.siege + 50, (int)(OverWorldDataLoader.camp.adventure.tempArmy.siege * 0.2f));
                    } else {
                        friendTower2.GetComponent<TowerAI>().RezBallisa(5f, 50, 0);
                    }
                }
            }
            if (friendTower3) {
                if ((which == 3) || (which == 99)) {
                    friendTower3.GetComponent<TowerAI>().RepairTower();
                    if (GodController.gameType == GodController.GameType.Campaign) {
                        friendTower3.GetComponent<TowerAI>().RezBallisa(5f, OverWorldDataLoader.camp.adventure.tempArmy.siege + 50, (int)(OverWorldDataLoader.camp.adventure.tempArmy.siege * 0.2f));
                    } else {
                        friendTower3.GetComponent<TowerAI>().RezBallisa(5f, 50, 0);
                    }
                }
            }
        } else { // Enemy

            // The enemy side ignores game type and always gets 50 damage with no crit.
            if (enemyTower1) {
                if ((which == 1) || (which == 99)) {
                    enemyTower1.GetComponent<TowerAI>().RepairTower();
                    enemyTower1.GetComponent<TowerAI>().RezBallisa(5f, 50, 0);
                }
            }
            if (enemyTower2) {
                if ((which == 2) || (which == 99)) {
                    enemyTower2.GetComponent<TowerAI>().RepairTower();
                    enemyTower2.GetComponent<TowerAI>().RezBallisa(5f, 50, 0);
                }
            }
            if (enemyTower3) {
                if ((which == 3) || (which == 99)) {
                    enemyTower3.GetComponent<TowerAI>().RepairTower();
                    enemyTower3.GetComponent<TowerAI>().RezBallisa(5f, 50, 0);
                }
            }
        }
    }

    // SetNextChampion()
    //
    // Sets the next spawn to be a champion.
    public void SetNextChampion(string faction, int which) {

        // Marks the next spawn of each selected tower as a champion; which 1 to 3 picks a column
        // and 99 all three, and any faction but "Friendly" means the enemy.
        if (faction == "Friendly") {
            if (friendTower1) {
                if ((which == 1) || (which == 99)) {
                    friendTower1.GetComponent<TowerAI>().SetNextSpawnChampion(true);
                }
            }
            if (friendTower2) {
                if ((which == 2) || (which == 99)) {
                    friendTower2.GetComponent<TowerAI>().SetNextSpawnChampion(true);
                }
            }
            if (friendTower3) {
                if ((which == 3) || (which == 99)) {
                    friendTower3.GetComponent<TowerAI>().SetNextSpawnChampion(true);
                }
            }
        } else {// Enemy
            if (enemyTower1) {
                if ((which == 1) || (which == 99)) {
                    enemyTower1.GetComponent<TowerAI>().SetNextSpawnChampion(true);
                }
            }
            if (enemyTower2) {
                if ((which == 2) || (which == 99)) {
                    enemyTower2.GetComponent<TowerAI>().SetNextSpawnChampion(true);
                }
            }
            if (enemyTower3) {
                if ((which == 3) || (which == 99)) {
                    enemyTower3.GetComponent<TowerAI>().SetNextSpawnChampion(true);
                }
            }
        }
    }

    // SetChampionSpawnRate()
    //
    // Sets champion rate to spawn one at a time.
    public void SetChampionSpawnRate(bool active, string faction, int which) {

        // which is 1-3, whichever column was selected
        if (faction == "Friendly") {
            // active is passed straight to SetChampionsOnly, so false undoes an earlier true; 99
            // also works here and reaches every standing tower of the side.
            if (friendTower1) {
                if ((which == 1) || (which == 99)) {
                    friendTower1.GetComponent<TowerAI>().SetChampionsOnly(active);
                }
            }
            if (friendTower2) {
                if ((which == 2) || (which == 99)) {
                    friendTower2.GetComponent<TowerAI>().SetChampionsOnly(active);
                }
            }
            if (friendTower3) {
                if ((which == 3) || (which == 99)) {
                    friendTower3.GetComponent<TowerAI>().SetChampionsOnly(active);
                }
            }
        } else {// Enemy
            if (enemyTower1) {
                if ((which == 1) || (which == 99)) {
                    enemyTower1.GetComponent<TowerAI>().SetChampionsOnly(active);
                }
            }
            if (enemyTower2) {
                if ((which == 2) || (which == 99)) {
                    enemyTower2.GetComponent<TowerAI>().SetChampionsOnly(active);
                }
            }
            if (enemyTower3) {
                if ((which == 3) || (which == 99)) {
                    enemyTower3.GetComponent<TowerAI>().SetChampionsOnly(active);
                }
            }
        }
    }

    // RezBallistas()
    //
    // Rez ballistas with stats.
    public void RezBallistas(float life, int dmg, int crit, string faction, int which) {

        // Here only the exact string "Enemy" selects enemy towers; every other value goes to the
        // friendly side, the opposite default from the other faction helpers.
        // ActivateEnemyBallistas calls this with "Enemy" and 99.
        if (faction == "Enemy") {
            if (enemyTower1) {
                if ((which == 1) || (which == 99)) {
                    enemyTower1.GetComponent<TowerAI>().RezBallisa(life, dmg, crit);
                }
            }
            if (enemyTower2) {
                if ((which == 2) || (which == 99)) {
                    enemyTower2.GetComponent<TowerAI>().RezBallisa(life, dmg, crit);
                }
            }
            if (enemyTower3) {
                if ((which == 3) || (which == 99)) {
                    enemyTower3.GetComponent<TowerAI>().RezBallisa(life, dmg, crit);
                }
            }
        } else {
            if (friendTower1) {
                if ((which == 1) || (which == 99)) {
                    friendTower1.GetComponent<TowerAI>().RezBallisa(life, dmg, crit);
                }
            }
            if (friendTower2) {
                if ((which == 2) || (which == 99)) {
                    friendTower2.GetComponent<TowerAI>().RezBallisa(life, dmg, crit);
                }
            }
            if (friendTower3) {
                if ((which == 3) || (which == 99)) {
                    friendTower3.GetComponent<TowerAI>().RezBallisa(life, dmg, crit);
                }
            }
        }
    }

    // ActivateCatapult()
    //
    // FireCatapult's column towers if # of living towers > 1.
    public void ActivateCatapult(string faction) {

        // dmg is soldierLevel times 50 and mindmg is 50, so soldierLevel 4 gives 200 and 50. Above
        // level 7 dmg stays at 700 while mindmg becomes (soldierLevel - 6) times 50, so level 9
        // gives 700 and 150.
        int dmg = GodController.soldierLevel * 50;
        int mindmg = 50;

        if (GodController.soldierLevel > 7) {
            dmg = 700;
            mindmg = (GodController.soldierLevel - 6) * 50;
        }

        // A friendly campaign catapult takes both values from siege instead: siege 6 gives dmg 300
        // and mindmg 56. Every column is targeted through 99.
        if ((GodController.gameType == GodController.GameType.Campaign) && (faction == "Friendly")) {
            dmg = OverWorldDataLoader.camp.adventure.tempArmy.siege * 50;
            mindmg = 50 + OverWorldDataLoader.camp.adventure.tempArmy.siege;
        }
        ActivateCatapult(faction, dmg, 99, mindmg);

    }

    // ActivateTrapCatapult()
    //
    // Used only by Traps - auto fires enemy catapult
    public void ActivateTrapCatapult() {
        // Fixed stats for trap-triggered shots from all enemy towers, independent of any level.
        ActivateCatapult("Enemy", 100, 99, 50);
    }

    // ActivateTrapPoison()
    //
    // Used only by Traps - poisons the enemy
    public void ActivateTrapPoison() {
        pumc.ActivatePoison(-10f, 7f, "Enemy", true);
    }

    // ActivateCatapult()
    //
    // FireCatapult's column towers if # of living towers > 1.
    public void ActivateCatapult(string faction, int dmg, int which, int mindmg) {

        // num is always 0 when passed to FireCatapult. Nothing fires unless GodController.UNDERWAY
        // is set, so calls made before the battle starts or after it stops are dropped.
        int num = 0;

        if (GodController.UNDERWAY) {
            if (faction == "Friendly") {
                // A friendly column fires only when both its own tower and the enemy tower facing
                // it still stand; the enemy branch below only needs its own tower.
                if (friendTower1 && enemyTower1) {
                    if ((which == 1) || (which == 99)) {
                        friendTower1.GetComponent<TowerAI>().FireCatapult(dmg, num, mindmg);
                    }
                }
                if (friendTower2 && enemyTower2) {
                    if ((which == 2) || (which == 99)) {
                        friendTower2.GetComponent<TowerAI>().FireCatapult(dmg, num, mindmg);
                    }
                }
                if (friendTower3 && enemyTower3) {
                    if ((which == 3) || (which == 99)) {
                        friendTower3.GetComponent<TowerAI>().FireCatapult(dmg, num, mindmg);
                    }
                }
            } else {
                if (enemyTower1 && enemyTower1) {
                    if ((which == 1) || (which == 99)) {
                        enemyTower1.GetComponent<TowerAI>().FireCatapult(dmg, num, mindmg);
                    }
                }
                if (enemyTower2 && enemyTower2) {
                    if ((which == 2) || (which == 99)) {
                        enemyTower2.GetComponent<TowerAI>().FireCatapult(dmg, num, mindmg);
                    }
                }
                if (enemyTower3 && enemyTower3) {
                    if ((which == 3) || (which == 99)) {
                        enemyTower3.GetComponent<TowerAI>().FireCatapult(dmg, num, mindmg);
                    }
                }
            }
        }
    }

    // PRIVATE METHODS

    // ActivateEnemyBallistas()
    //
    // Spawns up to 3 ballistas
    private void ActivateEnemyBallistas() {

        // Enemy ballista strength follows the level: level 30 gives damage 50 and crit 1, 5%
        // truncated.
        int dmg = GodController.level + 20;
        int crit = (int)(GodController.level * 0.05f);

        // Scheduled through Invoke from LevelStartup and CampaignStartup; if the game is not
        // underway when the timer fires, the call does nothing and is not retried.
        if (GodController.UNDERWAY) {

            float life = 10f;
            // Lifetime is 10 seconds, or in arcade 5 plus the level, so level 30 lasts 35 seconds;
            // all three enemy towers are targeted.
            if (GodController.gameType == GodController.GameType.Arcade) {
                life = 5f + GodController.level;
            }
            RezBallistas(life, dmg, crit, "Enemy", 99);
        }
    }

    // KillSkills()
    //
    // Kill all skills if tutorial.
    private void KillSkills() {

        // Runs at the start of every TutorialStartup call, so skill slots 0 to 3 are cleared on
        // every tutorial step; level 10's first step sets its skills after this in the same call.
        // friendlySkills needs at least four entries.
        GodController.friendlySkills[0] = -1;
        GodController.friendlySkills[1] = -1;
        GodController.friendlySkills[2] = -1;
        GodController.friendlySkills[3] = -1;
    }

    // HideDice()
    //
    // Hide dice if tutorial.
    private void HideDice(bool which) {

        // true moves the dice controller 10 units down to hide it; false puts it at the world
        // origin rather than at a saved position.
        if (which) {
            dmc.transform.position = (Vector3.down * 10f);
        } else {
            dmc.transform.position = Vector3.zero;
        }
    }

    // TutorialHasClicked()
    //
    // Sets tutorial to proceed.
    private void TutorialHasClicked() {
        // Acts only at level 30 while the state is below 2: it sets 2, and TutorialStartup's
        // increment leaves the state at 3.
        if (((int)GodController.level == 30) && (GodController.tutorialState < 2)) {
            GodController.tutorialState = 2;
            TutorialStartup();
        }
    }

    // TutorialTrapClicked()
    //
    // Sets tutorial to proceed.
    private void TutorialTrapClicked() {
        // At level 7 below step 2 it cancels any timed advance so that cannot fire as well, sets
        // state 1, and TutorialStartup then runs level 7's step 2.
        if (((int)GodController.level == 7) && (GodController.tutorialState < 2)) {
            CancelInvoke("TutorialStartup");
            GodController.tutorialState = 1;
            TutorialStartup();
        }
    }

    // TutorialHasLaunched()
    //
    // Sets tutorial to proceed.
    private void TutorialHasLaunched() {

        // At level 300 a launch in state 2 ends at state 4 after TutorialStartup's increment; in
        // state 4 each launch uses up one tutorialHasShot, and once that is below 1 the state is
        // set to 5 and becomes 6. Example: tutorialHasShot 3 needs three launches.
        if ((int)GodController.level == 300) {
            if (GodController.tutorialState == 2) {
                GodController.tutorialState = 3;
                TutorialStartup();
            } else if (GodController.tutorialState == 4) {
                GodController.tutorialHasShot--;
                if (GodController.tutorialHasShot < 1)  {
                    GodController.tutorialState = 5;
                    TutorialStartup();
                }
            }
        }
    }

    // TutorialGotPowerup()
    //
    // Sets tutorial to proceed.
    public void TutorialGotPowerup() {

        // Picking up a power-up in level 5 at any step below 7 cancels pending timers and jumps to
        // step 7, the prompt to tap the power-up icon.
        if (((int)GodController.level == 5) && (GodController.tutorialState < 7)) {
            CancelInvoke("TutorialStartup");
            GodController.tutorialState = 6;
            TutorialStartup();
        }
    }

    // TutorialHasMatched()
    //
    // Sets tutorial to proceed.
    public void TutorialHasMatched() {

        // At level 300, matching dice in state 3 sets 4, which TutorialStartup raises to 5.
        if (((int)GodController.level == 300) && (GodController.tutorialState == 3)) {
            GodController.tutorialState = 4;
            TutorialStartup();
        }
    }

    // TutorialCheckStatus()
    //
    // Restores tutorial to prev if neccssary.
    private void TutorialCheckStatus() {

        // Called from Update on each periodic check. At level 300 in state 2, if all three dice
        // counters are negative the state drops back to 1 and TutorialStartup raises it to 2
        // again. diceCounter needs three entries.
        if ((int)GodController.level == 300) {
            if (GodController.tutorialState == 2) {
                if ((dmc.diceCounter[0].diceNum < 0)
                    && (dmc.diceCounter[1].diceNum < 0)
                    && (dmc.diceCounter[2].diceNum < 0)) {
                        GodController.tutorialState = 1;
                        TutorialStartup();
                }
            }
        }
    }

    // TutorialUsedPowerup()
    //
    // Sets tutorial to proceed.
    private void TutorialUsedPowerup() {

        // Spending a power-up in level 5 below step 8 jumps to step 8, which closes the popup and
        // reopens it two seconds later as step 9.
        if (((int)GodController.level == 5) && (GodController.tutorialState < 8)) {
            GodController.tutorialState = 7;
            TutorialStartup();
        }
    }

    // TutorialClickedSkill()
    //
    // Sets tutorial to proceed.
    private void TutorialClickedSkill() {

        // A skill tap during level 8 below step 2 cancels pending timers and runs step 3.
        if (((int)GodController.level == 8) && (GodController.tutorialState < 2)) {
            CancelInvoke("TutorialStartup");
            GodController.tutorialState = 2;
            TutorialStartup();
        }
    }

    // TutorialSkillUsed()
    //
    // Sets tutorial to proceed.
    public void TutorialSkillUsed() {

        // Only in tutorial games and only at level 10 during step 5 or 6: setting 6 runs step 7,
        // the success message. TutorialSkillFailed mirrors this with 5, rerunning step 6.
        if (GodController.gameType != GodController.GameType.Tutorial) { return; }

        if ((int)GodController.level == 10) {
            if ((GodController.tutorialState == 5) || (GodController.tutorialState == 6)) {
                Debug.Log("SKILL USED");
                GodController.tutorialState = 6;
                TutorialStartup();
            }
        }
    }

    // TutorialSkillFailed()
    //
    // Sets tutorial back to retry the skill.
    public void TutorialSkillFailed() {

        // Setting 5 makes TutorialStartup show step 6, the retry message, with the skill bar
        // forced ready again.
        if (GodController.gameType != GodController.GameType.Tutorial) { return; }

        if ((int)GodController.level == 10) {
            if ((GodController.tutorialState == 5) || (GodController.tutorialState == 6)) {
                Debug.Log("SKILL FAIL");
                GodController.tutorialState = 5;
                TutorialStartup();
            }
        }
    } 

    // ActivateColumnModifiers()
    //
    // Sets the column modifiers for each column with a positive value.
    public void ActivateColumnModifiers(int num1, int num2, int num3) {

        // Zero or negative values leave a column's modifier untouched; colModifiers needs three
        // entries.
        if (num1 > 0) {
            colModifiers[0].SetColumn(num1);
        }
        if (num2 > 0) {
            colModifiers[1].SetColumn(num2);
        }
        if (num3 > 0) {
            colModifiers[2].SetColumn(num3);
        }
    }

    // DeployDoom()
    //
    // Used only by TUTORIAL to deploy doom.
    public void DeployDoom() {

        // Infect Friendlies
        var friendFabs = GameObject.FindGameObjectsWithTag("Friendly");
        // One bonus instance is built and handed to every friendly unit, and every object tagged
        // Friendly must carry a PlayerAI. Level 11's step 9 repeats this every 20 seconds.
        BulletBonus tempBonus9 = new BulletBonus { name = "dice-doom", isBoon = false, lifetime = 10f, dieOnImpact = false, targetType = 0,  bnsHeal = -1f, duration = 10f, overTime = true, fxNum = 10, colorGroup = "orange", isDoom = true };

        foreach (GameObject item in friendFabs) {
            item.GetComponent<PlayerAI>().InfectUnit(tempBonus9, false);
        }
        current.pudm.AddEffect(13);
    }

    // TutorialStartup()
    //
    // Handles tutorial conditions.
    // 1- Welcome Message
    // 2- Explains that towers are targets on the top row and if destroyed, they are "tomb-stoned"
    // 3- Spawns soldiers, warns that they will arrive.
    // 4- Troops arrive.
    // 5- Champions arrive.
    // 6- Enemies arrive.
    // 7- Warns that more trouble may arrive.
    // 8- Points to the center column.
    // 9- Points to the right column.
    public void TutorialStartup() {

        // Every call clears the skill slots and then advances: the state is incremented before a
        // branch is chosen, so code that wants step N sets tutorialState to N - 1 and calls this.
        // Timed steps chain with Invoke("TutorialStartup", delay), and the Next button cancels any
        // pending call before calling this, so a press and a timer do not both advance.
        KillSkills();

        // A scene entered with state 0 therefore shows step 1. A state with no matching case at
        // its level changes nothing beyond this increment.
        GodController.tutorialState++;

        // Each level branch is one tutorial lesson; states 100 to 103 in levels 2 and 4 form a
        // retry loop entered after a lost battle.
        if ((int)GodController.level == 1) {
            if (GodController.tutorialState == 1) {

                // Level 1's first step blocks power-ups, sets tutSpellBns to 99 and hides the dice
                // before creating the popup that later steps of this level read.
                GodController.NOPOWERUPS = true;
                GodController.tutSpellBns = 99;
                HideDice(true);

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                // The popup is placed 3 units along negative z from this object; later steps move
                // it to fixed positions.
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                // All six towers then get SetStats with the same first two arguments; friendly and
                // enemy towers differ only in the third value.
                tp.textmesh.text = "Welcome to Wizard Training! I will be teaching you the arts of wizardry!";

                // Kill enemies
                friendTower1.GetComponent<TowerAI>().SetStats(10000, 25, 99990.5f);
                friendTower2.GetComponent<TowerAI>().SetStats(10000, 25, 99990.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(10000, 25, 99990.5f);
                enemyTower1.GetComponent<TowerAI>().SetStats(10000, 25, 99991.25f);
                enemyTower2.GetComponent<TowerAI>().SetStats(10000, 25, 99991.25f);
                enemyTower3.GetComponent<TowerAI>().SetStats(10000, 25, 99991.25f);

            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.transform.position = new Vector3(0f, 6.19f, -3.85f);
                tp.PointTowerArrows();
                tp.textmesh.text = "Your goal is to <color=#ccffff>destroy the enemy towers here!</color>";

            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                 // Step 3 shows the army blocker, turns DOCILE on and starts the battle, then
                 // gives the friendly towers new stats, the centre one with 50 instead of 25.
                 SetArmyBlocker(true);
                tp.KillArrows();
                GodController.DOCILE = true;
                GodController.SetUnderway(true);
                tp.textmesh.text = "But don't worry, you will have <color=#ccffff>troops to aid you!</color>";

                // Stats
                friendTower1.GetComponent<TowerAI>().SetStats(10000, 25, 1.5f);
                friendTower2.GetComponent<TowerAI>().SetStats(10000, 50, 1.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(10000, 25, 1.5f);

            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "There are 2 types of troops: <color=#ccffff>commons</color> and the <color=#ccffff>powerful CHAMPIONS.</color>";
            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = new Vector3(0f, 4.56f, -3.85f);
                tp.SetSkipButton(false);

                // ENEMY

                // Stats
                enemyTower1.GetComponent<TowerAI>().SetStats(10000, 10, 1.5f);
                enemyTower2.GetComponent<TowerAI>().SetStats(10000, 10, 1.5f);
                enemyTower3.GetComponent<TowerAI>().SetStats(10000, 10, 1.5f);

                tp.textmesh.text = "Of course the enemy's troops won't make it easy! <color=#ffcccc>They want your towers destroyed!</color>";
                // Step 5 hides Next and advances by itself after one second.
                Invoke("TutorialStartup", 1f);
            } else if (GodController.tutorialState == 6) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                // Step 6 hides the army blocker again.
                SetArmyBlocker(false);
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 7) {
                HideDice(false);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = new Vector3(0f, 4f, -3.85f);
                tp.PointHomeArrows();
                // From step 7 on, real taps on dice, spell balls and power-ups are ignored until
                // canTouch is set again; the demo that follows uses special touches instead.
                canTouch = false;
                tp.textmesh.text = "But you have an ace up your sleeve: <color=#ccffff>your SPELLS!</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 8) {
                HideDice(false);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = new Vector3(0f, 4f, -3.85f);
                tp.SetSkipButton(true);
                tp.textmesh.text = "Spells can be cast to <color=#ccffff>alter the battlefield in your favor!</color>";
            } else if (GodController.tutorialState == 9) {
                // Forcing Blues mode and redrawing all three dice with InitDecals(-1f) gives the
                // demo an all-blue hand.
                dmc.diceMode = DiceMasterControl.DiceMode.Blues;

                // Hand matching: let's all blues
                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.KillArrows();
                tp.transform.position = new Vector3(0f, 4f, -3.85f);
                tp.textmesh.text = "To use spells: <color=#ccffff>you must TAP at least 2 matching colors.</color> Tapping the spell locks it in place for use.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 10) {
                dmc.diceMode = DiceMasterControl.DiceMode.Blues;

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(false);
                tp.SetWatchButton("WATCH!");

                // Step 10 draws the hand hint and schedules step 11 in 1.5 seconds; steps 11 to 13
                // then tap dice 3, 2 and 1 in turn on timers.
                tutorialWindowRef.GetComponent<TutorialPopup>().DrawHand(3, 1.5f);
                Invoke("TutorialStartup", 1.5f);
            } else if (GodController.tutorialState == 11) {

                // Each scripted step toggles the popup's barrier; touches landing on a Barrier
                // collider are swallowed by FireRayCheckUp.
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                // A scripted tap: start and end are the same screen point over die 3 and special
                // is true, so FireRayCheckUp accepts it even with canTouch false. The three taps
                // use separate slots 0, 1 and 2 so none overwrites another.
                NRi.tList[0] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice3GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(dmc.dice3GameObj.transform.position), special = true };
                NRi.touchCount += 1;
                // Calling Update directly handles the entry now instead of on the next frame;
                // Update clears the slot and lowers touchCount once it is handled.
                Update();

                Invoke("TutorialStartup", 1.5f);
                tutorialWindowRef.GetComponent<TutorialPopup>().DrawHand(2, 1.5f);

            } else if (GodController.tutorialState == 12) {

                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                NRi.tList[1] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), special = true };
                NRi.touchCount += 1;
                Update();

                Invoke("TutorialStartup", 1.5f);
                tutorialWindowRef.GetComponent<TutorialPopup>().DrawHand(1, 1.5f);

            } else if (GodController.tutorialState == 13) {

                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                NRi.tList[2] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice1GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(dmc.dice1GameObj.transform.position), special = true };
                NRi.touchCount += 1;
                Update();
                Invoke("TutorialStartup", 1f);

            } else if (GodController.tutorialState == 14) {

                AudioDirector.current.PlayClick();

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "To fire your spell: <color=#ccffff>use your finger to SWIPE the spell ball towards your troops.</color>";
                tp.SetSkipButton(false);
                tp.SetWatchButton("WATCH!");
                Invoke("TutorialStartup", 7f);
            } else if (GodController.tutorialState == 15) {

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.DrawSwipe(3, 1.5f);
                tp.SetWatchButton("WATCH!");
                Invoke("TutorialStartup", 1f);
            } else if (GodController.tutorialState == 16) {
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                // A scripted swipe from die 3 to enemy tower 3: FireRayCheckUp raycasts only the
                // start point, and if that hits a CommandBullet the whole vector, end included,
                // goes to FireBullet.
                NRi.tList[0] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice3GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(enemyTower3.transform.position), special = true };
                NRi.touchCount += 1;
                Update();

                Invoke("TutorialStartup", 1f);
                tutorialWindowRef.GetComponent<TutorialPopup>().DrawSwipe(2, 1.5f);
            } else if (GodController.tutorialState == 17) {
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                NRi.tList[1] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(enemyTower2.transform.position), special = true };
                NRi.touchCount += 1;
                Update();

                Invoke("TutorialStartup", 1f);
                tutorialWindowRef.GetComponent<TutorialPopup>().DrawSwipe(1, 2.5f);
            } else if (GodController.tutorialState == 18) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetWatchButton(string.Empty);
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                NRi.tList[2] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice1GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(enemyTower1.transform.position), special = true };
                NRi.touchCount += 1;
                Update();

            } else if (GodController.tutorialState == 19) {
                
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "The troops on the battlefield will then receive the effect of the spell!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 20) {
                
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "But BE SURE to match colors <color=#ffcccc>or they will also help the enemy, like this!</color>";
                tp.SetSkipButton(false);
                tp.SetWatchButton("WATCH!");
                // Update is called without writing a new entry, so only touches already in the
                // buffer are handled.
                Update();
                Invoke("TutorialStartup", 3f);
            } else if (GodController.tutorialState == 21) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);

                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                // Step 21 writes a tap on die 2 without calling Update; step 22 adds a swipe from
                // die 2 in slot 1 and calls Update, which walks slots from 0 upward, so the tap is
                // handled before the swipe, giving the single-spell example the popup text
                // describes.
                NRi.tList[0] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), special = true };
                NRi.touchCount += 1;
                Invoke("TutorialStartup", 2f);
            } else if (GodController.tutorialState == 22) {
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);

                NRi.tList[1] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(enemyTower2.transform.position), special = true };
                NRi.touchCount += 1;
                Update();

                Invoke("TutorialStartup", 1f);
            } else if (GodController.tutorialState == 23) {
                // Step 23 empties the touch buffer so nothing left from the demo is handled later.
                NRi.ClearTouches();
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetWatchButton(string.Empty);

                tp.textmesh.text = "Spell bonuses STACK so go crazy overloading columns!";
                tp.SetSkipButton(true);
            } else {
                // Any state past 23 ends level 1: state 0, next level, canTouch off, and the
                // current scene reloads so Start calls TutorialStartup again at level 2 step 1.
                // The static tutorial fields keep their values across the reload.
                GodController.tutorialState = 0;
                GodController.level++;
                canTouch = false;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        } else if ((int)GodController.level == 2) {
            if (GodController.tutorialState == 1) {
                // Reaching a level's first step records it in GodController.SAVEtutorialLevel and
                // in PlayerPrefs, so the progress survives a restart.
                GodController.SAVEtutorialLevel = 2;
                PlayerPrefs.SetInt("SAVEtutorialLevel", GodController.SAVEtutorialLevel);

                // Stats
                friendTower1.GetComponent<TowerAI>().SetStats(500f, 25, 99990.5f);
                friendTower2.GetComponent<TowerAI>().SetStats(500f, 25, 99990.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(500f, 25, 99990.5f);
                enemyTower1.GetComponent<TowerAI>().SetStats(100f, 15, 99991.25f);
                enemyTower2.GetComponent<TowerAI>().SetStats(100f, 15, 99991.25f);
                enemyTower3.GetComponent<TowerAI>().SetStats(100f, 15, 99991.25f);
                dmc.diceMode = DiceMasterControl.DiceMode.Blues;

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetWatchButton("YOU TRY!");
                tp.textmesh.text = "<color=yellow>Now it's your turn!</color>\nDestroy the top towers by powering your troops with spells!";
                tp.SetSkipButton(true);

                GodController.DOCILE = true;
                GodController.NOPOWERUPS = true;
                GodController.tutSpellBns = 99;
                canTouch = true;

            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Remember to <color=#ccffff>TAP matching spell colors, then place your finger on the spell and SWIPE!</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>Let the battle BEGIN!</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 4) {

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();

                tp.SetWatchButton(string.Empty);
                tp.SetSkipButton(false);

                // Stats
                friendTower1.GetComponent<TowerAI>().SetStats(1000f, 25, 1.5f);
                friendTower2.GetComponent<TowerAI>().SetStats(1000f, 25, 1.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(1000f, 25, 1.5f);

                // ENEMIES
                enemyTower1.GetComponent<TowerAI>().SetStats(100f, 15, 1.75f);
                enemyTower2.GetComponent<TowerAI>().SetStats(100f, 15, 1.75f);
                enemyTower3.GetComponent<TowerAI>().SetStats(100f, 15, 1.75f);

                canTouch = true;
                // Step 4 removes the popup and starts the real battle with DOCILE off; the next
                // change for this level comes from GameCheck.
                Destroy(tutorialWindowRef);
                GodController.DOCILE = false;
                GodController.SetUnderway(true);
            } else if (GodController.tutorialState == 100) { // WIN
                // Stats
                friendTower1.GetComponent<TowerAI>().SetStats(500f, 25, 99990.5f);
                // States 100 to 103 are a retry loop: GameCheck sets state 99 when a tutorial
                // battle is lost and reloads the scene, and Start's call raises it to 100. This
                // step creates a fresh popup because step 4 destroyed the old one.
                friendTower2.GetComponent<TowerAI>().SetStats(500f, 25, 99990.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(500f, 25, 99990.5f);

                enemyTower1.GetComponent<TowerAI>().SetStats(500f, 1, 99991.25f);
                enemyTower2.GetComponent<TowerAI>().SetStats(500f, 1, 99991.25f);
                enemyTower3.GetComponent<TowerAI>().SetStats(500f, 1, 99991.25f);
                GodController.DOCILE = true;
                GodController.NOPOWERUPS = true;
                GodController.tutSpellBns = 99;
                dmc.diceMode = DiceMasterControl.DiceMode.Blues;

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Uh oh, it looks like that battle didn't turn out too well...";
                tp.SetSkipButton(true);

            } else if (GodController.tutorialState == 101) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Make sure you are tapping at least 2 matching colors first...";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 102) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Then place your finger on the spell and SWIPE it towards the field.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 103) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Tapping and swiping one spell at a time will help the enemy, so we don't want that!";
                // Setting state 2 makes the next Next press show step 3, and the one after that
                // step 4, so a lost attempt repeats the closing hints and then the fight.
                GodController.tutorialState = 2;
                tp.SetSkipButton(true);
            }
        } else if ((int)GodController.level == 3) {
            if (GodController.tutorialState == 1) {
                GodController.SAVEtutorialLevel = 3;
                PlayerPrefs.SetInt("SAVEtutorialLevel", GodController.SAVEtutorialLevel);

                dmc.diceMode = DiceMasterControl.DiceMode.Normal;

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>GREAT JOB!</color>\nYou're well on your way to becoming a powerful wizard!";
                tp.SetSkipButton(true);
                tp.SetWatchButton(string.Empty);

                GodController.DOCILE = true;
                GodController.NOPOWERUPS = true;
                GodController.tutSpellBns = 99;
                canTouch = true;

            } else if (GodController.tutorialState == 2) {
                GodController.SetUnderway(true);
                
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Next we will learn the different spell colors...";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 3) {
                // Steps 3, 4, 5 and 10 each switch the dice mode and redraw all three dice so the
                // hand shows only the colour being described.
                dmc.diceMode = DiceMasterControl.DiceMode.Blues;

                // Want blues to be 1:1 against matched!
                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "You're already familiar with <color=#ccffff>Blues</color>, of course. These are attack bonuses for your troops.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 4) {
                dmc.diceMode = DiceMasterControl.DiceMode.Greens;

                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=#ccffff>Greens</color> grant defense, healing, and speed bonuses. The null spell can get rid of bad buffs.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 5) {
                dmc.diceMode = DiceMasterControl.DiceMode.Reds;

                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=#ccffff>Red spells</color> hurt your enemies. So cast it on them while storming down a column!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 6) {
                GodController.SetUnderway(true);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=#ffcccc>It's VERY important to match red spells or your troops will be diminished!</color>";
                // Step 6 hides Next; steps 7 and 8 then run on timers, replaying the
                // unmatched-spell demo with die 2 aimed at enemy tower 2.
                Invoke("TutorialStartup", 2f);
                tp.SetWatchButton("WATCH!");
                tp.SetSkipButton(false);
            } else if (GodController.tutorialState == 7) {

                
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                NRi.tList[0] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), special = true };
                NRi.touchCount += 1;
                Invoke("TutorialStartup", 1f);
            } else if (GodController.tutorialState == 8) {
                tutorialWindowRef.GetComponent<TutorialPopup>().ToggleBarrier(1f);
                NRi.tList[1] = new TouchVector { touchStart = Camera.main.WorldToScreenPoint(dmc.dice2GameObj.transform.position), touchEnd = Camera.main.WorldToScreenPoint(enemyTower2.transform.position), special = true };
                NRi.touchCount += 1;
                Update();
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 9) {

                GodController.SetUnderway(true);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetWatchButton(string.Empty);
                tp.textmesh.text = "Units will get larger with positive buffs, and smaller with negative buffs.";
                tp.SetSkipButton(true);

            } else if (GodController.tutorialState == 10) {
                dmc.diceMode = DiceMasterControl.DiceMode.Yellows;

                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);

                GodController.SetUnderway(true);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "The last category is yellow direct damage spells, which we will get to later!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 11) {
                // Moves on by setting level 4 directly and reloading the scene.
                GodController.level = 4;
                GodController.tutorialState = 0;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        } else if ((int)GodController.level == 4) {
            if (GodController.tutorialState == 1) {
                GodController.SAVEtutorialLevel = 4;

                // Stats
                enemyTower1.GetComponent<TowerAI>().SetStats(100f, 15, 1.75f);
                enemyTower2.GetComponent<TowerAI>().SetStats(100f, 15, 1.75f);
                enemyTower3.GetComponent<TowerAI>().SetStats(100f, 15, 1.75f);

                PlayerPrefs.SetInt("SAVEtutorialLevel", GodController.SAVEtutorialLevel);
                // Level 4 opens with the battle stopped and DOCILE off; step 5 starts it.
                GodController.SetUnderway(false);
                dmc.diceMode = DiceMasterControl.DiceMode.NoYellows;
                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                GodController.DOCILE = false;
                GodController.NOPOWERUPS = true;
                GodController.tutSpellBns = 99;
                canTouch = true;
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>Time for battle!</color> Destroy the enemy towers with red, blue and green spell colors!";
                tp.SetSkipButton(true);
                tp.SetWatchButton("YOU TRY!");
            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Remember to TAP matching spell colors before you SWIPE! Otherwise the enemy could benefit!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "If you don't like a spell you tapped, throw it behind or to the side!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>Let the battle BEGIN!";
                tp.SetSkipButton(true);
                tp.SetWatchButton(string.Empty);
                // Step 4 advances after 5 seconds to step 5, which removes the popup and starts
                // the battle.
                Invoke("TutorialStartup", 5f);
            } else if (GodController.tutorialState == 5) {
                Destroy(tutorialWindowRef);

                GodController.DOCILE = false;
                GodController.tutSpellBns = 99;
                GodController.SetUnderway(true);
            } else if (GodController.tutorialState == 100) { // WIN
                GodController.SetUnderway(false);
                GodController.DOCILE = true;
                GodController.NOPOWERUPS = true;
                GodController.tutSpellBns = 99;
                dmc.diceMode = DiceMasterControl.DiceMode.NoYellows;

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Uh oh, that didn't go as planned...";
                tp.SetSkipButton(true);

            } else if (GodController.tutorialState == 101) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Make sure you are tapping at least 2 matching colors first...";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 102) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Then place your finger on the spell and SWIPE it towards the field.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 103) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Tapping and swiping one spell at a time will help the enemy, so we don't want that!";
                GodController.tutorialState = 2;
                tp.SetSkipButton(true);
            }
        } else if ((int)GodController.level == 5) {
             if (GodController.tutorialState == 1) {

                 // A player who already claimed this chest, unlock 23 above 0, skips to step 4:
                 // state 3 plus the increment. Step 4 creates the popup itself because this early
                 // return happens before one is made.
                 if (GodController.GAMEUNLOCK.CheckUnlocked(23) > 0) {
                     GodController.tutorialState = 3;
                     TutorialStartup();
                     return;
                 }
                HideDice(true);
                GodController.SetUnderway(false);
                dmc.diceMode = DiceMasterControl.DiceMode.NoYellows;
                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetWatchButton(string.Empty);
                tp.transform.position = new Vector3(0f, 6.19f, -3.85f);
                tp.textmesh.text = "<color=yellow>Well played!</color>\nYou have earned a reward! Tap the chest below.";
                tp.SetSkipButton(false);
                tp.SetChest(true);
                tp.SetWatchButton(string.Empty);

                GodController.DOCILE = true;
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;

                // Raising unlock 23 to at least 1 and saving sends any replay down the skip path
                // above.
                GodController.GAMEUNLOCK.SetUnlockIfHigher(23, 1);
                GodController.GAMEUNLOCK.SaveGame();
                canTouch = true;
            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Chests like these contain resources that can be used to <color=yellow>Upgrade Towers</color> on the Main Menu.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Upgrading Towers give you <color=#ccffff>permanent game bonuses</color> every time you play!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 4) {

                // Only needed after step 1's early return; otherwise step 1's popup is reused.
                if (tutorialWindowRef == null) {
                    tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                }

                GodController.SAVEtutorialLevel = 5;
                PlayerPrefs.SetInt("SAVEtutorialLevel", GodController.SAVEtutorialLevel);

                GodController.SetUnderway(true);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "Next, let's find some powerups!";
                tp.SetSkipButton(true);
                tp.SetChest(false);

                GodController.DOCILE = true;
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;
            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = this.transform.position + (Vector3.back * 3f);
                tp.textmesh.text = "When you make a <color=#ccffff>triple match</color>, a <color=#ccffff>powerup may spawn on the field.</color>";
                tp.SetSkipButton(true);
                tp.SetChest(false);
            } else if (GodController.tutorialState == 6) {
                HideDice(false);

                // Spawn specific powerups
                PowerUpBonus freePower = new PowerUpBonus();
                // One PowerUpBonus object is refilled from PowerUpStats entries 1 to 4 in turn,
                // each spawned with 7.2f and its own last argument.
                freePower.Clone(GodController.PowerUpStats[1]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(freePower, 7.2f, 1);

                freePower.Clone(GodController.PowerUpStats[2]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(freePower, 7.2f, 8);

                freePower.Clone(GodController.PowerUpStats[3]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(freePower, 7.2f, 5);

                freePower.Clone(GodController.PowerUpStats[4]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(freePower, 7.2f, 12);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.KillArrows();
                tp.textmesh.text = "To collect a powerup, tap it or throw a spell over it. <color=yellow>Try it now!</color>";
                tp.SetSkipButton(false);
                tp.SetChest(false);

                // Next stays hidden here; step 7 is reached through TutorialGotPowerup when a
                // power-up is collected.
                tutorialWindowRef.GetComponent<TutorialPopup>().DrawHand(new Vector3(-20.31613f, 61f, 0f), 4f);

            } else if (GodController.tutorialState == 7) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.KillArrows();
                tp.DrawArrow(new Vector3(-16.6f, 53.76f, 0f));
                tp.transform.position = this.transform.position + (Vector3.back * 3f);
                tp.textmesh.text = "You have picked up a powerup! <color=#ffff00>Tap the icon at the top to use it.</color>";
                tp.SetSkipButton(false);
            } else if (GodController.tutorialState == 8) {
                // Step 8 closes the popup for two seconds; step 9 creates a new one.
                Destroy(tutorialWindowRef);
                Invoke("TutorialStartup", 2f);
            } else if (GodController.tutorialState == 9) {
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tutorialWindowRef.GetComponent<TutorialPopup>().KillArrows();
                tp.textmesh.text = "There are many varieties of powerups to help you in battle.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 10) {
                dmc.diceMode = DiceMasterControl.DiceMode.Yellows;

                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tutorialWindowRef.GetComponent<TutorialPopup>().KillArrows();
                tp.textmesh.text = "The final lesson is <color=#ccffff>Yellow direct damage spells!</color>";
                tp.SetWatchButton("YOU TRY!");
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 11) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tutorialWindowRef.GetComponent<TutorialPopup>().KillArrows();
                tp.textmesh.text = "Direct damage can really get you out of difficult situations!";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 12) {
                // Steps 12 and 13 switch to Explosions and then Reapers mode, each redrawing the
                // dice for its example.
                dmc.diceMode = DiceMasterControl.DiceMode.Explosions;

                // Fireballs matched and unmatched
                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tutorialWindowRef.GetComponent<TutorialPopup>().KillArrows();
                tp.textmesh.text = "<color=yellow>Fireballs are special: they DO NOT need to be matched</color>, but are more powerful when they are.";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 13) {
                dmc.diceMode = DiceMasterControl.DiceMode.Reapers;

                // Reapers matched and unmatched
                dmc.dice1GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice2GameObj.GetComponent<DiceController>().InitDecals(-1f);
                dmc.dice3GameObj.GetComponent<DiceController>().InitDecals(-1f);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tutorialWindowRef.GetComponent<TutorialPopup>().KillArrows();
                tp.textmesh.text = "<color=#ccffff>Reaper spells instantly kill their target.</color> <color=#ffcccc>They must be matched or your own soldier will be reaped!</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 14) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tutorialWindowRef.GetComponent<TutorialPopup>().KillArrows();
                tp.textmesh.text = "But if you want to risk it: <color=#ccffff>reaping your own soldier gives a big bonus to a champion spawning in his place!</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 15) {
                // The last step of level 5 sets level 6 directly and reloads.
                GodController.level = 6;
                GodController.tutorialState = 0;
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            }
        } else if ((int)GodController.level == 6) {
            if (GodController.tutorialState == 1) {
                GodController.SAVEtutorialLevel = 6;

                PlayerPrefs.SetInt("SAVEtutorialLevel", GodController.SAVEtutorialLevel);
                GodController.SetUnderway(false);
                dmc.diceMode = DiceMasterControl.DiceMode.Normal;

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>You're ready for the final test!</color>\nUse your spells and powerups to destroy the towers!";
                tp.SetSkipButton(true);
                tp.transform.position = new Vector3(0f, 6.19f, -3.85f);
                tp.SetWatchButton("YOU TRY!");

                GodController.DOCILE = false;
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;

                // What to give? Blue, green, blue, blue!
                PowerUpBonus FreeBlue = new PowerUpBonus();
                // Four power-ups are placed at the start of the final test; the same PowerUpBonus
                // object is refilled from entries 1, 2, 5 and 8.
                FreeBlue.Clone(GodController.PowerUpStats[1]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(FreeBlue, 7.2f, 0);

                FreeBlue.Clone(GodController.PowerUpStats[2]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(FreeBlue, 7.2f, 3);

                FreeBlue.Clone(GodController.PowerUpStats[5]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(FreeBlue, 7.2f, 9);

                FreeBlue.Clone(GodController.PowerUpStats[8]);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnObjectTutorial(FreeBlue, 7.2f, 13);
                canTouch = true;
            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>Remember to MATCH COLORS first or the enemy will benefit! (Fireballs the only exception.)</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "<color=yellow>Let the battle BEGIN!</color>";
                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 4) {
                GodController.SetUnderway(true);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();

                tp.SetSkipButton(false);

                // Stats
                friendTower1.GetComponent<TowerAI>().SetStats(1000f, 25, 1.5f);
                friendTower2.GetComponent<TowerAI>().SetStats(1000f, 25, 1.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(1000f, 25, 1.5f);

                // ENEMIES
                enemyTower1.GetComponent<TowerAI>().SetStats(500f, 15, 1.5f);
                enemyTower2.GetComponent<TowerAI>().SetStats(500f, 15, 1.5f);
                enemyTower3.GetComponent<TowerAI>().SetStats(500f, 15, 1.5f);

                canTouch = true;
                // The battle begins; winning it makes GameCheck increment the level and reload
                // into level 7.
                Destroy(tutorialWindowRef);
                GodController.DOCILE = false;
                GodController.SetUnderway(true);
            }
        }  else if ((int)GodController.level == 7) {
            if (GodController.tutorialState == 1) {
                HideDice(true);
                GodController.SetUnderway(false);
                dmc.diceMode = DiceMasterControl.DiceMode.NoYellows;
                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = new Vector3(0f, 6.19f, -3.85f);
                tp.textmesh.text = "<color=yellow>Excellent work!</color>\nYou are ready to conquer Artyficia!";
                tp.SetSkipButton(true);
                tp.SetWatchButton(string.Empty);
                GodController.DOCILE = true;
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;
                canTouch = true;

            } else if (GodController.tutorialState == 2) {

                // Unlock 23 tracks graduation: values 2 to 998 mean the gift was already claimed,
                // so this jumps to step 3; 999 or more means the whole ending was seen and the
                // player goes to StartGame; 1 or less shows the chest and raises the value to 2.
                if (GodController.GAMEUNLOCK.CheckUnlocked(23) < 999 && GodController.GAMEUNLOCK.CheckUnlocked(23) > 1) {
                    GodController.tutorialState = 2;
                    TutorialStartup();
                    return;
                }

                if (GodController.GAMEUNLOCK.CheckUnlocked(23) > 2) {
                    SceneManager.LoadScene("StartGame");
                } else {

                    TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                    tp.textmesh.text = "I suppose a graduation gift is in order. <color=yellow>Claim it below!</color>";
                    tp.SetSkipButton(false);
                    tp.SetChest(true);

                    GodController.GAMEUNLOCK.SetUnlockIfHigher(23, 2);
                    GodController.GAMEUNLOCK.SaveGame();
                }
            } else if (GodController.tutorialState == 3) {

                if (tutorialWindowRef == null) {
                    tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                }

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "The past five whole minutes of training qualifies you to be a supreme wizard and commander of armies!";
                GodController.SetUnderway(false);
                tp.SetSkipButton(true);
                HideDice(true);

                GodController.DOCILE = true;
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;

            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.textmesh.text = "There are many more paths that lay before you in <color=yellow>Campaign, Arcade and Two Player Modes!</color>";

                tp.SetSkipButton(true);
                tp.SetChest(false);
            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetTutorialButton(true);
                tp.textmesh.text = "Be sure to check out the rest of the tutorials on the Start Game menu to master Tower Rumble!";

                tp.SetSkipButton(true);
            } else if (GodController.tutorialState == 6) {

               
                // Marks the ending as seen with 999, so a replay of step 2 goes straight to
                // StartGame, then opens the Unlocks scene with unlockWHICH set to "TUT1".
                GodController.GAMEUNLOCK.SetUnlockIfHigher(23, 999);
                GodController.GAMEUNLOCK.SaveGame();

                // End. Return To Main Menu.
                GodController.unlockWHICH = "TUT1";
                SceneManager.LoadScene("Unlocks");
            }
        } else if (GodController.level == 8) {
            if (GodController.tutorialState == 1) {
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;
                HideDice(true);

                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Welcome back! Now we will learn about traps!";
                tp.SetWatchButton(string.Empty);

                // Kill enemies
                friendTower1.GetComponent<TowerAI>().SetStats(10000, 25, 99990.5f);
                friendTower2.GetComponent<TowerAI>().SetStats(10000, 25, 99990.5f);
                friendTower3.GetComponent<TowerAI>().SetStats(10000, 25, 99990.5f);
                enemyTower1.GetComponent<TowerAI>().SetStats(10000, 25, 99991.25f);
                enemyTower2.GetComponent<TowerAI>().SetStats(10000, 25, 99991.25f);
                enemyTower3.GetComponent<TowerAI>().SetStats(10000, 25, 99991.25f);

            } if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetTowerUpgradeButton(true);
                tp.textmesh.text = "<color=yellow>Traps are unlocked by upgrading the Free Trap category in the Goblin Tower section of Tower Upgrades.</color>";
            } else if (GodController.tutorialState == 3) {

                GodController.DOCILE = true;
                GodController.SetUnderway(true);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Traps are disposable spell boxes that spawn on the battlefield.";

                tp.SetTowerUpgradeButton(false);

                // Step 3 starts a calm battle (DOCILE) and places four traps with fixed arguments;
                // step 4 places the same set again, and steps 5 and 6 place sets with other second
                // arguments, each after clearing tap hints.
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(1, 6, 1);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(8, 6, 2);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(5, 2, 3);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(12, 1, 3);

                // Stats
                friendTower1.GetComponent<TowerAI>().SetStats(10000, 25, 1.25f);
                friendTower2.GetComponent<TowerAI>().SetStats(10000, 25, 1.25f);
                friendTower3.GetComponent<TowerAI>().SetStats(10000, 25, 1.25f);
                enemyTower1.GetComponent<TowerAI>().SetStats(10000, 25, 1.25f);
                enemyTower2.GetComponent<TowerAI>().SetStats(10000, 25, 1.25f);
                enemyTower3.GetComponent<TowerAI>().SetStats(10000, 25, 1.25f);
            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Traps send a spell in the direction of the trap arrows.\n<color=yellow>Try it: tap a trap to activate!</color>";

                tp.KillTaps();

                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(1, 6, 1);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(8, 6, 2);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(5, 2, 3);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(12, 1, 3);

            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Green arrows discharge a positive spell buff.";
                tp.SetWatchNoArrow("TRY IT!");

                tp.KillTaps();

                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(1, 0, 1);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(8, 1, 2);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(5, 2, 3);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(12, 1, 3);

            } else if (GodController.tutorialState == 6) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Red arrows fire a negative spell or damage. <color=#ffcccc>Be careful, traps target everyone!</color>";

                tp.KillTaps();

                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(1, 3, 1);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(8, 4, 2);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(5, 5, 3);
                powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(12, 6, 3);

            } else if (GodController.tutorialState == 7) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetWatchNoArrow(string.Empty);
                tp.textmesh.text = "Traps will eventually disappear if you don't use them.";
                tp.KillTaps();
            } else if (GodController.tutorialState == 8) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetWatchNoArrow("TRY IT!");
                tp.textmesh.text = "<color=#ffcccc>BEWARE of flashing red traps! If you do not <color=yellow>disarm them by tapping</color>, they will do something bad!</color>";
                tp.KillTaps();

                // Step 8 spawns eight traps at once through SpawnTrapCatapult.
                SpawnTrapCatapult(8);

            } else if (GodController.tutorialState == 9) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetWatchNoArrow(string.Empty);
                tp.textmesh.text = "Traps can be used in game by purchasing them in Arcade and Campaign modes. Look for the button above!";
                tp.KillTaps();
                tp.SetTrapButton(true);
            } else if (GodController.tutorialState == 10) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Once purchased, they are available for the rest of your Arcade/Campaign game!";
            } else if (GodController.tutorialState == 11) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetTrapButton(false);
                tp.SetTowerUpgradeButton(true);
                tp.SetSkipButton(true);
                tp.textmesh.text = "You can improve the starting number of traps in the <color=#ccffff>Goblin Tower section of Tower Upgrades!</color>";
            } else if (GodController.tutorialState == 12) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetTowerUpgradeButton(false);
                tp.SetSkipButton(true);
                tp.textmesh.text = "Good luck!";
            }else if (GodController.tutorialState == 13) {

                // The next destination depends on unlockWHICH: "ARCTIME" restores the arcade game
                // at its victory screen, "TRAPUNLOCKED" is cleared and opens upgrades, any other
                // non-empty value except "MAINTUT" is cleared and starts a campaign battle, and
                // otherwise StartGame loads.
                if (GodController.unlockWHICH == "ARCTIME") {
                    GodController.InitArcadeMode();
                    GodController.RestoreGame(GodController.difficulty);
                    GodController.LoadLevel("ArcadeVictory");
                } else if (GodController.unlockWHICH == "TRAPUNLOCKED") {
                    GodController.unlockWHICH = string.Empty;
                    GodController.LoadLevel("MyUpgrades");
                } else if ((GodController.unlockWHICH != string.Empty) && (GodController.unlockWHICH != "MAINTUT")) {
                    GodController.unlockWHICH = string.Empty;
                    GodController.gameType = GodController.GameType.Campaign;
                    GodController.battleType = GodController.BattleType.Campaign;
                    GodController.LoadLevel("CampaignPreBattle");
                } else {
                    SceneManager.LoadScene("StartGame");
                }
            }
        } else if ((int)GodController.level == 9) {
            if (GodController.tutorialState == 1) {

                // The mining lesson gives the enemy towers very large health, switches to the
                // mining battle type and dice mode, and spawns the rock manager directly.
                enemyTower1.GetComponent<TowerAI>().SetStats(100000000, 25, 99991.25f);
                enemyTower2.GetComponent<TowerAI>().SetStats(100000000, 25, 99991.25f);
                enemyTower3.GetComponent<TowerAI>().SetStats(100000000, 25, 99991.25f);
                GodController.battleType = GodController.BattleType.Mining;
                dmc.diceMode = DiceMasterControl.DiceMode.Mining;
                // Mining dice stay visible and DOCILE is off so the player can break rocks during
                // the lesson.
                InvokeMining();

                 GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;

                GodController.DOCILE = false;
                HideDice(false);
                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                
                tp.textmesh.text = "Mining Mode is your primary way of making gold in Campaign Mode.";
                tp.SetWatchButton(string.Empty);
            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "<color=#ccffff>Use purple mining spells to break the rocks down for money.</color>";
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Soldiers helping you mine will also collect money for you!";
            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Mining has a special selection of spells, purple mining spells and yellow direct damage spells.";
            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Purple Bomb spells are the most effective, so make those count!";
            } else if (GodController.tutorialState == 6) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Mining mode is timed, so be sure to hurry!";
            } else if (GodController.tutorialState == 7) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "<color=yellow>Try mining a few rocks, then tap Next to end the tutorial.</color>";
                tp.SetWatchButton("YOU TRY!");
            } else if ((GodController.unlockWHICH != string.Empty) && (GodController.unlockWHICH != "MAINTUT")) {
                GodController.unlockWHICH = string.Empty;
                GodController.gameType = GodController.GameType.Campaign;
                GodController.battleType = GodController.BattleType.Mining;
                GodController.level = OverWorldDataLoader.camp.adventure.miningLevel;
                GodController.LoadLevel("CampaignPreBattle");
            } else {
                SceneManager.LoadScene("StartGame");
            }
            
        } else if ((int)GodController.level == 10) { // SKILLS
            if (GodController.tutorialState == 1) {

                // These skill ids are written after KillSkills cleared all four slots in this same
                // call, so slot 3 stays -1.
                GodController.friendlySkills[0] = 1;
                GodController.friendlySkills[1] = 3;
                GodController.friendlySkills[2] = 99;

                GodController.SetUnderway(true);
                GodController.NOPOWERUPS = false;
                GodController.tutSpellBns = 99;

                GodController.DOCILE = true;
                HideDice(true);
                // Initialize TutorialPopup Instance
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);

                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = new Vector3(0f, 5.6f, -3.85f);
                tp.SetSkipButton(true);
                tp.textmesh.text = "The 3-Skill Column is a reusable sidebar of skills that can help you turn the tide in battle!";
                tp.SetWatchButton(string.Empty);
                // Step 2 follows after one second even without a Next press.
                Invoke("TutorialStartup", 1f);

            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                // Next brings the player here before step 1's timer does, and hides itself.
                tp.SetSkipButton(true);

                fsmc.ForceReady();
                tp.Draw3Arrows(new Vector3(-1.5f, 4.35f, -5f), new Vector3(0f, 0f, -90f), new Vector3(-1.5f, 3.51f, -5f), new Vector3(0f, 0f, -90f), new Vector3(-1.5f, 2.65f, -5f), new Vector3(0f, 0f, -90f), true);
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Skills can provide a specific spell boost to an entire column or more!";
            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Skills have a cooldown timer: they are hidden when not available.";
                // Step 4 forces every skill into its used state to show the cooldown; step 5 makes
                // them ready again for the player to try.
                fsmc.ForceUsed(true, true, true);
            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(false);
                tp.KillArrows();
                tp.textmesh.text = "To use a skill: <color=#ccffff>tap an icon</color> on the left. Then <color=#ccffff>tap the blue arrow on a column</color> to direct the spell. <color=yellow>Try it now!</color>";
                tp.SetWatchNoArrow("YOU TRY!");
                // Next is hidden here; steps 6 and 7 are reached through TutorialSkillFailed and
                // TutorialSkillUsed.
                fsmc.ForceReady();
            } else if (GodController.tutorialState == 6) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(false);
                tp.KillArrows();
                tp.textmesh.text = "Uh oh! Skills will expire if not used in time. Be sure to finish by tapping one of the blue arrows! Let's try it again...";
                fsmc.ForceReady();
            } else if (GodController.tutorialState == 7) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Well done! In <color=#ccffff>Campaign Mode</color>, you will pick your starting 3 skills at the beginning of the campaign.";
                tp.SetWatchNoArrow(string.Empty);
            } else if (GodController.tutorialState == 8) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetSkillButton(true);
                tp.textmesh.text = "In <color=#ccffff>Arcade Mode</color>, you can purchase the ability to use 3-Skill Columns for the rest of the game.";
            } else if (GodController.tutorialState == 9) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetSkillButton(false);
                tp.textmesh.text = "In <color=#ccffff>2-Player Mode</color>, you can toggle the options to use columns on/off in the game settings.";
            } else if (GodController.tutorialState == 10) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetTowerUpgradeButton(true);
                tp.textmesh.text = "There are 40+ skills to unlock! To do so: purchase tower levels on the <color=#ccffff>Tower Upgrade</color> screen.";
            } else if (GodController.tutorialState == 11) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetTowerUpgradeButton(true);
                tp.textmesh.text = "After upgrading the tower levels, use the <color=#ccffff>skill tokens</color> to unlock your skills!";
            } else {
                // Any later state leaves the skills lesson; unlockWHICH is cleared unless it is
                // "MAINTUT".
                if (GodController.unlockWHICH == "ARCTIME") {
                    GodController.InitArcadeMode();
                    GodController.RestoreGame(GodController.difficulty);
                    GodController.LoadLevel("ArcadeVictory");
                } else {
                    if (GodController.unlockWHICH != "MAINTUT") {
                        GodController.unlockWHICH = string.Empty;
                    }
                    SceneManager.LoadScene("StartGame");
                }
            }

        } else if ((int)GodController.level == 11) { // RUNES
            if (GodController.tutorialState == 1) {
                // The rune lesson swaps the scene's background for Arcade6 by destroying the first
                // Backgrounds object found.
                Destroy(FindObjectOfType<Backgrounds>().gameObject);
                Instantiate(Resources.Load("backgrounds/Arcade6"), Vector3.zero, Quaternion.identity);


                GodController.SetUnderway(true);
                GodController.NOPOWERUPS = true;
                GodController.DOCILE = false;
                HideDice(false);
                 SetArmyBlocker(true);
                tutorialWindowRef = (GameObject)Instantiate(tutorialPopup, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.transform.position = new Vector3(0f, 5.05f, -3.85f);
                tp.SetSkipButton(true);
                tp.textmesh.text = "Runes are battlefield structures that interact with your spells.";
                tp.SetWatchButton(string.Empty);
            } else if (GodController.tutorialState == 2) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.SetWatchNoArrow("YOU TRY!");
                tp.textmesh.text = "(Feel free to launch spells at Runes during this tutorial.)";
            } else if (GodController.tutorialState == 3) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "<color=#ccffff>Amplify runes are your friend! Throw a spell over the rune and it will amplify the effect in all directions!</color>";
                // Each later rune step first calls KillRunes and then places its own set of runes
                // through the static current.
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(0, 1, 9999, 999999f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(0, 8, 9999, 999999f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(0, 5, 9999, 999999f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(0, 12, 9999, 999999f, 999999f);
            } else if (GodController.tutorialState == 4) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "<color=#ffcccc>Poison runes constantly poison your troops unless destroyed by a yellow direct damage spell.</color>";
                tp.KillRunes();
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(1, 1, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(1, 8, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(1, 5, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(1, 12, 1, 10f, 999999f);
            } else if (GodController.tutorialState == 5) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Null runes just get in your way! Clear them out by hitting them with spells.";
                tp.KillRunes();
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 0, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 1, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 7, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 8, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 4, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 5, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 11, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(2, 12, 1, 10f, 999999f);
            } else if (GodController.tutorialState == 6) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Portal runes mess with your spells by teleporting them. Use them to your advantage!";
                tp.KillRunes();
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnPortalRunes(4, 1, 5, 99999, 999999f, 999999f);         
            }else if (GodController.tutorialState == 7) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "<color=#ffcccc>Beacon runes must be activated by a spell before they go off, otherwise something REALLY BAD will happen like a DOOM debuff on all your troops!</color>";
                tp.KillRunes();
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(3, 1, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(3, 8, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(3, 5, 1, 10f, 999999f);
                current.powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnRune(3, 12, 1, 10f, 999999f);
            } else if (GodController.tutorialState == 8) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "Be sure to turn the majority of the beacons blue in order to counter the effect!";
            } else if (GodController.tutorialState == 9) {
                TutorialPopup tp = tutorialWindowRef.GetComponent<TutorialPopup>();
                tp.SetSkipButton(true);
                tp.textmesh.text = "<color=#ffcccc>The DOOM debuff is a red skull on top of your troops. If you see it, cast a non-yellow spell over them or they will be killed!</color>";
                tp.KillRunes();
                // DeployDoom then repeats every 20 seconds, starting 2 seconds from now.
                InvokeRepeating("DeployDoom", 2f, 20f);
            } else if (GodController.tutorialState == 10) {
                // Step 10 leaves the lesson, to a campaign battle when one is pending, and
                // otherwise to StartGame.
                if ((GodController.unlockWHICH != string.Empty) && (GodController.unlockWHICH != "MAINTUT")) {
                    GodController.unlockWHICH = string.Empty;
                    GodController.gameType = GodController.GameType.Campaign;
                    GodController.battleType = GodController.BattleType.Campaign;
                    GodController.LoadLevel("CampaignPreBattle");
                } else {
                    SceneManager.LoadScene("StartGame");
                }
            }
        }
    }

    // Main Methods

    void Awake() {
        // Awake runs before any Start in the scene, so the static reference is ready when other
        // components start.
        current = (this);
    }

    private void OnDestroy() {
        // Clearing the reference prevents a later scene from reaching this destroyed controller
        // through current.
        current = null;
    }

    void Start() {      
        // Records the start time; the end-of-match methods turn it into a duration as Time.time
        // minus this value.
        GodController.levelTime = Time.time;        

        if (GodController.gameType == GodController.GameType.Campaign) {
            GodController.LevelUpBullets(0);
        } 
        
        RunAnalyticsScreen();

        GodController.arcGoldPrevious = GodController.arcGold;

        // A mining battle with an empty unlockWHICH spawns its rocks here, and levelTime becomes a
        // plain 60 instead of a timestamp; AddMineTime adds to it later.
        if ((GodController.battleType == GodController.BattleType.Mining) && (GodController.unlockWHICH == string.Empty)) {
            InvokeMining();
            GodController.levelTime = 60;
        }

        GodController.gamesToday++;

        // GET TOUCH
        NRi = new NRinput();
        tvnull = new TouchVector();
        tvnull.touchStart = tvnull.touchEnd = Vector3.zero;

        // Both controllers are fetched before TutorialStartup and the first Update, which depend
        // on them.
        dmc = diceControl.GetComponent<DiceMasterControl>();

        pumc = powerupControl.GetComponent<PowerUpMasterControl>();

        // Two-player: a random background Arcade0 to Arcade6 with paint index 0 to 8 (Random.Range
        // excludes its upper bound), then the opponent controllers and the round setup.
        if (GodController.gameType == GodController.GameType.TwoPlayer) {
            int BGChoose = Random.Range(0, 7);
            LoadBackground("Arcade" + BGChoose, Random.Range(0, 9));
            edmc = enemyDiceControl.GetComponent<DiceMasterControl>();
            epumc = enemyPowerupControl.GetComponent<PowerUpMasterControl>();
            TwoPlayerLevelStartup();

            GameObject button1 = pumc.powerUP1;
            // Player power-up buttons sit at 8% of screen width and the opponent's at 92%, keeping
            // their current heights; every call passes the same 0, -1 and -999.
            float x = Screen.width * 0.08f;
            float zRes = 0;
            float zStart = -1;
            float zCase = -999;
            float y = pumc.powerUP1.transform.position.y;
            GodController.PositionButton(button1, x, zRes, zStart, zCase, y);

            GodController.PositionButton(pumc.powerUP2, Screen.width * 0.08f, 0, -1, -999, pumc.powerUP2.transform.position.y);
            GodController.PositionButton(pumc.powerUP3, Screen.width * 0.08f, 0, -1, -999, pumc.powerUP3.transform.position.y);
            GodController.PositionButton(pumc.powerUP4, Screen.width * 0.08f, 0, -1, -999, pumc.powerUP4.transform.position.y);

            Camera homeCamera = FindObjectOfType<Camera>();

            // The settings button moves to the left edge, halfway up the view, 20 units in front
            // of the camera.
            Vector3 target = homeCamera.ViewportToWorldPoint(new Vector3(0f, 0.5f, 20f));

            settingsButtonRef.transform.position = target;


            GodController.PositionButton(epumc.powerUP1,  Screen.width * 0.92f, 0, -1, -999, epumc.powerUP1.transform.position.y);
            GodController.PositionButton(epumc.powerUP2, Screen.width * 0.92f, 0, -1, -999, epumc.powerUP2.transform.position.y);
            GodController.PositionButton(epumc.powerUP3, Screen.width * 0.92f, 0, -1, -999, epumc.powerUP3.transform.position.y);
            GodController.PositionButton(epumc.powerUP4, Screen.width * 0.92f, 0, -1, -999, epumc.powerUP4.transform.position.y);

            // Within two-player this check keeps boulders out of mining and campaign battle types;
            // the random layout uses the current level.
            if (GodController.battleType != GodController.BattleType.Mining && GodController.battleType != GodController.BattleType.Campaign) {
                InitBoulder(true, 0, 0, 0, 0, 0, 0, GodController.level, -1, -1, -1);
            }
        } else if ((GodController.gameType == GodController.GameType.Arcade) || (GodController.gameType == GodController.GameType.Campaign)) {

            // Only arcade level 1 gets free starting power-ups. Each of up to four slots is filled
            // from a random PowerUpStats index from 1 to maxPowerUpArrayLength - 1, and counts
            // above 4 still fill only four slots. initTime 0.1 makes a slot usable, since
            // FireRayCheckUp only spends slots whose initTime is non-zero.
            if ((GodController.freeStartingPowerups > 0) && (GodController.level == 1) && (GodController.gameType == GodController.GameType.Arcade)) {
                for (int i = 1; i <= GodController.freeStartingPowerups; i++) {

                    int pick = UnityEngine.Random.Range(1, GodController.maxPowerUpArrayLength);
                    switch (i) {
                        case 1:
                            GodController.powerUP1bns.Clone(GodController.PowerUpStats[pick]);
                            GodController.powerUP1bns.initTime = 0.1f;
                            break;
                        case 2:
                            GodController.powerUP2bns.Clone(GodController.PowerUpStats[pick]);
                            GodController.powerUP2bns.initTime = 0.1f;
                            break;
                        case 3:
                            GodController.powerUP3bns.Clone(GodController.PowerUpStats[pick]);
                            GodController.powerUP3bns.initTime = 0.1f;
                            break;
                        case 4:
                            GodController.powerUP4bns.Clone(GodController.PowerUpStats[pick]);
                            GodController.powerUP4bns.initTime = 0.1f;
                            break;
                    }
                }
            }


            // Mining uses the Mine1 background painted by level and clears any boss.
            if (GodController.battleType == GodController.BattleType.Mining) {
                GodController.bossName = string.Empty;

                LoadBackground("Mine1", GodController.level);

            } else if ((GodController.battleType == GodController.BattleType.Quest) || (GodController.battleType == GodController.BattleType.Campaign)) {

                string backName;
                Color tint;

                // QUEST/CAMPAIGN
                if (GodController.battleType == GodController.BattleType.Campaign) {
                    // Campaign battles read background, tint and boss from the current campaign
                    // entry; artifact quests read background and tint from the current step and
                    // leave bossName as it was.
                    backName = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].mapLevel;
                    tint = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].whichTint;
                    GodController.bossName = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].bossName;

                    // CST MOVE
                    if (GodController.bossName == "WarGolem") {
                        // The WarGolem boss moves every skill holder 5 units down and sets its ray
                        // length to 15.
                        for (int i = 0; i < fsmc.skillMoveHolder.Length; i++) {
                            fsmc.skillMoveHolder[i].gameObject.transform.localPosition += Vector3.up * -5f;
                            fsmc.skillMoveHolder[i].rayLength = 15;
                        }
                    }

                    // CST EXPERIMENT
                    if (OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].insertElements.Length > 0) {
                        // Each prefab in insertElements is instantiated with its own default
                        // placement.
                        for (int i = 0; i < OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].insertElements.Length; i++) {
                            Instantiate(OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].insertElements[i]);
                        }
                    }
                } else {// ARTIFACT QUEST
                    backName = OverWorldDataLoader.camp.adventure.artifacts[OverWorldDataLoader.camp.adventure.currentArtifactQuest].steps[OverWorldDataLoader.camp.adventure.currentArtifactStep].mapLevel;
                    tint = OverWorldDataLoader.camp.adventure.artifacts[OverWorldDataLoader.camp.adventure.currentArtifactQuest].steps[OverWorldDataLoader.camp.adventure.currentArtifactStep].whichTint;
                }
                
                if (GodController.bossName != string.Empty) {
                    // The boss prefab path is data/boss/ followed by the boss name and the
                    // adventure difficulty, with no separator.
                    Instantiate(Resources.Load("data/boss/" + GodController.bossName + OverWorldDataLoader.camp.adventure.difficulty), Vector3.zero, Quaternion.identity);
                }

                GameObject bg = (GameObject)(Instantiate(Resources.Load("backgrounds/" + backName), Vector3.zero, Quaternion.identity));
                background = bg.GetComponent<Backgrounds>();

                // if boss, no custom paint.
                if (GodController.bossName == string.Empty) {
                    // With no boss, a tint with non-zero alpha is applied as given and a fully
                    // transparent one falls back to the palette at turnNum modulo 10, so turn 23
                    // uses 3; boss battles are not repainted.
                    if (tint.a != 0) {
                        background.PaintBackground(tint);
                    } else {
                        background.PaintBackground(OverWorldDataLoader.camp.adventure.turnNum % 10);
                    }
                }
            } else if (GodController.level % 5 == 0) {
                // Every fifth arcade level, such as 5, 10 or 15, uses Arcade3; other levels pick
                // Arcade0 to Arcade6 at random.
                LoadBackground("Arcade3", GodController.level);
            } else {
                int BGChoose = Random.Range(0, 7);
                LoadBackground("Arcade" + BGChoose, GodController.level);
            }

            GodController.PositionButton(settingsButtonRef, Screen.width * 0.08f, 0, -3.4f, -999, settingsButtonRef.transform.position.y);

            // Skipped for mining and campaign battle types; CampaignStartup places campaign
            // boulders.
            if (GodController.battleType != GodController.BattleType.Mining && GodController.battleType != GodController.BattleType.Campaign) {
                InitBoulder();
            }

            if (GodController.gameType == GodController.GameType.Arcade) {
                // The arcade activator prefab is chosen by difficulty number. SkillCool only ticks
                // in arcade if a skill is alive, whereas campaign games always start it.
                Instantiate(Resources.Load("arcade/ArcadeActivator" + GodController.difficulty), Vector3.zero, Quaternion.identity);
                if (fsmc.SkillsAlive()) {
                    InvokeRepeating("SkillCool", 1f, 1f);
                }

                GodController.bossName = string.Empty;

                LevelStartup();
            } else if (GodController.gameType == GodController.GameType.Campaign) {


                InvokeRepeating("SkillCool", 1f, 1f);
                CampaignStartup();
                // Campaign casualty displays 0 to 2 always show counts 1 to 3; 3 to 5 show only
                // when the matching enemyCol entry is positive. With enemyCol {2, 0, 1}, displays
                // 3 and 5 show and 4 is hidden.
                for (int i = 0; i < 6; i++) {
                    if (((i > 2) && (GodController.enemyCol[i - 3] > 0)) || ((i < 3))) {
                        casualtyText[i].ShowCount(i + 1);
                    } else {
                        casualtyText[i].gameObject.SetActive(false);
                    }
                }
            }

            // Traps are created two seconds in, for arcade and campaign games alike.
            Invoke("CreateTraps", 2f);

        } else if (GodController.gameType == GodController.GameType.Tutorial) {

            GodController.PositionButton(settingsButtonRef, Screen.width * 0.08f, 0, -3.4f, -999, settingsButtonRef.transform.position.y);
            GodController.bossName = string.Empty;

            // Integer division picks the background: levels 1 to 9 use Arcade0, levels 10 and 11
            // use Arcade1.
            LoadBackground("Arcade" + GodController.level / 10, GodController.level);

            // TutorialStartup runs before tutorialPopup is replaced by the Resources prefab, so
            // popups created during this call come from the Inspector reference and popups created
            // in later steps from the loaded prefab.
            TutorialStartup();

            tutorialPopup = Resources.Load("buttons/Tutorial/TutorialPopup") as GameObject;
            if (fsmc.SkillsAlive()) {
                InvokeRepeating("SkillCool", 1f, 1f);
            }
        }
    }

    /// <summary>
    /// prem stays true unless the battle forbids traps: a campaign battle whose entry sets
    /// noSpawningTraps, or another campaign-type battle while trapsUnlocked is below 999. Mining
    /// never gets traps here.
    /// </summary>
    private void CreateTraps() {

        bool prem = true;

        if (GodController.battleType != GodController.BattleType.Mining) {

            if ((GodController.gameType == GodController.GameType.Campaign) && (GodController.battleType == GodController.BattleType.Campaign)) {

                if (OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer].noSpawningTraps) {
                    prem = false;
                }
            } else if ((GodController.gameType == GodController.GameType.Campaign) && (OverWorldDataLoader.camp.adventure.trapsUnlocked < 999)) {
                prem = false;
            }

            // With traps allowed, NOTRAPS off and a positive freeTrapsNum, that many traps spawn
            // with -1 arguments.
            if (!GodController.NOTRAPS && prem && (GodController.freeTrapsNum > 0)) {
                for (int i = 0; i < GodController.freeTrapsNum; i++) {
                    powerUpSpawnerL.GetComponent<PowerUpSpawner>().SpawnTrap(-1, -1, -1);
                }
            }
        }
    }

    // LevelStartup()
    //
    // Determines level statistics (based on bonuses from GodController).
    private void LevelStartup() {
        // The local difficulty is an extra penalty when soldier plus buff levels exceed the level,
        // only on difficulty above 0. Example: soldier 8, buff 6, level 10 gives 14 - 10 + 1 = 5,
        // halved by integer division to 2 on difficulty 1 and kept at 5 on difficulty 2.
        int difficulty = 0;

        if (((GodController.soldierLevel + GodController.buffLevel) > GodController.level) && (GodController.difficulty > 0)) {
            difficulty = GodController.soldierLevel + GodController.buffLevel - GodController.level + 1;

            if (GodController.difficulty == 1) {
                difficulty /= 2;
            }

        }

        Instantiate(LevelText, this.transform.position + (Vector3.back * 3f), Quaternion.identity);

        // Initialize bullets
        if (((GodController.level >= 10) && (GodController.difficulty == 0)) || ((GodController.level > 0) && (GodController.difficulty > 0))) {
            // The first enemy ballistas come at 10 seconds: on difficulty 0 from level 10, on
            // higher difficulties from level 1.
            Invoke("ActivateEnemyBallistas", 10);
        }

        // A later wave at 190 seconds comes from level 30 on difficulty 1 or more, or from level
        // 20 on difficulty 2 or more.
        if (((GodController.level >= 30) && (GodController.difficulty > 0)) || ((GodController.level >= 20) && (GodController.difficulty > 1))) {
            Invoke("ActivateEnemyBallistas", 190);
        }
        // On difficulty 2 or more a penalty adds a wave at 60 seconds; without a penalty, level 30
        // and above gets it at 100 seconds instead.
        if ((GodController.difficulty > 1) && (difficulty > 0)) {
            Invoke("ActivateEnemyBallistas", 60);
        } else if ((GodController.level >= 30) && (GodController.difficulty > 1)) {
            Invoke("ActivateEnemyBallistas", 100);
        }

        // Enemy Data
        float EnemyBuffFrequency = 120.0f - ((GodController.level + difficulty) * 5.0f);
        // Example with level 10, penalty 2, difficulty 1: frequency is 120 - 60 - 60 = 0, clamped
        // to 5 below, and range is 62 - 24 - 20 = 18.
        float EnemyBuffRange = 62.0f - ((GodController.level + difficulty) * 2.0f);
        EnemyBuffFrequency -= 60.0f * (GodController.difficulty);
        EnemyBuffRange -= 20.0f * (GodController.difficulty);

        // Force within boundary
        EnemyBuffFrequency = Mathf.Clamp(EnemyBuffFrequency, 5.0f, 120.0f);
        // Frequency stays within 5 to 120 and range within 0 to 120 after the difficulty
        // reductions.
        EnemyBuffRange = Mathf.Clamp(EnemyBuffRange, 0f, 120.0f);

        
        // Chance adds 25 per difficulty point, 1.5 per level truncated, and the penalty: the
        // example above gives 25 + 15 + 2 = 42.
        int EnemyBuffChance = (int)((25 * (GodController.difficulty)) + (GodController.level * 1.5f)) + difficulty;

        foreach (GameObject ballisa in enemyBallistas) {
            ballisa.GetComponent<EnemyBulletShooter>().ActivateEnemyShooter(EnemyBuffFrequency, EnemyBuffRange, EnemyBuffChance);
        }

        // Clear Saved Towers
        GodController.fCasualties[0] = GodController.fCasualties[1] = GodController.fCasualties[2] = 0;
        // Per-column casualty counts for both sides restart at zero each battle.
        GodController.eCasualties[0] = GodController.eCasualties[1] = GodController.eCasualties[2] = 0;

        if (GodController.gameType == GodController.GameType.Arcade) {

            int diffScale = (GodController.difficulty * 3);

            // Arcade levels that are multiples of 10 raise every enemy tower's champion chance by
            // 100 and add level / 5 to diffScale: level 20 on difficulty 1 gives 3 + 4 = 7.
            if ((GodController.level > 1) && ((GodController.level % 10) == 0))
            {
                diffScale += (GodController.level / 5);
                enemyTower1.GetComponent<TowerAI>().IncreaseChampChance(100);
                enemyTower2.GetComponent<TowerAI>().IncreaseChampChance(100);
                enemyTower3.GetComponent<TowerAI>().IncreaseChampChance(100);
            }

            // Friendly Towers set champion spawn rate
            friendTower1.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.soldierLevel * 0.5f));
            // Friendly champion rate is 2 plus half the soldier level truncated, so soldier level
            // 5 gives 4. Enemy rate is 2 plus a tenth of the level plus diffScale plus the
            // penalty: level 20, difficulty 1, penalty 2 gives 2 + 2 + 7 + 2 = 13.
            friendTower2.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.soldierLevel * 0.5f));
            friendTower3.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.soldierLevel * 0.5f));

            // Enemy Towers set champion spawn rate
            enemyTower1.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.level * 0.1f) + diffScale + difficulty);
            enemyTower2.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.level * 0.1f) + diffScale + difficulty);
            enemyTower3.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.level * 0.1f) + diffScale + difficulty);

            // Towers Have starting HP
            friendTower1.GetComponent<TowerAI>().SetStartingHP(600f + ((GodController.soldierLevel - 1) * 10f));
            // Friendly towers start at 600 plus 10 per soldier level above 1, so level 5 gives
            // 640. Enemy towers add 10 per level-plus-penalty per difficulty point, so difficulty
            // 0 always gives 600 and level 20, penalty 2, difficulty 2 gives 1040.
            friendTower2.GetComponent<TowerAI>().SetStartingHP(600f + ((GodController.soldierLevel - 1) * 10f));
            friendTower3.GetComponent<TowerAI>().SetStartingHP(600f + ((GodController.soldierLevel - 1) * 10f));
            enemyTower1.GetComponent<TowerAI>().SetStartingHP(600f + ((GodController.level + difficulty) * GodController.difficulty * 10f));
            enemyTower2.GetComponent<TowerAI>().SetStartingHP(600f + ((GodController.level + difficulty) * GodController.difficulty * 10f));
            enemyTower3.GetComponent<TowerAI>().SetStartingHP(600f + ((GodController.level + difficulty) * GodController.difficulty * 10f));

        } else if (GodController.gameType == GodController.GameType.TwoPlayer) {
            // Friendly Towers set champion spawn rate
            friendTower1.GetComponent<TowerAI>().SetChampSpawnRate(2 + GodController.soldierLevel);
            // In this branch both sides get the same champion rate and health: 2 plus soldier
            // level, and 600 plus 10 per level.
            friendTower2.GetComponent<TowerAI>().SetChampSpawnRate(2 + GodController.soldierLevel);
            friendTower3.GetComponent<TowerAI>().SetChampSpawnRate(2 + GodController.soldierLevel);

            // Enemy Towers set champion spawn rate
            enemyTower1.GetComponent<TowerAI>().SetChampSpawnRate(2 + GodController.soldierLevel);
            enemyTower2.GetComponent<TowerAI>().SetChampSpawnRate(2 + GodController.soldierLevel);
            enemyTower3.GetComponent<TowerAI>().SetChampSpawnRate(2 + GodController.soldierLevel);

            // Towers Have starting HP
            friendTower1.GetComponent<TowerAI>().SetStartingHP(600 + (GodController.level * 10f));
            friendTower2.GetComponent<TowerAI>().SetStartingHP(600 + (GodController.level * 10f));
            friendTower3.GetComponent<TowerAI>().SetStartingHP(600 + (GodController.level * 10f));
            enemyTower1.GetComponent<TowerAI>().SetStartingHP(600 + (GodController.level * 10f));
            enemyTower2.GetComponent<TowerAI>().SetStartingHP(600 + (GodController.level * 10f));
            enemyTower3.GetComponent<TowerAI>().SetStartingHP(600 + (GodController.level * 10f));
        }

        // 40 minus 10 per difficulty point minus the penalty: difficulty 1 with penalty 2 gives
        // 28.
        counterattack = 40 - (GodController.difficulty * 10) - difficulty;
    }

    // CampaignStartup()
    //
    // Campaign!
    private void CampaignStartup() {

        // Mining battles skip all of this block and only get the counterattack value, casualty
        // reset and level text below.
        if (GodController.battleType != GodController.BattleType.Mining) {

            Campaign camp;

            if (GodController.battleType == GodController.BattleType.Quest) {
                // Artifact quests load the campaign data for their current step; other battles use
                // the adventure's current campaign entry.
                camp = OverWorldDataLoader.camp.adventure.LoadCurrentArtifactStepCampaign();
            } else {
                camp = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer];
            }

            // The log reads the entry's parent transform, so each entry needs a parent object.
            Debug.Log("CAMP: " + camp.name + ":" + camp.transform.parent.name);
            // ENEMY BALLISTA STATS

            int tempInt = camp.activateEnemyBallistas.Length;
            // Each value in activateEnemyBallistas is a delay in seconds that schedules one
            // ActivateEnemyBallistas call.
            for (int i = 0; i < tempInt; i++) {
                Invoke("ActivateEnemyBallistas", camp.activateEnemyBallistas[i]);
            }

            float EnemyBuffFrequency = 120.0f;
            float EnemyBuffRange = 62.0f;
            int EnemyBuffChance = 25;


            // The defaults above are replaced at once by the entry's values; a value below 1
            // counts as unset and falls back to the level formula, without LevelStartup's penalty.
            EnemyBuffFrequency = camp.GetBuffFrequency();
            EnemyBuffRange = camp.GetBuffRange();
            EnemyBuffChance = camp.GetBuffChance();

            // Default to mathematical progression
            if (EnemyBuffFrequency < 1) {
                // Example for an unset frequency at level 10, difficulty 1: 120 - 50 - 60 = 10.
                // Unlike arcade, the clamp below allows a frequency as low as 1.
                EnemyBuffFrequency = 120.0f - (GodController.level * 5.0f);
                EnemyBuffFrequency -= 60.0f * (GodController.difficulty);
            }

            if (EnemyBuffRange < 1) {
                EnemyBuffRange = 62.0f - (GodController.level * 2.0f);
                EnemyBuffRange -= 20.0f * (GodController.difficulty);
            }

            if (EnemyBuffChance < 1) {
                EnemyBuffChance = (int)((25 * (GodController.difficulty)) + (GodController.level * 1.5f));
            }

            // Force within boundary
            EnemyBuffFrequency = Mathf.Clamp(EnemyBuffFrequency, 1.0f, 120.0f);
            EnemyBuffRange = Mathf.Clamp(EnemyBuffRange, 0f, 120.0f);

            // Override Default Enemy Counts
            if (camp.enemyCounts.Length > 0) {
                // A non-empty enemyCounts overrides the per-column enemy counts and must then hold
                // at least three values, as must every per-tower array read by index below when it
                // is non-empty.
                GodController.enemyCol[0] = camp.enemyCounts[0];
                GodController.enemyCol[1] = camp.enemyCounts[1];
                GodController.enemyCol[2] = camp.enemyCounts[2];
            }


            // SET DA GOD DAR BALLISTAS
            foreach (GameObject ballisa in enemyBallistas) {
                ballisa.GetComponent<EnemyBulletShooter>().ActivateEnemyShooter(EnemyBuffFrequency, EnemyBuffRange, EnemyBuffChance);
            }

            // ENEMY TOWER CHAMP SPAWN RATE
            int tempLength = camp.GetEnemyChampSpawnLength();
            // An entry with no enemy champion rates uses 2 + level / 10 + 3 per difficulty point:
            // level 25 on difficulty 2 gives 2 + 2 + 6 = 10.
            int diffScale = (GodController.difficulty * 3);
            if (tempLength == 0) {
                enemyTower1.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.level * 0.1f) + diffScale);
                enemyTower2.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.level * 0.1f) + diffScale);
                enemyTower3.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(GodController.level * 0.1f) + diffScale);
            } else {
                enemyTower1.GetComponent<TowerAI>().SetChampSpawnRate(camp.enemyChampSpawnrate[0]);
                enemyTower2.GetComponent<TowerAI>().SetChampSpawnRate(camp.enemyChampSpawnrate[1]);
                enemyTower3.GetComponent<TowerAI>().SetChampSpawnRate(camp.enemyChampSpawnrate[2]);
            }

            // SPAWN RATE
            tempLength = camp.enemyTowerSpeed.Length;
            // Tower speeds change only when the entry lists them.
            if (tempLength > 0) {
                enemyTower1.GetComponent<TowerAI>().SetSpeed(camp.enemyTowerSpeed[0]);
                enemyTower2.GetComponent<TowerAI>().SetSpeed(camp.enemyTowerSpeed[1]);
                enemyTower3.GetComponent<TowerAI>().SetSpeed(camp.enemyTowerSpeed[2]);
            }
            tempLength = camp.friendlyTowerSpeed.Length;
            if (tempLength > 0) {
                friendTower1.GetComponent<TowerAI>().SetSpeed(camp.friendlyTowerSpeed[0]);
                friendTower2.GetComponent<TowerAI>().SetSpeed(camp.friendlyTowerSpeed[1]);
                friendTower3.GetComponent<TowerAI>().SetSpeed(camp.friendlyTowerSpeed[2]);
            }

            // ENEMY TOWER CHAMPION TYPE
            tempLength = camp.enemyChamp.Length;
            if (tempLength > 0) {
                // Army type entries are turned into indexes by GetArmyTypeInt, which then pick
                // names from GodController's champion and soldier name arrays.
                enemyTower1.GetComponent<TowerAI>().SetChamp(GodController.enemyChampNames[GodController.GetArmyTypeInt(camp.enemyChamp[0])]);
                enemyTower2.GetComponent<TowerAI>().SetChamp(GodController.enemyChampNames[GodController.GetArmyTypeInt(camp.enemyChamp[1])]);
                enemyTower3.GetComponent<TowerAI>().SetChamp(GodController.enemyChampNames[GodController.GetArmyTypeInt(camp.enemyChamp[2])]);
            }

            // ENEMY TOWER UNIT TYPE
            tempLength = camp.enemyUnit.Length;
            if (tempLength > 0) {
                enemyTower1.GetComponent<TowerAI>().SetSoldier(GodController.enemySoldierNames[GodController.GetArmyTypeInt(camp.enemyUnit[0])]);
                enemyTower2.GetComponent<TowerAI>().SetSoldier(GodController.enemySoldierNames[GodController.GetArmyTypeInt(camp.enemyUnit[1])]);
                enemyTower3.GetComponent<TowerAI>().SetSoldier(GodController.enemySoldierNames[GodController.GetArmyTypeInt(camp.enemyUnit[2])]);
            }

            // FRIENDLY TOWER UNIT TYPE
            tempLength = camp.friendlyUnit.Length;
            if (tempLength > 0) {
                friendTower1.GetComponent<TowerAI>().SetSoldier(GodController.friendlySoldierNames[GodController.GetArmyTypeInt(camp.friendlyUnit[0])]);
                friendTower2.GetComponent<TowerAI>().SetSoldier(GodController.friendlySoldierNames[GodController.GetArmyTypeInt(camp.friendlyUnit[1])]);
                friendTower3.GetComponent<TowerAI>().SetSoldier(GodController.friendlySoldierNames[GodController.GetArmyTypeInt(camp.friendlyUnit[2])]);
            }

            // FRIENDLY TOWER CHAMPION TYPE
            tempLength = camp.friendlyChamp.Length;
            if (tempLength > 0) {
                friendTower1.GetComponent<TowerAI>().SetChamp(GodController.friendlyChampNames[GodController.GetArmyTypeInt(camp.friendlyChamp[0])]);
                friendTower2.GetComponent<TowerAI>().SetChamp(GodController.friendlyChampNames[GodController.GetArmyTypeInt(camp.friendlyChamp[1])]);
                friendTower3.GetComponent<TowerAI>().SetChamp(GodController.friendlyChampNames[GodController.GetArmyTypeInt(camp.friendlyChamp[2])]);
            }

            // FRIENDLY CHAMP SPAWN
            tempLength = camp.GetFriendlyChampSpawnLength();
            if (tempLength == 0) {
                // The default friendly champion rate comes from the army's champion stat: champion
                // 6 gives 2 + 3 = 5.
                friendTower1.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.champion * 0.5f));
                friendTower2.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.champion * 0.5f));
                friendTower3.GetComponent<TowerAI>().SetChampSpawnRate(2 + (int)(OverWorldDataLoader.camp.adventure.tempArmy.champion * 0.5f));
            } else {
                friendTower1.GetComponent<TowerAI>().SetChampSpawnRate(camp.friendlyChampSpawnrateBonus[0]);
                friendTower2.GetComponent<TowerAI>().SetChampSpawnRate(camp.friendlyChampSpawnrateBonus[1]);
                friendTower3.GetComponent<TowerAI>().SetChampSpawnRate(camp.friendlyChampSpawnrateBonus[2]);
            }

            // FRIENDLY TOWER HP LEVELS
            tempLength = camp.GetFriendlyTowerHPBonusLength();
            if (tempLength == 0) {
                // Friendly health is 600 plus 10 per towerHP above 1, plus the entry's per-tower
                // bonus when listed: towerHP 5 gives 640 before any bonus.
                friendTower1.GetComponent<TowerAI>().SetStartingHP(600f + ((OverWorldDataLoader.camp.adventure.tempArmy.towerHP - 1) * 10f));
                friendTower2.GetComponent<TowerAI>().SetStartingHP(600f + ((OverWorldDataLoader.camp.adventure.tempArmy.towerHP - 1) * 10f));
                friendTower3.GetComponent<TowerAI>().SetStartingHP(600f + ((OverWorldDataLoader.camp.adventure.tempArmy.towerHP - 1) * 10f));
            } else {
                friendTower1.GetComponent<TowerAI>().SetStartingHP(600f + ((OverWorldDataLoader.camp.adventure.tempArmy.towerHP - 1) * 10f) + camp.GetFriendTowerHPBonus(0));
                friendTower2.GetComponent<TowerAI>().SetStartingHP(600f + ((OverWorldDataLoader.camp.adventure.tempArmy.towerHP - 1) * 10f) + camp.GetFriendTowerHPBonus(1));
                friendTower3.GetComponent<TowerAI>().SetStartingHP(600f + ((OverWorldDataLoader.camp.adventure.tempArmy.towerHP - 1) * 10f) + camp.GetFriendTowerHPBonus(2));
            }

            // TOWER HP BASED ON SITUATION
            tempLength = camp.GetEnemyTowerHPBonusLength();
            if (tempLength == 0) {
                // Enemy health is 600 plus level times difficulty times 10, plus any listed bonus:
                // level 12 on difficulty 2 gives 840.
                enemyTower1.GetComponent<TowerAI>().SetStartingHP(600f + (GodController.level * GodController.difficulty * 10f));
                enemyTower2.GetComponent<TowerAI>().SetStartingHP(600f + (GodController.level * GodController.difficulty * 10f));
                enemyTower3.GetComponent<TowerAI>().SetStartingHP(600f + (GodController.level * GodController.difficulty * 10f));
            } else {
                enemyTower1.GetComponent<TowerAI>().SetStartingHP(600f + (GodController.level * GodController.difficulty * 10f) + camp.GetEnemyTowerHPBonus(0));
                enemyTower2.GetComponent<TowerAI>().SetStartingHP(600f + (GodController.level * GodController.difficulty * 10f) + camp.GetEnemyTowerHPBonus(1));
                enemyTower3.GetComponent<TowerAI>().SetStartingHP(600f + (GodController.level * GodController.difficulty * 10f) + camp.GetEnemyTowerHPBonus(2));
            }
            // BOULDER SETUP
            if (camp.boulders.Length > 0) {

                // Boulder types default to -1, which lets InitBoulder pick a random prefab; listed
                // boulders take their HP from boulders[0] to [2], armor 2 each, and a random level
                // argument from 1 to 39.
                int tempInt2 = -1;
                int tempInt3 = -1;
                int tempInt4 = -1;
                tempLength = camp.boulderTypes.Length;
                if (tempLength > 0) {
                    tempInt2 = camp.boulderTypes[0];
                    tempInt3 = camp.boulderTypes[1];
                    tempInt4 = camp.boulderTypes[2];
                }

                InitBoulder(false, camp.boulders[0], camp.boulders[1], camp.boulders[2], 2, 2, 2, UnityEngine.Random.Range(1, 40), tempInt2, tempInt3, tempInt4);
            } else if (camp.randomBoulders) {
                // With no listed boulders, randomBoulders asks for the default random layout.
                InitBoulder();
            }

            // COUNTERATTACK 
            int counter = camp.GetCounterattack();
            // A positive counterattack from the entry wins; otherwise it is 40 minus 10 per
            // difficulty point.
            if (counter > 0) {
                counterattack = counter;
            } else {
                counterattack = 40 - (GodController.difficulty * 10);
            }
        }

        if (GodController.battleType == GodController.BattleType.Mining) {
            // Mining battles pass 999 to CheckBulletCount.
            counterattack = 999;
        }

        // Clear Saved Towers
        GodController.fCasualties[0] = GodController.fCasualties[1] = GodController.fCasualties[2] = 0;
        GodController.eCasualties[0] = GodController.eCasualties[1] = GodController.eCasualties[2] = 0;

        Instantiate(LevelText, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
    }

    // TwoPlayerLevelStartup()
    //
    // 2 player duel startup
    private void TwoPlayerLevelStartup() {

        // The clock ticks every second through DecreaseTimer starting one second in; timeLimit is
        // kept in seconds, so 3 minutes gives 180. Both tower counters start at 3 for
        // EndMatchTwoPlayer's tie-break.
        Instantiate(LevelText, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
        InvokeRepeating("DecreaseTimer", 1.0f, 1.0f);
        launchedEnd = false;
        GodController.LevelUpBullets(2);
        GodController.timeLimit = GodController.timeLimitMinutes * 60;
        GodController.friendlyTowers = 3;
        GodController.enemyTowers = 3;
    }

    // Main Methods.

    void Update() {

        // Update Interval
        usedInterval = interval;
        // usedInterval is the larger of interval and this frame's deltaTime; at a steady frame
        // rate the check runs about every 0.6 seconds.
        if (Time.deltaTime > usedInterval) {
            usedInterval = Time.deltaTime;
        }
        // Check if we meet minimums for bullet stuff
        if (intervalTimer >= usedInterval) {
            // Resetting to zero rather than subtracting the threshold drops any overshoot.
            intervalTimer = 0f;
            // Randomly Launch Enemy Bullets
            if ((GodController.gameType == GodController.GameType.Arcade) || (GodController.gameType == GodController.GameType.Campaign)) {
                // Arcade and campaign games may fire one enemy bullet per check when
                // CheckBulletCount allows it for the current counterattack value; two-player games
                // take neither action here.
                if (GodController.CheckBulletCount(counterattack)) {
                    FireSingleEnemyBullet();
                }
            } else if (GodController.gameType == GodController.GameType.Tutorial) {
                // Tutorial games use the same cadence to check whether the level 300 flow must
                // step back.
                TutorialCheckStatus();
            }
        }

        // Added after the check, so this frame's time counts toward the next check.
        intervalTimer += Time.deltaTime;

        // INPUT HERE
        if ((GodController.UNDERWAY == true) || (inMenu == true) || (GodController.gameType == GodController.GameType.Tutorial)) {
            // Input is read while the game is underway, while a menu is open so its buttons
            // respond, or in any tutorial.
            NRi.GetTouches();
            if (NRi.touchCount > 0) {
                // All 15 slots are scanned; Vector3.zero marks an empty start or end, so a slot is
                // handled only when both are set. Each handled slot is zeroed, loses its special
                // flag and lowers touchCount by one.
                for (int i = 0; i < 15; i++) {

                    if ((NRi.tList[i].touchStart != Vector3.zero) && (NRi.tList[i].touchEnd != Vector3.zero)) {
                        FireRayCheckUp(NRi.tList[i]);
                        NRi.tList[i].touchStart = NRi.tList[i].touchEnd = Vector3.zero;
                        NRi.tList[i].special = false;
                        NRi.touchCount--;
                    }
                }
            }
            // Escape during a tutorial returns to StartGame.
            if (Input.GetKeyDown(KeyCode.Escape) && (GodController.gameType == GodController.GameType.Tutorial)) {
                SceneManager.LoadScene("StartGame");
            }
        }
    }

    // GetRayColliderUp()
    //
    // Returns collider tag, or null.
    private string GetRayColliderUp(TouchVector tv) {

        // Raycasts from the release point and returns the first collider's tag, or null when
        // nothing is hit.
        Ray ray = Camera.main.ScreenPointToRay(tv.touchEnd);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            return hit.collider.tag;
        }
        return null;
    }

    // FireRayCheckUp()
    //
    // Checks to see if clicked and released on same object.
    private void FireRayCheckUp(TouchVector tv) {

        // Only the press point is raycast and only the nearest collider counts; its tag picks the
        // handler below. For spell balls the whole TouchVector, end point included, is passed on
        // to FireBullet.
        Ray ray = Camera.main.ScreenPointToRay(tv.touchStart);
        Debug.DrawRay(tv.touchStart, transform.forward * distance, Color.white);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit)) {
            // A Barrier hit ends handling, so anything behind a tutorial barrier cannot be
            // touched.
            if (hit.collider.tag == "Barrier") return;
            else if (hit.collider.tag == "CommandBullet") {

                // Real touches on spell balls are ignored in a tutorial while canTouch is false;
                // special ones from the scripted demo pass.
                if ((GodController.gameType == GodController.GameType.Tutorial) && !canTouch && !tv.special) {
                    return;
                }
                GameObject tempObj = hit.collider.gameObject;

                BulletCommand bc = tempObj.GetComponent<BulletCommand>();

                // The tutorial hook runs before the ball is locked or fired.
                if (GodController.gameType == GodController.GameType.Tutorial) {
                    TutorialHasLaunched();
                }
                if (bc != null) {
                    bc.LockDie();
                } else {
                    hit.collider.GetComponent<BulletCommand>().LockDie();
                }
                // A ball already active is not fired again; in two-player the ball's faction
                // decides whether the player's or the opponent's dice controller fires it.
                if (!bc.bulletActive) {
                    if (GodController.gameType == GodController.GameType.TwoPlayer) {
                        if (hit.collider.GetComponent<BulletCommand>().faction == dmc.faction) {
                            dmc.FireBullet(tempObj, tv);
                        } else {
                            edmc.FireBullet(tempObj, tv);
                        }
                    } else if ((GodController.gameType == GodController.GameType.Arcade) || (GodController.gameType == GodController.GameType.Tutorial) || (GodController.gameType == GodController.GameType.Campaign)) {
                        dmc.FireBullet(tempObj, tv);
                    }
                } else {
                    tempObj = null;
                }
            } else if (hit.collider.tag == "DiceSide") {
                if ((GodController.gameType == GodController.GameType.Tutorial) && !canTouch && !tv.special) {
                    return;
                }
                // Tapping a die face selects it and lets the level 30 flow advance.
                hit.collider.GetComponent<DiceSide>().Selected();
                if (GodController.gameType == GodController.GameType.Tutorial) {
                    TutorialHasClicked();
                }
            } else if (hit.collider.tag == "SkillUP") {
                // The hit object is compared with the four friendly skill buttons first, then the
                // four opponent ones, so both bars need four entries.
                if (hit.collider.gameObject == fsmc.skillUP[0].gameObject) {
                    fsmc.HandleClick(0);
                } else if (hit.collider.gameObject == fsmc.skillUP[1].gameObject) {
                    fsmc.HandleClick(1);
                } else if (hit.collider.gameObject == fsmc.skillUP[2].gameObject) {
                    fsmc.HandleClick(2);
                } else if (hit.collider.gameObject == fsmc.skillUP[3].gameObject) {
                    fsmc.HandleClick(3);
                } else if (hit.collider.gameObject == esmc.skillUP[0].gameObject) {
                    esmc.HandleClick(0);
                } else if (hit.collider.gameObject == esmc.skillUP[1].gameObject) {
                    esmc.HandleClick(1);
                } else if (hit.collider.gameObject == esmc.skillUP[2].gameObject) {
                    esmc.HandleClick(2);
                } else if (hit.collider.gameObject == esmc.skillUP[3].gameObject) {
                    esmc.HandleClick(3);
                }
                if (GodController.gameType == GodController.GameType.Tutorial) {
                    TutorialClickedSkill();
                }
            } else if (hit.collider.tag == "Column") {              
                // Column arrows are matched by object name: left, center and right use skills 0, 1
                // and 2 of the player's bar, and names ending in E the opponent's. The sound plays
                // even when no name matches.
                AudioDirector.current.PlaySkillStart();
                if (hit.collider.name == "arrow-left") {
                    fsmc.UseSkill(0);
                } else if (hit.collider.name == "arrow-center") {
                    fsmc.UseSkill(1);
                } else if (hit.collider.name == "arrow-right") {
                    fsmc.UseSkill(2);
                } else if (hit.collider.name == "arrow-leftE") {
                    esmc.UseSkill(0);
                } else if (hit.collider.name == "arrow-centerE") {
                    esmc.UseSkill(1);
                } else if (hit.collider.name == "arrow-rightE") {
                    esmc.UseSkill(2);
                }
            } else if (hit.collider.tag == "PowerUP") {

                if ((GodController.gameType == GodController.GameType.Tutorial) && !canTouch && !tv.special) {
                    return;
                }

                // A power-up slot is spent only if its initTime is non-zero, and its button sprite
                // is then hidden. Outside the tutorial this also destroys tutorialArrowRef when
                // one is set; inside it the level 5 hook runs.
                if ((hit.collider.gameObject == pumc.powerUP1.gameObject) && (GodController.powerUP1bns.initTime != 0)) {
                    AudioDirector.current.PlayPowerUpSound();
                    pumc.SpendPowerUp(GodController.powerUP1bns);
                    pumc.powerUP1.GetComponent<SpriteRenderer>().enabled = false;
                    if ((tutorialArrowRef != null) && (GodController.gameType != GodController.GameType.Tutorial)) {
                        Destroy(tutorialArrowRef);
                    } else if (GodController.gameType == GodController.GameType.Tutorial) {
                        TutorialUsedPowerup();
                    }
                } else if ((hit.collider.gameObject == pumc.powerUP2.gameObject) && (GodController.powerUP2bns.initTime != 0)) {
                    AudioDirector.current.PlayPowerUpSound();
                    pumc.SpendPowerUp(GodController.powerUP2bns);
                    pumc.powerUP2.GetComponent<SpriteRenderer>().enabled = false;
                    if ((tutorialArrowRef != null) && (GodController.gameType != GodController.GameType.Tutorial)) {
                        Destroy(tutorialArrowRef);
                    } else if (GodController.gameType == GodController.GameType.Tutorial) {
                        TutorialUsedPowerup();
                    }
                } else if ((hit.collider.gameObject == pumc.powerUP3.gameObject) && (GodController.powerUP3bns.initTime != 0)) {
                    AudioDirector.current.PlayPowerUpSound();
                    pumc.SpendPowerUp(GodController.powerUP3bns);
                    pumc.powerUP3.GetComponent<SpriteRenderer>().enabled = false;
                    if ((tutorialArrowRef != null) && (GodController.gameType != GodController.GameType.Tutorial)) {
                        Destroy(tutorialArrowRef);
                    } else if (GodController.gameType == GodController.GameType.Tutorial) {
                        TutorialUsedPowerup();
                    }
                } else if ((hit.collider.gameObject == pumc.powerUP4.gameObject) && (GodController.powerUP4bns.initTime != 0)) {
                    AudioDirector.current.PlayPowerUpSound();
                    pumc.SpendPowerUp(GodController.powerUP4bns);
                    pumc.powerUP4.GetComponent<SpriteRenderer>().enabled = false;
                    if ((tutorialArrowRef != null) && (GodController.gameType != GodController.GameType.Tutorial)) {
                        Destroy(tutorialArrowRef);
                    } else if (GodController.gameType == GodController.GameType.Tutorial) {
                        TutorialUsedPowerup();
                    }
                } else if (GodController.gameType == GodController.GameType.TwoPlayer) {
                    if ((hit.collider.gameObject == epumc.powerUP1.gameObject) && (GodController.epowerUP1bns.initTime != 0)) {
                        AudioDirector.current.PlayPowerUpSound();
                        epumc.SpendPowerUp(GodController.epowerUP1bns);
                        epumc.powerUP1.GetComponent<SpriteRenderer>().enabled = false;
                    } else if ((hit.collider.gameObject == epumc.powerUP2.gameObject) && (GodController.epowerUP2bns.initTime != 0)) {
                        AudioDirector.current.PlayPowerUpSound();
                        epumc.SpendPowerUp(GodController.epowerUP2bns);
                        epumc.powerUP2.GetComponent<SpriteRenderer>().enabled = false;
                    } else if ((hit.collider.gameObject == epumc.powerUP3.gameObject) && (GodController.epowerUP3bns.initTime != 0)) {
                        AudioDirector.current.PlayPowerUpSound();
                        epumc.SpendPowerUp(GodController.epowerUP3bns);
                        epumc.powerUP3.GetComponent<SpriteRenderer>().enabled = false;
                    } else if ((hit.collider.gameObject == epumc.powerUP4.gameObject) && (GodController.epowerUP4bns.initTime != 0)) {
                        AudioDirector.current.PlayPowerUpSound();
                        epumc.SpendPowerUp(GodController.epowerUP4bns);
                        epumc.powerUP4.GetComponent<SpriteRenderer>().enabled = false;
                    }
                }
            } else if (hit.collider.tag == "Clickable") {
                // Clickable power-ups fire their trap in every mode except two-player.
                if (GodController.gameType != GodController.GameType.TwoPlayer) {
                    hit.collider.gameObject.GetComponent<PowerUp>().ActivateTrap();
                }
            } else if (hit.collider.tag == "PauseMenu") {
                // Pause menu buttons are forwarded by collider name to the open menu instance.
                pauseInstance.HandleButton(hit.collider.name);
            } else if (hit.collider.tag == "Button_Restart") {
                // The settings button opens the pause menu once: time stops, inMenu blocks a
                // second menu, and the menu gets this object as its parent window.
                if ((hit.collider.name == "Settings-Button") && (inMenu == false)) {
                    AudioDirector.current.PlayClick();
                    Time.timeScale = 0f;
                    inMenu = true;
                    GameObject pauseObject = (GameObject)Instantiate(pauseMenu, new Vector3(0f, 0f, -7f), Quaternion.identity);
                    pauseInstance = pauseObject.GetComponent<PauseMenu>();
                    pauseInstance.parentWindow = this.gameObject;
                } else if ((hit.collider.name == "TutorialButton") && (Time.time - lastTutSkipTime > 0.3f)) {
                    tutorialWindowRef.GetComponent<TutorialPopup>().SetSkipButton(false);
                    lastTutSkipTime = Time.time;
                    AudioDirector.current.PlayClick();

                    CancelInvoke("TutorialStartup");
                    TutorialStartup();
                }
            } else if (hit.collider.tag == "Trap") {
                // Tapping a trap fires it, and in a tutorial may advance level 7's flow.
                hit.collider.gameObject.GetComponent<Trap>().ActivateTrap();
                if (GodController.gameType == GodController.GameType.Tutorial) {
                    TutorialTrapClicked();
                }
            }  else if (hit.collider.tag == "MinePowerup") {
               hit.collider.gameObject.GetComponent<MiningPowerup>().ActivatePowerup();
            } 
        }
    }

    /// <summary>
    /// Undoes the pause begun by the settings button or OnApplicationPause: destroys pauseInstance
    /// when set, clears inMenu and restores normal time.
    /// </summary>
    public void ResumeGame() {
        if (pauseInstance) {
            Destroy(pauseInstance);
        }
        inMenu = false;
        Time.timeScale = 1f;
    }

    // GameCheck()
    //
    // Check to see if home castle or enemy castle is destroyed, reset game accordingly.
    public void GameCheck() {
        // Decides the match end from standing towers: fewer than two of the player's towers loses,
        // fewer than two enemy towers wins, and otherwise two or more empty columns can start a
        // stalemate countdown. Loss is tested first, so if both sides drop below two at once the
        // loss branch runs.
        int homeTowers = 3;
        int enemyTowers = 3;

        homeTowers = HomeCheck();
        enemyTowers = EnemyCheck();

        // FOR MINING
        if ((GodController.battleType == GodController.BattleType.Mining) && (homeTowers < 2)) {
            // Mining ends seven seconds after the player falls below two towers, without a
            // countdown object.
            if (GodController.gameType == GodController.GameType.Arcade) {
                Invoke("EndMatchArcade", 7f);
            } else if (GodController.gameType == GodController.GameType.Campaign) {
                Invoke("EndMatchCampaign", 7f);
            }
        } else if (homeTowers < 2) { // LOSING

            // The HomeAlive latch lets the loss setup run once; a countdown is created only when
            // none exists, and the end method matches the game type.
            if (HomeAlive == true) {

                if ((GodController.gameType == GodController.GameType.Arcade) || (GodController.gameType == GodController.GameType.TwoPlayer) || (GodController.gameType == GodController.GameType.Campaign)) {

                    if (timer == null) {
                        // The countdown shows 7 and the end method runs 7 seconds later.
                        timer = (GameObject)Instantiate(countdownTimer, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                        timer.GetComponent<CountdownText>().SetTimer(7);


                        // MINIGAME STOP
                        StopMineWatch();

                        if (GodController.gameType == GodController.GameType.Arcade) {
                            Invoke("EndMatchArcade", 7f);
                        } else if (GodController.gameType == GodController.GameType.TwoPlayer) {
                            Invoke("EndMatchTwoPlayer", 7f);
                        } else if (GodController.gameType == GodController.GameType.Campaign) {
                            Invoke("EndMatchCampaign", 7f);
                        }
                    }
                } else if (GodController.gameType == GodController.GameType.Tutorial) {
                    // A lost tutorial sets state 99 and reloads, so the reloaded scene's first
                    // TutorialStartup shows step 100.
                    GodController.tutorialState = 99;
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
            }
            HomeAlive = false;
        }
        // WINNING YAY
        else if (enemyTowers < 2) {

            if (EnemyAlive == true) {
                if ((GodController.gameType == GodController.GameType.Arcade) || (GodController.gameType == GodController.GameType.TwoPlayer) || (GodController.gameType == GodController.GameType.Campaign)) {

                    if (timer == null) {

                        // for bossfights, there's a warning to this
                        if (GodController.bossName == string.Empty) {
                            // With a boss, no countdown or mine stop happens here and the campaign
                            // end below runs at once instead of after 7 seconds.
                            if (timer == null) {
                                timer = (GameObject)Instantiate(countdownTimer, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                                timer.GetComponent<CountdownText>().SetTimer(6);
                            }

                            // MINIGAME STOP
                            StopMineWatch();
                        }

                        if (GodController.gameType == GodController.GameType.Arcade) {
                            Invoke("EndMatchArcade", 7f);
                        } else if (GodController.gameType == GodController.GameType.TwoPlayer) {
                            Invoke("EndMatchTwoPlayer", 7f);
                        } else if (GodController.gameType == GodController.GameType.Campaign) {
                            if (GodController.bossName == string.Empty) {
                                Invoke("EndMatchCampaign", 7f);
                            } else {
                                EndMatchCampaign(); // will finish towers
                            }

                        }
                    }
                } else if (GodController.gameType == GodController.GameType.Tutorial) {
                    // A won tutorial moves to the next level and reloads with state 0.
                    GodController.level++;
                    GodController.SetUnderway(false);
                    GodController.tutorialState = 0;
                    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
                }
            }
            EnemyAlive = false;
        } else if ((DeadCols() >= 2) && (!timer)) { // 2 COLUMNS DOWN, SOON TO END
            GameObject[] allfriends;

            allfriends = GameObject.FindGameObjectsWithTag("Friendly");
            // r1 to r3 stay true when no friendly unit is in that row, and h1 to h3 likewise for
            // enemy units; hdr starts true.
            bool r1 = true;
            bool r2 = true;
            bool r3 = true;

            bool h1 = true;
            bool h2 = true;
            bool h3 = true;
            bool hdr = true;

            int counter = 0;

            foreach (GameObject item in allfriends) {
                if (item != null) {
                    if (item.GetComponent<PlayerAI>().rowRef == 1) {
                        r1 = false;
                    }
                    if (item.GetComponent<PlayerAI>().rowRef == 2) {
                        r2 = false;
                    }
                    if (item.GetComponent<PlayerAI>().rowRef == 3) {
                        r3 = false;
                    }
                }
            }

            // Cheaty, check for positive number of champs to spawn
            if ((r1) && (GodController.enemyCol[0] == 0) && (GodController.friendCol[0] == 0)) {
                // counter counts dead columns that also hold no friendly unit; more than one leads
                // on to the enemy-unit check.
                counter++;
            }
            if ((r2) && (GodController.enemyCol[1] == 0) && (GodController.friendCol[1] == 0)) {
                counter++;
            }
            if ((r3) && (GodController.enemyCol[2] == 0) && (GodController.friendCol[2] == 0)) {
                counter++;
            }

            if (counter > 1) {
                allfriends = GameObject.FindGameObjectsWithTag("Enemy");
                foreach (GameObject item in allfriends) {
                    if (item.GetComponent<PlayerAI>().rowRef == 1) {
                        h1 = false;
                    }
                    if (item.GetComponent<PlayerAI>().rowRef == 2) {
                        h2 = false;
                    }
                    if (item.GetComponent<PlayerAI>().rowRef == 3) {
                        h3 = false;
                    }
                }

                // The count is redone, now requiring both sides' units to be gone from each dead
                // column.
                counter = 0;

                // Cheaty, check for positive number of champs to spawn
                if ((r1) && (h1) && (GodController.enemyCol[0] == 0) && (GodController.friendCol[0] == 0)) {
                    counter++;
                }
                if ((r2) && (h2) && (GodController.enemyCol[1] == 0) && (GodController.friendCol[1] == 0)) {
                    counter++;
                }
                if ((r3) && (h3) && (GodController.enemyCol[2] == 0) && (GodController.friendCol[2] == 0)) {
                    counter++;
                }

                hdr = AwkwardCheck(r1, r2, r3, h1, h2, h3);
                // With exactly two towers each and AwkwardCheck true, counter becomes 4, enough to
                // start the countdown; AwkwardCheck false forces -1 and stops it. Example: columns
                // 1 and 2 dead and empty while column 3 has friendly units and its enemy tower
                // stands gives hdr false, so no countdown.
                if ((homeTowers == 2) && (enemyTowers == 2) && (hdr == true)) {
                    counter = 4; // Start Countdown, based on lowest unit count
                }

                if (hdr == false) {
                    counter = -1;
                }

                if ((counter > 1) && (timer == null)) {
                    // The stalemate countdown shows 9 and EndMatchCampaign runs after 10 seconds,
                    // whatever the game type.
                    timer = (GameObject)Instantiate(countdownTimer, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                    timer.GetComponent<CountdownText>().SetTimer(9);

                    // MINIGAME STOP
                    StopMineWatch();

                    Invoke("EndMatchCampaign", 10f);
                }
            }
        }
    }
    /// <summary>
    /// Counts columns, 0 to 3, whose enemyCol and friendCol values are both 0.
    /// </summary>
    private int DeadCols() {
        int counter = 0;
        
        if ((GodController.enemyCol[0] == 0) && (GodController.friendCol[0] == 0)) {
            counter++;
        }
        if ((GodController.enemyCol[1] == 0) && (GodController.friendCol[1] == 0)) {
            counter++;
        }
        if ((GodController.enemyCol[2] == 0) && (GodController.friendCol[2] == 0)) {
            counter++;
        }
        return counter;
    }

    /// <summary>
    /// fir, sec and thi are true when no friendly unit is in rows 1 to 3, and efir, esec and ethi
    /// the same for enemy units. Returns false as soon as units of either side still face a
    /// standing opposing tower, true if some column is empty on both sides with both towers up and
    /// both counts 0, and false otherwise.
    /// </summary>
    private bool AwkwardCheck(bool fir, bool sec, bool thi, bool efir, bool esec, bool ethi) {
        if ((!fir) && (enemyTower1 != null)) {
            return false;
        }
        if ((!sec) && (enemyTower2 != null)) {
            return false;
        }
        if ((!thi) && (enemyTower3 != null)) {
            return false;
        }

        if ((!efir) && (friendTower1 != null)) {
            return false;
        }
        if ((!esec) && (friendTower2 != null)) {
            return false;
        }
        if ((!ethi) && (friendTower3 != null)) {
            return false;
        }

        if ((fir) && (efir) && (GodController.friendCol[0] == 0) && (enemyTower1 != null) && (GodController.enemyCol[0] == 0) && (friendTower1 != null)) {
            return true;
        }

        if ((sec) && (esec) && (GodController.friendCol[1] == 0) && (enemyTower2 != null) && (GodController.enemyCol[1] == 0) && (friendTower2 != null)) {
            return true;
        }

        if ((thi) && (ethi) && (GodController.friendCol[2] == 0) && (enemyTower3 != null) && (GodController.enemyCol[2] == 0) && (friendTower3 != null)) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Counts standing enemy towers, 0 to 3; in Unity a destroyed tower compares equal to null.
    /// </summary>
    private int EnemyCheck() {
        int enemyTowers = 3;
        if (enemyTower1 == null) {
            enemyTowers--;
        }
        if (enemyTower2 == null) {
            enemyTowers--;
        }
        if (enemyTower3 == null) {
            enemyTowers--;
        }
        return enemyTowers;
    }

    /// <summary>
    /// The player-side counterpart, counting friendTower1 to 3.
    /// </summary>
    private int HomeCheck() {
        int homeTowers = 3;
        if (friendTower1 == null) {
            homeTowers--;
        }
        if (friendTower2 == null) {
            homeTowers--;
        }
        if (friendTower3 == null) {
            homeTowers--;
        }
        return homeTowers;
    }

    /// <summary>
    /// Stops the round and scores it: more standing towers wins; on a tie, GodController's
    /// friendlyTowers and enemyTowers counters decide, then casualties, where more enemy casualties
    /// favour the player, and otherwise a draw with result 0.
    /// </summary>
    private void EndMatchTwoPlayer() {

        GodController.SetUnderway(false);
        // END 2P GAME
        int homeTowers = HomeCheck();
        int enemyTowers = EnemyCheck();

        if (homeTowers == enemyTowers) {
            if (GodController.enemyTowers > GodController.friendlyTowers) {
                GodController.latestResult = -1;
                GodController.enemyWins++;
            } else if (GodController.friendlyTowers > GodController.enemyTowers) {
                GodController.latestResult = 1;
                GodController.friendWins++;
            } else if (GodController.enemyCasualties > GodController.friendlyCasualties) {
                GodController.latestResult = 1;
                GodController.friendWins++;
            } else if (GodController.enemyCasualties < GodController.friendlyCasualties) {
                GodController.latestResult = -1;
                GodController.enemyWins++;
            } else {
                GodController.latestResult = 0;
            }
        } else if ((enemyTowers - homeTowers) > 0) {
            GodController.latestResult = -1;
            GodController.enemyWins++;
        } else {
            GodController.latestResult = 1;
            GodController.friendWins++;
        }
        // The series ends when the round number equals numRounds or either side reaches
        // roundsToWin: with roundsToWin 2, a second win opens 2PGameOver even with rounds left;
        // otherwise 2PBreak.
        if ((GodController.level == GodController.numRounds) || (GodController.enemyWins >= GodController.roundsToWin) || (GodController.friendWins >= GodController.roundsToWin)) {
            SceneManager.LoadScene("2PGameOver");
        } else {
            SceneManager.LoadScene("2PBreak");
        }
    }

    /// <summary>
    /// Clears used contracts, then records a draw, loss or win from standing towers and the tower
    /// difference as arcVictory, 3 home to 1 enemy giving 2, before loading CampaignPostBattle.
    /// </summary>
    private void EndMatchCampaign() {

        GodController.SetUnderway(false);
        GodController.GAMEUNLOCK.ClearUsedContracts();

        int homeTowers = HomeCheck();
        int enemyTowers = EnemyCheck();

        if (homeTowers == enemyTowers) {
            GodController.latestResult = 0;
        } else if ((enemyTowers - homeTowers) > 0) {
            GodController.latestResult = -1;
            GodController.enemyWins++;
        } else {
            GodController.latestResult = 1;
            GodController.friendWins++;
        }
        GodController.arcVictory = homeTowers - enemyTowers;
        // levelTime turns from the start timestamp into elapsed seconds here.
        GodController.levelTime = Time.time - GodController.levelTime;
        SceneManager.LoadScene("CampaignPostBattle");
    }

    private void EndMatchArcade() {
        GodController.GAMEUNLOCK.ClearUsedContracts();
        // A lost match, HomeAlive false, goes to ArcadeRetry with levelTime 0 and voluntaryDefeat
        // cleared.
        if (HomeAlive == false) {

            GodController.SetUnderway(false);
            GodController.voluntaryDefeat = false;
            GodController.levelTime = 0;
            SceneManager.LoadScene("ArcadeRetry");
        } else {
            GodController.SetUnderway(false);
            int homeTowers = HomeCheck();
            int enemyTowers = EnemyCheck();
            // arcVictory grades a win: 2 when all enemy towers are down and all three home towers
            // stand; 1 for 3 home against 1 enemy, or all enemy towers down with at least 2 home;
            // 0 otherwise, for example 2 home against 1 enemy.
            if (enemyTowers == 0 && homeTowers == 3) {
                GodController.arcVictory = 2;
            } else if (enemyTowers == 1 && homeTowers == 3 || enemyTowers == 0 && homeTowers > 1) {
                GodController.arcVictory = 1;
            } else {
                GodController.arcVictory = 0;
            }
            GodController.levelTime = Time.time - GodController.levelTime;
            SceneManager.LoadScene("ArcadeVictory");
        }
    }

    /// <summary>
    /// Default random layout for the current level.
    /// </summary>
    private void InitBoulder() {
        InitBoulder(true, 0, 0, 0, 0, 0, 0, GodController.level, -1, -1, -1);
    }

    /// <summary>
    /// rand chooses a level-based random layout; otherwise first, second and third give each lane's
    /// HP, lanes at 0 or below stay empty, and whichA to whichC fix the prefab or pass -1 to use
    /// the random frank.
    /// </summary>
    private void InitBoulder(bool rand, float first, float second, float third, int firstArm, int secondArm, int thirdArm, int theLevel, int whichA, int whichB, int whichC) {
        int pick = -1;
        int frank = 0;

        // frank is 0 or 1; one roll in twenty re-picks it from 0 to 4.
        frank = Random.Range(0, 2);
        if (UnityEngine.Random.Range(0, 20) == 1) {
            frank = UnityEngine.Random.Range(0, 5);
        }

        if (rand) {
            // pick follows the level: below -5 it is -2 to 2, below 10 it is 0 to 2, below 20 it
            // is 1 to 5, and otherwise 1 to 8. Values with no case, such as 0 or negatives, place
            // no boulder.
            if (theLevel < -5) {
                pick = Random.Range(-2, 3);
            } else if (theLevel < 10) {
                pick = Random.Range(0, 3);
            } else if (theLevel < 20) {
                pick = Random.Range(1, 6);
            } else { pick = Random.Range(1, 9); }
            // Example at level 12: HP 100 + 48 = 148 and armor 2 + 6 = 8; a lone boulder from
            // cases 1 to 3 gets 200 more, 348.
            float boulderHP = 100 + (theLevel * 4f);
            int boulderAR = 2 + (int)(theLevel * 0.5f);

            // Cases 1 to 3 block one lane, 0, 1 or 2; cases 4 and 5 block lanes 0 and 2; case 6
            // lanes 1 and 2; cases 7 and 8 all three. Above level 20 each further boulder re-rolls
            // its prefab between 0 and 1.
            switch (pick) {
                case 1:
                    RezBoulder(frank, 0, boulderHP + 200, boulderAR, theLevel);
                    break;
                case 2:
                    RezBoulder(frank, 1, boulderHP + 200, boulderAR, theLevel);
                    break;
                case 3:
                    RezBoulder(frank, 2, boulderHP + 200, boulderAR, theLevel);
                    break;
                case 4:
                    RezBoulder(frank, 0, boulderHP, boulderAR, theLevel);
                    if (theLevel > 20) {
                        frank = Random.Range(0, 2);
                    }
                    RezBoulder(frank, 2, boulderHP, boulderAR, theLevel);
                    break;
                case 5:
                    RezBoulder(frank, 0, boulderHP, boulderAR, theLevel);
                    if (theLevel > 20) {
                        frank = Random.Range(0, 2);
                    }
                    RezBoulder(frank, 2, boulderHP, boulderAR, theLevel);
                    break;
                case 6:
                    RezBoulder(frank, 1, boulderHP, boulderAR, theLevel);
                    if (theLevel > 20) {
                        frank = Random.Range(0, 2);
                    }
                    RezBoulder(frank, 2, boulderHP, boulderAR, theLevel);
                    break;
                case 7:
                case 8:
                case 9:
                    RezBoulder(frank, 0, boulderHP, boulderAR, theLevel);
                    if (theLevel > 20) {
                        frank = Random.Range(0, 2);
                    }
                    RezBoulder(frank, 1, boulderHP, boulderAR, theLevel);

                    if (theLevel > 20) {
                        frank = Random.Range(0, 2);
                    }
                    RezBoulder(frank, 2, boulderHP, boulderAR, theLevel);
                    break;
            }
        } else {
            if (first > 0) {
                if (whichA > -1) {
                    RezBoulder(whichA, 0, first, firstArm, theLevel);
                } else {
                    RezBoulder(frank, 0, first, firstArm, theLevel);
                }
            }
            if (second > 0) {
                if (whichB > -1) {
                    RezBoulder(whichB, 1, second, secondArm, theLevel);
                } else {
                    RezBoulder(frank, 1, second, secondArm, theLevel);
                }
            }
            if (third > 0) {
                if (whichC > -1) {
                    RezBoulder(whichC, 2, third, thirdArm, theLevel);
                } else {
                    RezBoulder(frank, 2, third, thirdArm, theLevel);
                }
            }
        }
    }

    /// <summary>
    /// Creates prefab which at the lane's spawn point and sets its HP and armor through BoulderAI.
    /// </summary>
    private void RezBoulder(int which, int lane, float hp, int armor, int theLevel) {
        if (GodController.gameType == GodController.GameType.TwoPlayer) {
            // In two-player the stored spawn point is lowered by 0.6 before each spawn, and the
            // change remains in boulderPositions.
            boulderPositions[lane].y -= 0.6f;
        }
        GameObject tempObj = (GameObject)Instantiate(boulder[which], boulderPositions[lane], Quaternion.identity);
        BoulderAI boul = tempObj.GetComponent<BoulderAI>();
        boul.SetHP(hp, armor);
    }

    // FireSingleEnemyBullet()
    //
    // Randomly Activates an Enemy Ballista, based on number of enemy bullets.
    private void FireSingleEnemyBullet() {
        // FindLiveTower returns -1 when the randomly picked tower is gone, so that check fires
        // nothing instead of retrying; with one enemy tower left, about one in three of the checks
        // that reach here fires.
        int which = FindLiveTower();

        if (which != -1) {
            // Tower numbers are 1-based and ballista indexes 0-based.
            enemyBallistas[which - 1].GetComponent<EnemyBulletShooter>().SetupBullet(false);
        }
    }

    // FireAllEnemyBullets()
    //
    // Try to launch a bullet from all living towers.
    [ContextMenu("FireAllEnemyBullets")]
    public void FireAllEnemyBullets() {
        // Inspector context-menu command: each standing enemy tower's ballista sets up a shot.
        if (enemyTower1) {
            enemyBallistas[0].GetComponent<EnemyBulletShooter>().SetupBullet(false);
        }
        if (enemyTower2) {
            enemyBallistas[1].GetComponent<EnemyBulletShooter>().SetupBullet(false);
        }
        if (enemyTower3) {
            enemyBallistas[2].GetComponent<EnemyBulletShooter>().SetupBullet(false);
        }
    }

    // FindLiveTower()
    //
    // Returns the number of a live tower. -1 otherwise.
    private int FindLiveTower() {
        // Returns -1 at once when all three enemy towers are gone; otherwise picks 1, 2 or 3
        // evenly and returns it only if that tower still stands.
        if ((enemyTower1 == null) && (enemyTower2 == null) && (enemyTower3 == null)) {
            return -1;
        }

        int pick = Random.Range(1, 4);

        switch (pick) {
            case 1:
                if (enemyTower1) {
                    return 1;
                }
                break;
            case 2:
                if (enemyTower2) {
                    return 2;
                }
                break;
            case 3:
                if (enemyTower3) {
                    return 3;
                }
                break;
            default:
                FindLiveTower();
                break;
        }
        return -1;
    }

    // DecreaseTimer()
    //
    // Decrease the timer, ending the level.
    private void DecreaseTimer() {

        // Progress skills automatically

        SkillCool();

        // Runs once a second in two-player games; SkillCool runs first on every tick, and the
        // clock only counts down while the game is underway.
        if (GodController.UNDERWAY) {

            GodController.timeLimit -= 1;
            // Example: timeLimit 125 shows "2:05".
            string str = string.Format("{0}:{1:00}", (int)GodController.timeLimit / 60, (int)GodController.timeLimit % 60);
            ShowTime(str);
            float min = (int)GodController.timeLimit / 60;

            // Below 7 seconds, once per round because of launchedEnd, a 6-second countdown appears
            // if none exists and EndMatchTwoPlayer runs 7 seconds later.
            if ((GodController.timeLimit < 7) && (launchedEnd == false)) {
                launchedEnd = true;
                if (timer == null) {
                    timer = (GameObject)Instantiate(countdownTimer, this.transform.position + (Vector3.back * 3f), Quaternion.identity);
                    timer.GetComponent<CountdownText>().SetTimer(6);
                }

                // MINIGAME STOP
                StopMineWatch();

                Invoke("EndMatchTwoPlayer", 7f);
            }
            // Each drop in whole minutes calls IncreaseEverything with the minutes elapsed, except
            // when that is 1. With a 3-minute limit: at 179 seconds minutes are 2 and elapsed 1,
            // skipped; at 119 it receives 2; at 59 it receives 3.
            if (min < minutesLeft) {
                minutesLeft = (int)min;
                if (GodController.timeLimitMinutes - minutesLeft != 1) {
                    IncreaseEverything(GodController.timeLimitMinutes - minutesLeft);
                }
            }
        }
    }
    /// <summary>
    /// Escalation step: nothing happens while an end countdown exists; otherwise a screen effect
    /// plays, bullet levels rise, and every standing tower's speed drops by 1.
    /// </summary>
    private void IncreaseEverything(int amt) {
        // Dont spawn anything while the end countdown runs
        if (timer != null)
            return;

        // FX
        this.pudm.AddEffect(10);

        if (GodController.gameType == GodController.GameType.TwoPlayer) {
            // Two-player adds 2, so amt 2 gives LevelUpBullets(4); campaigns also raise the army's
            // spell bonus by amt.
            GodController.LevelUpBullets(amt + 2);
        } else if (GodController.gameType == GodController.GameType.Campaign) {
            OverWorldDataLoader.camp.adventure.tempArmy.IncrementSpellBonus(amt);
            GodController.LevelUpBullets(amt);
        } else {
            GodController.LevelUpBullets(amt);
        }

        DecreaseTowerSpeeds();
    }

    /// <summary>
    /// Calls DecreaseSpeed(1f) on each standing tower of both sides.
    /// </summary>
    public void DecreaseTowerSpeeds()
    {
        if (enemyTower1 != null)
        {
            enemyTower1.GetComponent<TowerAI>().DecreaseSpeed(1f);
        }
        if (enemyTower2 != null)
        {
            enemyTower2.GetComponent<TowerAI>().DecreaseSpeed(1f);
        }
        if (enemyTower3 != null)
        {
            enemyTower3.GetComponent<TowerAI>().DecreaseSpeed(1f);
        }

        if (friendTower1 != null)
        {
            friendTower1.GetComponent<TowerAI>().DecreaseSpeed(1f);
        }
        if (friendTower2 != null)
        {
            friendTower2.GetComponent<TowerAI>().DecreaseSpeed(1f);
        }
        if (friendTower3 != null)
        {
            friendTower3.GetComponent<TowerAI>().DecreaseSpeed(1f);
        }
    }

    // ShowTime()
    //
    // Displays the time for the users; same on both sides.
    private void ShowTime(string txt) {

        for (int i = 0; i < timeKeeper.Length; i++) {
            timeKeeper[i].text = txt;
            timeKeeper[i].transform.parent.GetComponent<TextMesh>().text = txt;
        }
    }

    // LoadBackground()
    //
    // Loads a background scene / stylesheet / column settings.
    private void LoadBackground(string name, int lvl) {

        // Loads the named prefab from Resources/backgrounds and paints it with lvl modulo 10, so
        // level 23 uses palette 3.
        GameObject bg = (GameObject)(Instantiate(Resources.Load("backgrounds/" + name), Vector3.zero, Quaternion.identity));

        background = bg.GetComponent<Backgrounds>();

        background.PaintBackground(lvl % 10);

        // 2 player, load 2 backgrounds
        if (GodController.gameType == GodController.GameType.TwoPlayer) {
            // Two-player makes a second copy: the first moves to y -0.57 and z 10, the second sits
            // at z 10.1, and background ends up referring to the second.
            bg.transform.position = new Vector3(0f, -0.57f, 10f);

            GameObject bg2 = (GameObject)(Instantiate(Resources.Load("backgrounds/" + name), Vector3.zero, Quaternion.identity));

            background = bg2.GetComponent<Backgrounds>();
            background.PaintBackground(lvl % 10);
            bg2.transform.position = new Vector3(0f, 0f, 10.1f);
        }
    }

    /// <summary>
    /// which is 1-based, so 1 shows casualtyText[0].
    /// </summary>
    public void ShowCasualty(int which) {
        casualtyText[which - 1].gameObject.SetActive(true);
        casualtyText[which - 1].ShowCount(which);
    }

    /// <summary>
    /// Besides setting the global flag, a mining battle shows the stopwatch and starts MineWatch
    /// once a second; the static GodController.SetUnderway calls elsewhere here do not.
    /// </summary>
    public void SetUnderway(bool val) {
        GodController.SetUnderway(val);

        if (GodController.battleType == GodController.BattleType.Mining) {
            stopwatch.transform.parent.gameObject.SetActive(true);
            InvokeRepeating("MineWatch", 1f, 1f);
        }
    }

    /// <summary>
    /// Cancels the stopwatch ticks and blanks its text; called whenever an end countdown starts.
    /// </summary>
    private void StopMineWatch() {
        CancelInvoke("MineWatch");

        if (stopwatch != null) {
            GodController.TextWriter(stopwatch, string.Empty, Color.black);
        }
    }

    /// <summary>
    /// Once a second: counts down and, when mineTimer drops below 1, stops play and loads
    /// ArcadeVictory in arcade or CampaignPostBattle otherwise.
    /// </summary>
    private void MineWatch() {
        mineTimer--;
        if (mineTimer < 1) {
            GodController.SetUnderway(false);
            if (GodController.gameType == GodController.GameType.Arcade) {
                SceneManager.LoadScene("ArcadeVictory");
            } else {
                SceneManager.LoadScene("CampaignPostBattle");
            }
        }

        if (stopwatch != null) {
            // Text shows when mineTimer modulo 15 is 0 or 10 to 14, or below 15, and only without
            // a countdown: counting down from 59 it shows 59 to 55, hides 54 to 46, shows 45 to
            // 40, and stays on for the last 15 seconds.
            if (((mineTimer % 15 < 1) || (mineTimer % 15 > 9) || (mineTimer < 15)) && (timer == null)) {
                GodController.TextWriter(stopwatch, "Time Left:\n" + mineTimer.ToString(), Color.black);
            } else {
                GodController.TextWriter(stopwatch, string.Empty, Color.black);
            }
        }
    }

    /// <summary>
    /// Adds seconds to both the countdown and levelTime and shows the new total at once.
    /// </summary>
    public void AddMineTime(int num) {
        GodController.levelTime += num;
        mineTimer += num;
        if (stopwatch != null) {
            GodController.TextWriter(stopwatch, "Time Left:\n" + mineTimer.ToString(), Color.black);
        }
    }

    // KillMine()
    //
    // Keep track of how many mines are left. If zero then end game.
    public void KillMine() {
        // Counts a broken rock; at exactly zero the battle ends, and in a tutorial state 100 is
        // set so TutorialStartup runs step 101.
        minesLeft--;

        if (minesLeft == 0) {
            GodController.SetUnderway(false);
            if (GodController.gameType == GodController.GameType.Arcade) {
                SceneManager.LoadScene("ArcadeVictory");
            } else if (GodController.gameType == GodController.GameType.Tutorial) {
                GodController.tutorialState = 100;
                TutorialStartup();
            } else {
                SceneManager.LoadScene("CampaignPostBattle");
            }
        }
    }

    // GameCheckAI()
    //
    // AI routine to battle.
    private void GameCheckAI() {

        // Runs every 5 seconds of campaign play, so AItimer reaches 600 after 120 calls, ten
        // minutes in. The primed catapult prefab appears once at exactly 600, and from then on
        // every call fires all enemy catapults for 300 damage with mindmg 50.
        AItimer += 5;
        if (AItimer == 600) {
            Instantiate(Resources.Load("EnemyCatapultPrimed"), new Vector3(0, 5.02f, -7f), Quaternion.identity);
        }
        if (AItimer >= 600) {

            ActivateCatapult("Enemy", 300, 99, 50);
        }
        // HomeCheck's count is not kept; GameCheck does the end test.
        HomeCheck();
        GameCheck();
    }

    // SkillCool()
    //
    // Iterates one second through the skill bar.
    private void SkillCool() {

        // Counts a second only while underway, so time before the battle starts does not advance
        // skills.
        if (GodController.UNDERWAY) {
            cooldownClock++;

            // Skills per second check
            if (fsmc != null) {
                fsmc.ProcessTimers(cooldownClock);
            }

            if (esmc != null) {
                esmc.ProcessTimers(cooldownClock);
            }

            // Low-level AI for Campaign
            if (GodController.gameType == GodController.GameType.Campaign) {
                // Campaign AI runs on every fifth tick.
                if ((cooldownClock % 5) == 0) {
                    GameCheckAI();
                }

            }

            // Every minute, power up everything
            if ((cooldownClock % 60) == 0) {

                // Every 60 ticks arcade and campaign games escalate by elapsed minutes, passing 3
                // at tick 180; two-player escalates through DecreaseTimer instead.
                if ((GodController.gameType == GodController.GameType.Arcade) || (GodController.gameType == GodController.GameType.Campaign)) {
                    IncreaseEverything(cooldownClock / 60);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the boss victory announcer from Resources.
    /// </summary>
    public void ShowVictory() {
        GameObject tempNotice = Resources.Load("data/boss/BossVictoryAnnouncer") as GameObject;

        Instantiate(tempNotice);
    }

    /// <summary>
    /// Reports one screen name per mode to MedalSystem when it exists; campaign games report by
    /// battle type, and other battle types report nothing.
    /// </summary>
    private void RunAnalyticsScreen() {
        if (GodController.gameType == GodController.GameType.Arcade) {
            if (MedalSystem.current != null) {
                MedalSystem.current.AnalyticsReportScreen("Arcade Start");
            }
        } else if (GodController.gameType == GodController.GameType.TwoPlayer) {
            if (MedalSystem.current != null) {
                MedalSystem.current.AnalyticsReportScreen("2 Player Start");
            }
        }  else if (GodController.gameType == GodController.GameType.Tutorial) {
            if (MedalSystem.current != null) {
                MedalSystem.current.AnalyticsReportScreen("Tutorial");
            }
        } else if (GodController.gameType == GodController.GameType.Campaign) {
            if (GodController.battleType == GodController.BattleType.Mining) {
                if (MedalSystem.current != null) {
                    MedalSystem.current.AnalyticsReportScreen("Mining");
                }
            } else if (GodController.battleType == GodController.BattleType.Quest) {
                if (MedalSystem.current != null) {
                    MedalSystem.current.AnalyticsReportScreen("Artifact Start");
                }
            } else if (GodController.battleType == GodController.BattleType.Campaign) {
                if (MedalSystem.current != null) {
                    MedalSystem.current.AnalyticsReportScreen("Campaign Start");
                }
            }
        }
    }

    /// <summary>
    /// When the app is paused the pause menu opens as if settings had been tapped; returning does
    /// not resume play, the player uses the menu.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (inMenu == false) {

                Time.timeScale = 0f;
                inMenu = true;
                GameObject pauseObject = (GameObject)Instantiate(pauseMenu, new Vector3(0f, 0f, -7f), Quaternion.identity);
                pauseInstance = pauseObject.GetComponent<PauseMenu>();
                pauseInstance.parentWindow = this.gameObject;
            }
        } 
    }

    /// <summary>
    /// which must be 1 to 3, other values do nothing, and the chosen tower must still exist because
    /// its position is read.
    /// </summary>
    public void ExplodeTowers(int which, string faction) {
        if (faction == "Friendly") {
            if (which == 1) {
                Instantiate(towerExplosion, friendTower1.transform.position, Quaternion.identity);
            } else if (which == 2) {
                Instantiate(towerExplosion, friendTower2.transform.position, Quaternion.identity);

            } else if (which == 3) {
                Instantiate(towerExplosion, friendTower3.transform.position, Quaternion.identity);
            }
        } else {
            if (which == 1) {
                Instantiate(towerExplosion, enemyTower1.transform.position, Quaternion.identity);
            } else if (which == 2) {
                Instantiate(towerExplosion, enemyTower2.transform.position, Quaternion.identity);
            } else if (which == 3) {
                Instantiate(towerExplosion, enemyTower3.transform.position, Quaternion.identity);
            }
        }
    }

    public void EndGameCamera() {
        Camera.current.transform.position = new Vector3(20, 20, 20);
    }

    /// <summary>
    /// Inspector context-menu commands: call Damage with fixed arguments on every standing tower of
    /// one side, then run GameCheck.
    /// </summary>
    [ContextMenu("KillFriendlyTowers")]
    public void KillFriendlyTowers() {
        if (friendTower1 != null) {
            friendTower1.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
        }
        if (friendTower2 != null) {
            friendTower2.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
        }
        if (friendTower3 != null) {
            friendTower3.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
        }
        GameCheck();
    }

    [ContextMenu("KillEnemyTowers")]
    public void KillEnemyTowers() {
        if (enemyTower1 != null) {
            enemyTower1.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
        }
        if (enemyTower2 != null) {
            enemyTower2.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
        }
        if (enemyTower3 != null) {
            enemyTower3.GetComponent<TowerAI>().Damage(999999, 999999, 1, null, 999999);
        }
        GameCheck();
    }

    /// <summary>
    /// Inspector command that rolls a power-up through pumc.
    /// </summary>
    [ContextMenu("SpawnPowerup")]
    public void SpawnPowerup() {
        pumc.RollForPowerUp(3);
    }

    // SCREEN SHAKE

    public void ShakeCam() {
        // A big shake lasts one second, a small one 0.2 seconds.
        StartCoroutine(Shake(true));
    }

    public void ShakeCamSmall() {
        StartCoroutine(Shake(false));
    }

    IEnumerator Shake(bool big) {
        float elapsed = 0.0f;
        if (big) {
            duration = 1f;
        } else {
            duration = 0.2f;
        }

        // The start position is recorded so the vertical offset is applied to its height.
        Vector3 originalCamPos = Camera.main.transform.position;

        while (elapsed < duration) {

            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The damper keeps full strength for the first 75% of the shake and then falls
            // linearly to 0: at 87.5% done it is 1 - (4 × 0.875 - 3) = 0.5.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = UnityEngine.Random.value * 2.0f - 1.0f;
            // Offsets are random within plus or minus magnitude times damper; x replaces the
            // camera's x outright, y is added to the start height and z stays.
            float y = UnityEngine.Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            // While a menu is open the camera is left alone, but the coroutine keeps counting.
            if (inMenu == false) {
                Camera.main.transform.position = new Vector3(x, originalCamPos.y + y, originalCamPos.z);
            }
            yield return null;
        }

        // The camera ends at a fixed position rather than at the one recorded at the start.
        Camera.main.transform.position = new Vector3(0f, 4.395501f, -10f);
    }

    public void SetArmyBlocker(bool which) {

        if (armyBlocker != null) {
            armyBlocker.SetActive(which);
        }
    }

    public void InvokeMining() {
        // Each call loads another rock manager from Resources; Start's mining path and the mining
        // tutorial both call it.
        Instantiate(Resources.Load("soldiers/mine/mineRockManager", typeof(GameObject)));
    }
}
