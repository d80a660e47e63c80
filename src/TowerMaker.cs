/*
 * Builds the six battle towers when the scene starts. Positions 0–2 use the bot army fields and
 * become friendTower1–3; positions 3–5 use the top army fields and become enemyTower1–3. Awake
 * first writes army indices into GodController's static fields and, for some campaign bosses,
 * shifts the stored positions. Only then does it call InitTowers for every position, so those
 * shifts reach the spawned objects. InitTowers turns an army index into a prefab index plus
 * optional custom unit names, and ConstructTower loads and places the top, ballista and pillar
 * prefabs. ConstructTower also registers the pillar with GameController.
 */
using UnityEngine;

public class TowerMaker : MonoBehaviour {

    /// <summary>
    /// Per-position spawn points indexed 0–5; each array needs at least six entries because Awake
    /// and ConstructTower index them by position.
    /// </summary>
    public Vector3[] PillarPos;     
    public Vector3[] TowerTopPos;   
    public Vector3[] BallistaPos;

    /// <summary>
    /// Prefab name stems indexed by prefab index 0–15. ConstructTower appends "-Towertop",
    /// "-Ballista" or "-Tower" and loads the result from "tower/go/" in Resources.
    /// </summary>
    private string[] TowerNames = new string[16] { "Humans1", "Humans1-2P"
                                                  ,"HumansEnemy1","HumansEnemy1-2P"
                                                  ,"Goblins1","Goblins1-2P"
                                                  ,"GoblinsEnemy1","GoblinsEnemy1-2P"
                                                  ,"Slimes1","Slimes1-2P"
                                                  ,"SlimesEnemy1","SlimesEnemy1-2P"
                                                  ,"Dwarf1","Dwarf1-2P"
                                                  ,"DwarfEnemy1", "DwarfEnemy1-2P"
                                                    };

    /// <summary>
    /// Enemy army indices for arcade, chosen by level % 10. For example, level 12 gives slot 2 and
    /// value 6, which is used directly as "GoblinsEnemy1". Level 10 gives slot 0 and value 38,
    /// which goes through the custom switch in InitTowers.
    /// </summary>
    private int[] arcadeEnemies = new int[10] { 38, 2, 6, 10, 14, 18, 22, 26, 30, 34 };

    public void Awake()
    {
        //Full game start
        if(GodController.gameType == GodController.GameType.Campaign)
        {
            // In campaign all three bottom positions take the adventure's chosen army skin.
            var armyNumber = OverWorldDataLoader.camp.adventure.armySkin;
            GodController.botTowerRightArmy = armyNumber;
            GodController.botTowerLeftArmy = armyNumber;
            GodController.botTowerCenterArmy = armyNumber;

            if(GodController.battleType == GodController.BattleType.Campaign)
            {
                var thisCamp = OverWorldDataLoader.camp.adventure.campaign[OverWorldDataLoader.camp.adventure.campaignPointer];
                var bossName = thisCamp.bossName;
                // These boss fights raise the three top-row positions by 10 units on y.
                if(bossName == "Colossus" || bossName == "Castle" || bossName == "WarGolem" || bossName == "PortalBot" || bossName == "ElderSlime")
                {
                    // i covers the top positions 3–5; i - 3 gives the matching bottom position
                    // 0–2.
                    for(var i = 3; i <= 5; i++)
                    {
                        TowerTopPos[i] += Vector3.up * 10f;
                        PillarPos[i] += Vector3.up * 10f;
                        BallistaPos[i] += Vector3.up * 10f;

                        if (bossName == "WarGolem")
                        {
                            // For WarGolem only, the bottom row is also lowered by 2.5 units.
                            TowerTopPos[i - 3] += Vector3.up * -2.5f;
                            PillarPos[i - 3] += Vector3.up * -2.5f;
                            BallistaPos[i - 3] += Vector3.up * -2.5f;
                        }
                    }

                    if(bossName == "WarGolem")
                    {
                        // The castles are moved by the same offsets as their tower rows so they
                        // stay aligned with them.
                        GameController.current.HomeCastle.transform.position += Vector3.up * -2.5f;
                        GameController.current.EnemyCastle.transform.position += Vector3.up * 10f;
                    }

                }
            }

        }
        //Arcade mode
        else if(GodController.gameType == GodController.GameType.Arcade)
        {
            // Arcade only overwrites the top-row armies; the bottom row keeps whatever
            // GodController already holds.
            var armyNumber = arcadeEnemies[GodController.level % 10];
            GodController.topTowerLeftArmy = armyNumber;
            GodController.topTowerCenterArmy = armyNumber;
            GodController.topTowerRightArmy = armyNumber;

        }

        // Runs after all position adjustments above, since ConstructTower reads the arrays at
        // spawn time.
        for (var i = 0; i < 6; i++)
        {
            InitTowers(i);
        }

    }

    /// <summary>
    /// Maps a position 0–5 to its GodController army field; any other position returns 0.
    /// </summary>
    public int GetPositionArmy(int position)
    {
        switch(position)
        {
            case 0:
                return GodController.botTowerLeftArmy;
            case 1:
                return GodController.botTowerCenterArmy;
            case 2:
                return GodController.botTowerRightArmy;
            case 3:
                return GodController.topTowerLeftArmy;
            case 4:
                return GodController.topTowerCenterArmy;
            case 5:
                return GodController.topTowerRightArmy;
            default:
                return 0;
        }
    }




    /// <summary>
    /// Army indices 0–15 are used directly as the prefab index. Indices 16–39 go through the
    /// switch, which picks a prefab index plus custom soldier and champion names. For example, 21
    /// uses "Humans1-2P" with skin-2 human units, and 38 pairs goblin soldiers with
    /// "EnemyDemonMiniBoss".
    /// </summary>
    public void InitTowers(int position)
    {
        var ind = GetPositionArmy(position);
        

        var barNum = 0;
        var pillarNum = string.Empty;
        var topNum = string.Empty;

        if(ind > 15)
        {
            switch(ind)
            {
                case 16:
                    barNum = 0;
                    pillarNum = "2PFriendlyUndeadSoldier";
                    topNum = "2PFriendlyUndeadChamp";
                    break;
                case 17:
                    barNum = 1;
                    pillarNum = "2PFriendlyUndeadSoldier";
                    topNum = "2PFriendlyUndeadChamp";
                    break;
                case 18:

                    barNum = 2;
                    pillarNum = "2PEnemyUndeadSoldier";
                    topNum = "2PEnemyUndeadChamp";
                    break;
                case 19:
                    barNum = 3;
                    pillarNum = "2PEnemyUndeadSoldier";
                    topNum = "2PEnemyUndeadChamp";
                    break;

                case 20:
                    barNum = 0;
                    pillarNum = "2PFriendlyHumanSoldierSkin2";
                    topNum = "2PFriendlyHumanChampSkin2";
                    break;
                case 21:
                    barNum = 1;
                    pillarNum = "2PFriendlyHumanSoldierSkin2";
                    topNum = "2PFriendlyHumanChampSkin2";
                    break;
                case 22:

                    barNum = 2;
                    pillarNum = "2PEnemyHumanSoldierSkin2";
                    topNum = "2PEnemyHumanChampSkin2";
                    break;
                case 23:
                    barNum = 3;
                    pillarNum = "2PEnemyHumanSoldierSkin2";
                    topNum = "2PEnemyHumanChampSkin2";
                    break;
                case 24:
                    barNum = 4;
                    pillarNum = "2PFriendlyGoblinSoldierSkin2";
                    topNum = "2PFriendlyGoblinChampSkin2";
                    break;
                case 25:
                    barNum = 5;
                    pillarNum = "2PFriendlyGoblinSoldierSkin2";
                    topNum = "2PFriendlyGoblinChampSkin2";
                    break;
                case 26:

                    barNum = 6;
                    pillarNum = "2PEnemyGoblinSoldierSkin2";
                    topNum = "2PEnemyGoblinChampSkin2";
                    break;
                case 27:
                    barNum = 7;
                    pillarNum = "2PEnemyGoblinSoldierSkin2";
                    topNum = "2PEnemyGoblinChampSkin2";
                    break;
                case 28:
                    barNum = 8;
                    pillarNum = "2PFriendlySlimeSoldierSkin2";
                    topNum = "2PFriendlySlimeChampSkin2";
                    break;
                case 29:
                    barNum = 9;
                    pillarNum = "2PFriendlySlimeSoldierSkin2";
                    topNum = "2PFriendlySlimeChampSkin2";
                    break;
                case 30:

                    barNum = 10;
                    pillarNum = "2PEnemySlimeSoldierSkin2";
                    topNum = "2PEnemySlimeChampSkin2";
                    break;
                case 31:
                    barNum = 11;
                    pillarNum = "2PEnemySlimeSoldierSkin2";
                    topNum = "2PEnemySlimeChampSkin2";
                    break;
                case 32:
                    barNum = 12;
                    pillarNum = "2PFriendlyDwarfSoldierSkin2";
                    topNum = "2PFriendlyDwarfChampSkin2";
                    break;
                case 33:
                    barNum = 13;
                    pillarNum = "2PFriendlyDwarfSoldierSkin2";
                    topNum = "2PFriendlyDwarfChampSkin2";
                    break;
                case 34:

                    barNum = 14;
                    pillarNum = "2PEnemyDwarfSoldierSkin2";
                    topNum = "2PEnemyDwarfChampSkin2";
                    break;
                case 35:
                    barNum = 15;
                    pillarNum = "2PEnemyDwarfSoldierSkin2";
                    topNum = "2PEnemyDwarfChampSkin2";
                    break;

                case 36:
                    barNum = 0;
                    pillarNum = "2PFriendlyHumanSoldierSkin2";
                    topNum = "2PFriendlyHumanChampSkin2";

                    break;
                case 37:
                    barNum = 1;
                    pillarNum = "2PFriendlyHumanSoldierSkin2";
                    topNum = "2PFriendlyHumanChampSkin2";
                    break;
                case 38:

                    barNum = 2;
                    pillarNum = "2PEnemyGoblinSoldierSkin2";
                    topNum = "EnemyDemonMiniBoss";
                    break;
                case 39:
                    barNum = 3;
                    pillarNum = "2PEnemyGoblinSoldierSkin2";
                    topNum = "EnemyDemonMiniBoss";
                    break;

                default:
                    barNum = 0;
                // An index above 39 returns here, so no tower at all is built for that position.
                return;
            }
            
        }
        else
        {
            barNum = ind;
            
            
        }


        // The tower is built first so that GameController's tower field for this position already
        // holds the new pillar when its TowerAI is looked up below.
        ConstructTower(barNum, position);

        if (ind > 15 && pillarNum != string.Empty && topNum != string.Empty)//si estamos usando un pillar con tower personalizados
        {
            // This LoadUnits call runs after any mining or arcade LoadUnits call made inside
            // ConstructTower on the same tower.
            TowerAI TA;
            switch (position)
            {
                case 0:
                    TA = GameController.current.friendTower1.GetComponent<TowerAI>();
                    break;
                case 1:
                    TA = GameController.current.friendTower2.GetComponent<TowerAI>();
                    break;
                case 2:
                    TA = GameController.current.friendTower3.GetComponent<TowerAI>();
                    break;
                case 3:
                    TA = GameController.current.enemyTower1.GetComponent<TowerAI>();
                    break;
                case 4:
                    TA = GameController.current.enemyTower2.GetComponent<TowerAI>();
                    break;
                case 5:
                    TA = GameController.current.enemyTower3.GetComponent<TowerAI>();
                    break;
                
                default:
                    TA = null;
                    break;
            }
            if(TA != null)
            {
                TA.LoadUnits(pillarNum, topNum);
            }

        }




    }




    /// <summary>
    /// towerNumber numbers the towers 1–3 within each side. For example, position 1 gives 2 and
    /// position 4 gives 4 - 2 = 2.
    /// </summary>
    public void ConstructTower(int ind, int position)
    {
        var towerNumber = 0;

        if(position > 2)
        {
            towerNumber = position - 2;
        }
        else
        {
            towerNumber = position + 1;
        }
        
        Vector3 rot;
        string path;
        // For example, prefab index 6 gives "tower/go/GoblinsEnemy1-Towertop".
        path = "tower/go/" + TowerNames[ind] + "-Towertop";
             
        //Instantiate TOP
        if(GodController.gameType == GodController.GameType.TwoPlayer)
        {
            // In two-player the top row's tower top is turned -180° on z. In other modes the
            // bottom row's top gets (0,180,180) instead, and the top row keeps no rotation.
            if (position > 2)
            {                
                rot = new Vector3(0f, 0f, -180f);
            }
            else
            {                
                rot = new Vector3(0f, 0f, 0f);
            }
        }
        else
        {
            if (position > 2)
            {
                rot = new Vector3(0f, 0f, 0f);
            }
            else
            {
                rot = new Vector3(0f, 180f, 180f);
            }
        }


        var gTop = Instantiate(Resources.Load(path, typeof(GameObject)), TowerTopPos[position], Quaternion.Euler(rot)) as GameObject;

        if(GodController.gameType == GodController.GameType.TwoPlayer)
        {
            // Two-player replaces the tower top's prefab scale with this fixed scale.
            gTop.transform.localScale = new Vector3(0.67f, 0.73f, 0.1f);
        }

        //Instantiate Ballista
        path = "tower/go/" + TowerNames[ind] + "-Ballista";
        // Ballistas are flipped 180° on z for the top row, in every mode.
        if (position > 2)
        {
            rot = new Vector3(0f, 0f, 180f);
        }
        else
        {
            rot = new Vector3(0f, 0f, 0f);
        }
        
        
        var gBal = Instantiate(Resources.Load(path, typeof(GameObject)), BallistaPos[position], Quaternion.Euler(rot)) as GameObject;

        //Instantiate Tower
        path = "tower/go/" + TowerNames[ind] + "-Tower";
        // Pillar rotation depends only on the row, not on the game mode.
        if (position > 2)
        {             
            rot = new Vector3(0f, 0f, -180f);
        }
        else
        {
            rot = new Vector3(0f, 180f, 180f);
        }
        

        //Spawning Tower
        
        var g = Instantiate(Resources.Load(path, typeof(GameObject)), PillarPos[position], Quaternion.Euler(rot)) as GameObject;

        //ENEMY MINING CAMP BONUS UNITS (DESIGNED TO DEFEND MINERS)
        if(position > 2 && GodController.battleType == GodController.BattleType.Mining)
        {
            // Enemy towers in mining battles get slime units. SetStats' second argument is
            // miningLevel * 5, so mining level 3 gives 15.
            g.GetComponent<TowerAI>().LoadUnits("2PEnemySlimeSoldier", "2PEnemySlimeChamp");
            g.GetComponent<TowerAI>().SetStats(1000f, OverWorldDataLoader.camp.adventure.miningLevel * 5, 10f);
        }
        else if (position > 2 && GodController.gameType == GodController.GameType.Arcade)
        {
            // Level 5 is checked before evenness, so levels such as 10 and 20 get slimes. Other
            // even levels get goblins, and odd levels not divisible by 5 keep the prefab's units.
            if(GodController.level % 5 == 0)
            {
                g.GetComponent<TowerAI>().LoadUnits("2PEnemySlimeSoldier", "2PEnemySlimeChamp");
            }
            else if (GodController.level % 2 == 0)
            {
                g.GetComponent<TowerAI>().LoadUnits("2PEnemyGoblinSoldier", "2PEnemyGoblinChamp");
            }
        }
        



        //Getting Tower Ai
        TowerAI TA = g.GetComponent<TowerAI>();
        TA.towerNumber = towerNumber;
        TA.towerTop = gTop;

        if(position > 2)
        {
            // For enemy towers the ballista reference is the child named "EBallista2", not the
            // spawned root.
            TA.ballistaRef = GodController.getChildGameObject(gBal,"EBallista2");
        }
        else
        {
            TA.ballistaRef = gBal;
        }
        
       


        //Assigning towers
        switch (position)
        {
            case 0:
                GameController.current.friendTower1 = g;                
                break;
            case 1:
                GameController.current.friendTower2 = g;                
                break;
            case 2:
                GameController.current.friendTower3 = g;              
                break;
            case 3:
                GameController.current.enemyTower1 = g;
                // Only arcade, tutorial and campaign hand the enemy ballista shooter at the same
                // slot its tower; two-player skips this.
                if(GodController.gameType == GodController.GameType.Arcade || GodController.gameType == GodController.GameType.Tutorial || GodController.gameType == GodController.GameType.Campaign)
                {
                    GameController.current.enemyBallistas[0].GetComponent<EnemyBulletShooter>().homeTower = g;
                }
                break;
            case 4:
                GameController.current.enemyTower2 = g;
                if (GodController.gameType == GodController.GameType.Arcade || GodController.gameType == GodController.GameType.Tutorial || GodController.gameType == GodController.GameType.Campaign)
                {
                    GameController.current.enemyBallistas[1].GetComponent<EnemyBulletShooter>().homeTower = g;
                }
                break;
            case 5:
                GameController.current.enemyTower3 = g;
                if (GodController.gameType == GodController.GameType.Arcade || GodController.gameType == GodController.GameType.Tutorial || GodController.gameType == GodController.GameType.Campaign)
                {
                    GameController.current.enemyBallistas[2].GetComponent<EnemyBulletShooter>().homeTower = g;
                }
                break;
        }


    }






}
