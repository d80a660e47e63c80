/*
 * Runs the army upgrade screen. On start it reads gold and army data from
 * OverWorldDataLoader.camp.adventure, fills fifteen buttons with levels and costs, shows the
 * soldier counts for three columns, and may open a tutorial. Update raycasts each touch and acts
 * on the collider's name and tag: it spends gold on skill levels, moves soldiers between reserves
 * and columns, switches among five skill pages, opens the pause menu or loads the overworld scene.
 * All changes are written straight into the shared army object, and each purchase recomputes that
 * skill's cost from its new level. FixedUpdate counts the displayed gold down toward the real
 * total.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class LevelUpDirector : MonoBehaviour
{
    /// <summary>
    /// WriteText also copies this label's text onto its parent's TextMesh, so that parent must have
    /// a TextMesh too.
    /// </summary>
    public TextMesh coinAmtText;
    /// <summary>
    /// Created in Start and polled every Update for the began, down and held touch states and for
    /// the touch position.
    /// </summary>
    NRinput NRi;
    public GameObject pauseButton;
    public UILabel skillNameText;
    public UILabel headerDescription;
    public LevelUpBar levelHeaders;
    public SpriteRenderer portrait;
    public SpriteRenderer banner;
    /// <summary>
    /// ShowSkillName shows this unit's page 0 on skill page 4 and clears it on every other page;
    /// the arrow buttons reset its page and the scroll buttons turn it.
    /// </summary>
    public ArtifactUnit aunit;
    public UILabel armyName;
    public TextMesh levelText;
    public GameObject UIrootHolder;
    /// <summary>
    /// ShowSkillName takes the page title from this array at skillIndex, and the title color from
    /// colorIndex at the same index.
    /// </summary>
    public string[] nameIndex = new string[3] { "Soldier Skils", "Buff Skills", "Hero Skills" };
    public Color[] colorIndex = new Color[3] { Color.green, Color.cyan, Color.yellow };
    /// <summary>
    /// One panel per skill page; the active panel sits at the origin and the others are parked at
    /// negativeSpace.
    /// </summary>
    public GameObject[] skills;
    /// <summary>
    /// Current page, kept in 0..4 by the wrapping in ShowSkillName; page 4 is the artifact page.
    /// </summary>
    int skillIndex = 0;
    Vector3 negativeSpace = new Vector3(-10, 0, 0);
    /// <summary>
    /// Counts the frames a touch has been held; a fresh touch on a column button resets it to 0,
    /// and hold-repeat starts only after it passes 4.
    /// </summary>
    int tempcounter;

    /// <summary>
    /// Each cost field holds the gold needed for that skill's next level, derived by ComputeCost
    /// from the matching price, the current level and the matching mod. The field is refreshed
    /// after every purchase.
    /// </summary>
    int costSpeed;
    int costHitpoints;
    int costCritical;
    int costWeapon;
    int costArmor;
    int costBlues;
    int costGreens;
    int costYellows;
    int costReds;
    int costSiege;
    int costTowerHP;
    int costChampion;
    int costGoldFind;
    int costLeadership;
    int costBonus;
    /// <summary>
    /// Base cost at level 0; ComputeCost returns exactly this value when the level is 0.
    /// </summary>
    int priceSpeed = 300;
    int priceHitpoints = 50;
    int priceCritical = 200;
    int priceWeapon = 125;
    int priceArmor = 175;
    int priceBlues = 150;
    int priceGreens = 150;
    int priceYellows = 200;
    int priceReds = 150;
    int priceSiege = 150;
    int priceTowerHP = 100;
    int priceChampion = 175;
    int priceGoldFind = 100;
    int priceLeadership = 150;
    int priceBonus = 500;

    /// <summary>
    /// Growth rate of each cost: level n adds the sum of mod×1 through mod×n, each term truncated,
    /// on top of the price.
    /// </summary>
    float modSpeed = 40;
    float modHitpoints = 10;
    float modCritical = 25;
    float modWeapon = 10;
    float modArmor = 15;
    float modBlues = 10;
    float modGreens = 10;
    float modYellows = 20;
    float modReds = 10;
    float modSiege = 15;
    float modTowerHP = 10;
    float modChampion = 20;
    float modGoldFind = 10;
    float modLeadership = 15;
    float modBonus = 750;
    /// <summary>
    /// Gold shown on screen, which FixedUpdate steps down toward the real gold total after
    /// spending.
    /// </summary>
    int currentCoin;

    /// <summary>
    /// Start seeds this with skills[0] so that the first ShowSkillName call has a panel to park.
    /// </summary>
    GameObject activeMenu;

    /// <summary>
    /// Indices 0 to 13 are speed, hitpoints, critical, weapon, armor, blues, greens, yellows, reds,
    /// siege, towerHP, champion, goldfind and leadership. Index 14 is the one-time bonus. Start and
    /// the purchase branches both use this order.
    /// </summary>
    public LevelUpButtons[] buttonsList;
    /// <summary>
    /// Entries 0, 1 and 2 show col1num, col2num and col3num.
    /// </summary>
    public SoldierColumnManager[] colManager;
    public TMPro.TextMeshPro reservesText;

    public GameObject pauseMenu;
    /// <summary>
    /// Set when the settings button spawns the pause menu. While it is set, another settings press
    /// spawns nothing and hits tagged PauseMenu are forwarded to it.
    /// </summary>
    public PauseMenu pauseInstance;

    /// <summary>
    /// Active only while skill page 4 is showing.
    /// </summary>
    public GameObject artifactBackButtonObject;

    public UISprite tutorialWindow;
    public GameObject arrow;
    public UILabel tutorialText;
    public UISprite tutorialBackground;
    /// <summary>
    /// Index into tutorialSteps; ShowTutorial closes the tutorial once this reaches the array
    /// length.
    /// </summary>
    int tutorialCount;

    public GameObject clickShield;
    /// <summary>
    /// Each step supplies the window position, whether to show the arrow and where and how it is
    /// rotated, the text, the background color, and whether to advance one page.
    /// </summary>
    public TutorialStepsCampaign[] tutorialSteps;

    /// <summary>
    /// Each of the three column arrays holds one object per remapped paint index. PaintArmyColumns
    /// activates one entry in each array, and ShowPortraits(false) turns them all off.
    /// </summary>
    public GameObject[] leftColumnDisplay;
    public GameObject[] rightColumnDisplay;
    public GameObject[] centerColumnDisplay;

    /// <summary>
    /// The order here matters. activeMenu must be set before ShowSkillName parks it, and
    /// currentCoin is seeded from gold so FixedUpdate has nothing to animate until something is
    /// bought.
    /// </summary>
    void Start()
    {
        // The artifact back button stays hidden until ShowSkillName reaches page 4.
        artifactBackButtonObject.SetActive(false);
        activeMenu = skills[0];
        ComputeArmyLevel();

        currentCoin = OverWorldDataLoader.camp.adventure.gold;

        NRi = new NRinput();
        WriteText(coinAmtText, OverWorldDataLoader.camp.adventure.gold.ToString() + "g", Color.yellow);

        portrait.sprite = OverWorldDataLoader.camp.adventure.army.heroImg;
        banner.sprite = OverWorldDataLoader.camp.adventure.army.bannerImg;
        // Each dash in the army name becomes a line break, so a name with one dash shows on two
        // lines.
        armyName.text = OverWorldDataLoader.camp.adventure.army.lname.Replace('-', '\n');

        GodController.PositionButton(pauseButton, Screen.width * 0.935f, 0, -6, -999, pauseButton.transform.position.y);

        // Each button shows the saved level of its skill; the bonus button at index 14 takes
        // SetBarNum instead of SetLevels.
        buttonsList[0].SetLevels(OverWorldDataLoader.camp.adventure.army.speed);
        buttonsList[1].SetLevels(OverWorldDataLoader.camp.adventure.army.hitpoints);
        buttonsList[2].SetLevels(OverWorldDataLoader.camp.adventure.army.critical);
        buttonsList[3].SetLevels(OverWorldDataLoader.camp.adventure.army.weapon);
        buttonsList[4].SetLevels(OverWorldDataLoader.camp.adventure.army.armor);
        buttonsList[5].SetLevels(OverWorldDataLoader.camp.adventure.army.blues);
        buttonsList[6].SetLevels(OverWorldDataLoader.camp.adventure.army.greens);
        buttonsList[7].SetLevels(OverWorldDataLoader.camp.adventure.army.yellows);
        buttonsList[8].SetLevels(OverWorldDataLoader.camp.adventure.army.reds);
        buttonsList[9].SetLevels(OverWorldDataLoader.camp.adventure.army.siege);
        buttonsList[10].SetLevels(OverWorldDataLoader.camp.adventure.army.towerHP);
        buttonsList[11].SetLevels(OverWorldDataLoader.camp.adventure.army.champion);
        buttonsList[12].SetLevels(OverWorldDataLoader.camp.adventure.army.goldfind);
        buttonsList[13].SetLevels(OverWorldDataLoader.camp.adventure.army.leadership);
        buttonsList[14].SetBarNum(OverWorldDataLoader.camp.adventure.army.armyBonus);

        // Costs are derived from the saved levels, so a reloaded screen shows the price of the
        // next level. For example, speed at level 2 costs 300 + 40 + 80 = 420.
        costSpeed = ComputeCost(priceSpeed, OverWorldDataLoader.camp.adventure.army.speed, modSpeed);
        costHitpoints = ComputeCost(priceHitpoints, OverWorldDataLoader.camp.adventure.army.hitpoints, modHitpoints);
        costCritical = ComputeCost(priceCritical, OverWorldDataLoader.camp.adventure.army.critical, modCritical);
        costWeapon = ComputeCost(priceWeapon, OverWorldDataLoader.camp.adventure.army.weapon, modWeapon);
        costArmor = ComputeCost(priceArmor, OverWorldDataLoader.camp.adventure.army.armor, modArmor);
        costBlues = ComputeCost(priceBlues, OverWorldDataLoader.camp.adventure.army.blues, modBlues);
        costGreens = ComputeCost(priceGreens, OverWorldDataLoader.camp.adventure.army.greens, modGreens);
        costYellows = ComputeCost(priceYellows, OverWorldDataLoader.camp.adventure.army.yellows, modYellows);
        costReds = ComputeCost(priceReds, OverWorldDataLoader.camp.adventure.army.reds, modReds);
        costSiege = ComputeCost(priceSiege, OverWorldDataLoader.camp.adventure.army.siege, modSiege);
        costTowerHP = ComputeCost(priceTowerHP, OverWorldDataLoader.camp.adventure.army.towerHP, modTowerHP);
        costChampion = ComputeCost(priceChampion, OverWorldDataLoader.camp.adventure.army.champion, modChampion);
        costGoldFind = ComputeCost(priceGoldFind, OverWorldDataLoader.camp.adventure.army.goldfind, modGoldFind);
        costLeadership = ComputeCost(priceLeadership, OverWorldDataLoader.camp.adventure.army.leadership, modLeadership);
        costBonus = ComputeCost(priceBonus, OverWorldDataLoader.camp.adventure.army.armyBonus, modBonus);

        // Labels are written here in yellow. The purchase branches switch a label to "Skill
        // Maxed!" in red when a purchase brings that skill to level 10.
        buttonsList[0].SetCost("Upgrade Cost: " + costSpeed.ToString() + "g", Color.yellow);
        buttonsList[1].SetCost("Upgrade Cost: " + costHitpoints.ToString() + "g", Color.yellow);
        buttonsList[2].SetCost("Upgrade Cost: " + costCritical.ToString() + "g", Color.yellow);
        buttonsList[3].SetCost("Upgrade Cost: " + costWeapon.ToString() + "g", Color.yellow);
        buttonsList[4].SetCost("Upgrade Cost: " + costArmor.ToString() + "g", Color.yellow);
        buttonsList[5].SetCost("Upgrade Cost: " + costBlues.ToString() + "g", Color.yellow);
        buttonsList[6].SetCost("Upgrade Cost: " + costGreens.ToString() + "g", Color.yellow);
        buttonsList[7].SetCost("Upgrade Cost: " + costYellows.ToString() + "g", Color.yellow);
        buttonsList[8].SetCost("Upgrade Cost: " + costReds.ToString() + "g", Color.yellow);
        buttonsList[9].SetCost("Upgrade Cost: " + costSiege.ToString() + "g", Color.yellow);
        buttonsList[10].SetCost("Upgrade Cost: " + costTowerHP.ToString() + "g", Color.yellow);
        buttonsList[11].SetCost("Upgrade Cost: " + costChampion.ToString() + "g", Color.yellow);
        buttonsList[12].SetCost("Upgrade Cost: " + costGoldFind.ToString() + "g", Color.yellow);
        buttonsList[13].SetCost("Upgrade Cost: " + costLeadership.ToString() + "g", Color.yellow);
        buttonsList[14].SetCost("Bonus Cost: " + costBonus.ToString() + "g", Color.yellow);

        colManager[0].countText.text = OverWorldDataLoader.camp.adventure.army.col1num.ToString();
        colManager[1].countText.text = OverWorldDataLoader.camp.adventure.army.col2num.ToString();
        colManager[2].countText.text = OverWorldDataLoader.camp.adventure.army.col3num.ToString();

        // PaintArmyColumns turns on the column art first. ShowSkillName then lays out page
        // skillIndex, which is 0 at start, so the art stays visible.
        PaintArmyColumns();
        ShowSkillName();
        ShowReserves();

        // The tutorial opens by itself only in campaign 0 and only once, because the skip flag is
        // set before it is shown. GodController.showTutorial is cleared at the same moment.
        if (OverWorldDataLoader.camp.adventure.campaignNum == 0 && !OverWorldDataLoader.camp.adventure.tutorialArmySkip)
        {
            OverWorldDataLoader.camp.adventure.tutorialArmySkip = true;
            tutorialWindow.gameObject.SetActive(true);
            clickShield.SetActive(true);
            GodController.showTutorial = false;
            ShowTutorial();
        }
        else
        {
            tutorialWindow.gameObject.SetActive(false);
            clickShield.SetActive(false);
        }
    }
    /// <summary>
    /// Returns amt plus the sum of (int)(i * bns) for i from 1 to qty, truncating each term on its
    /// own. For example, 50 with bns 10 at qty 3 gives 50 + 10 + 20 + 30 = 110, and 500 with 750 at
    /// qty 2 gives 2750. A qty of 0 or less skips the loop and returns amt.
    /// </summary>
    int ComputeCost(int amt, int qty, float bns)
    {
        int toreturn = amt;
        for (int i = 1; i <= qty; i++)
        {
            toreturn += (int)(i * bns);
        }
        return toreturn;
    }
    /// <summary>
    /// Steps the shown gold toward the real total on each physics tick, taking bigger steps for
    /// bigger gaps, and only while the real total is lower. If gold rises above currentCoin, the
    /// display is left as it is.
    /// </summary>
    void FixedUpdate()
    {
        if(OverWorldDataLoader.camp.adventure.gold < currentCoin)
        {
            // Each threshold is larger than the step it allows, so the display never drops below
            // the real total. A gap of 700 goes to 200 in one step, then drops by 50 until it is
            // 50, by 5 until it is 10, then by 1 until it is 0.
            if (currentCoin - OverWorldDataLoader.camp.adventure.gold > 551)
            {
                currentCoin -= 500;
            }
            else if(currentCoin - OverWorldDataLoader.camp.adventure.gold > 51)
            {
                currentCoin -= 50;
            }
            else if (currentCoin - OverWorldDataLoader.camp.adventure.gold > 11)
            {
                currentCoin -= 5;
            }
            else
            {
                currentCoin -= 1;
            }
            WriteText(coinAmtText, currentCoin.ToString()+"g", Color.yellow);
        }
    }
    /// <summary>
    /// Turns back on the UI root and the army name, which are hidden when the settings menu opens
    /// and when a PauseMenu hit is forwarded.
    /// </summary>
    public void UnPause()
    {
        UIrootHolder.SetActive(true);
        armyName.gameObject.SetActive(true);
    }
    /// <summary>
    /// There are three touch paths. A new touch on a column button moves one soldier and restarts
    /// the hold counter. A touch-down handles purchases, pages, menus and the even split. A held
    /// touch, checked only when the touch-down test is false, repeats the column moves.
    /// </summary>
    void Update()
    {
        if (NRi.NRGetTouchBegan())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // Plus needs a soldier in reserves and minus needs one in the column, so reserves
                // and every column count stay at zero or above and their total never changes.
                if (hit.collider.name == "button-left-plus" && OverWorldDataLoader.camp.adventure.army.reserves > 0)
                {
                    // Restarting the counter makes a hold wait several frames before auto-repeat
                    // begins.
                    tempcounter = 0;
                    OverWorldDataLoader.camp.adventure.army.reserves -= 1;
                    OverWorldDataLoader.camp.adventure.army.col1num += 1;
                    ShowReserves();
                    colManager[0].countText.text = OverWorldDataLoader.camp.adventure.army.col1num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "buttons-left-min" && OverWorldDataLoader.camp.adventure.army.col1num > 0)
                {
                    tempcounter = 0;
                    OverWorldDataLoader.camp.adventure.army.reserves += 1;
                    OverWorldDataLoader.camp.adventure.army.col1num -= 1;
                    ShowReserves();
                    colManager[0].countText.text = OverWorldDataLoader.camp.adventure.army.col1num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "button-center-plus" && OverWorldDataLoader.camp.adventure.army.reserves > 0)
                {
                    tempcounter = 0;
                    OverWorldDataLoader.camp.adventure.army.reserves -= 1;
                    OverWorldDataLoader.camp.adventure.army.col2num += 1;
                    ShowReserves();
                    colManager[1].countText.text = OverWorldDataLoader.camp.adventure.army.col2num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "buttons-center-min" && OverWorldDataLoader.camp.adventure.army.col2num > 0)
                {
                    tempcounter = 0;
                    OverWorldDataLoader.camp.adventure.army.reserves += 1;
                    OverWorldDataLoader.camp.adventure.army.col2num -= 1;
                    ShowReserves();
                    colManager[1].countText.text = OverWorldDataLoader.camp.adventure.army.col2num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "button-right-plus" && OverWorldDataLoader.camp.adventure.army.reserves > 0)
                {
                    tempcounter = 0;
                    OverWorldDataLoader.camp.adventure.army.reserves -= 1;
                    OverWorldDataLoader.camp.adventure.army.col3num += 1;
                    ShowReserves();
                    colManager[2].countText.text = OverWorldDataLoader.camp.adventure.army.col3num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "buttons-right-min" && OverWorldDataLoader.camp.adventure.army.col3num > 0)
                {
                    tempcounter = 0;
                    OverWorldDataLoader.camp.adventure.army.reserves += 1;
                    OverWorldDataLoader.camp.adventure.army.col3num -= 1;
                    ShowReserves();
                    colManager[2].countText.text = OverWorldDataLoader.camp.adventure.army.col3num.ToString();
                    AudioDirector.current.PlayClick();
                }
            }
        }
        // Hits tagged PauseMenu are checked first; they hide the UI root and pass the collider
        // name to the open pause menu.
        if (NRi.NRGetTouchDown())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                // A destroyed Unity object compares as false, so a pause menu that has been
                // destroyed no longer receives hits here.
                if (hit.collider.tag == "PauseMenu" && pauseInstance)
                {
                    UIrootHolder.SetActive(false);
                    pauseInstance.HandleButton(hit.collider.name);
                }
                else if (hit.collider.name == "HelpTutorialButton")
                {
                    AudioDirector.current.PlayClick();
                    skillIndex = 0;
                    ShowSkillName();
                    tutorialCount = 0;
                    clickShield.SetActive(true);
                    tutorialWindow.gameObject.SetActive(true);
                    ShowTutorial();
                }
                else if (hit.collider.tag == "Button_Restart")
                {
                    // This check is not part of the else-if chain below, so a settings hit is also
                    // tested against every purchase name, none of which equals it.
                    if (hit.collider.name == "Settings-Button" && pauseInstance == null)
                    {
                        armyName.gameObject.SetActive(false);
                        AudioDirector.current.PlayClick();
                        // The menu is spawned at z = -7 and given this object as its parentWindow;
                        // the army name is hidden first.
                        GameObject o = Instantiate(pauseMenu, Vector3.back * 7, Quaternion.identity) as GameObject;
                        pauseInstance = o.GetComponent<PauseMenu>();
                        pauseInstance.parentWindow = gameObject;
                    }
                    if (hit.collider.name == "Button-Speed")
                    {
                        // A capped skill can be bought only below level 10 and only with enough
                        // gold. The cost is then recomputed from the new level, so buying speed at
                        // level 0 for 300 makes the next level cost 340.
                        if (OverWorldDataLoader.camp.adventure.gold >= costSpeed && OverWorldDataLoader.camp.adventure.army.speed < 10)
                        {
                            OverWorldDataLoader.camp.adventure.gold -= costSpeed;
                            OverWorldDataLoader.camp.adventure.army.speed++;
                            costSpeed = ComputeCost(priceSpeed, OverWorldDataLoader.camp.adventure.army.speed, modSpeed);
                            buttonsList[0].SetLevels(OverWorldDataLoader.camp.adventure.army.speed);
                            if (OverWorldDataLoader.camp.adventure.army.speed < 10) { buttonsList[0].SetCost("Upgrade Cost: " + costSpeed.ToString() + "g", Color.yellow); }
                            else { buttonsList[0].SetCost("Skill Maxed!", Color.red); }
                            // After each capped-skill purchase, this reapplies the bonuses and
                            // redraws the level label.
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-HP")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costHitpoints && OverWorldDataLoader.camp.adventure.army.hitpoints < 10)
                        {
                            OverWorldDataLoader.camp.adventure.gold -= costHitpoints;
                            OverWorldDataLoader.camp.adventure.army.hitpoints++;
                            costHitpoints = ComputeCost(priceHitpoints, OverWorldDataLoader.camp.adventure.army.hitpoints, modHitpoints);
                            buttonsList[1].SetLevels(OverWorldDataLoader.camp.adventure.army.hitpoints);
                            if (OverWorldDataLoader.camp.adventure.army.hitpoints < 10) { buttonsList[1].SetCost("Upgrade Cost: " + costHitpoints.ToString() + "g", Color.yellow); }
                            else { buttonsList[1].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Critical")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costCritical && OverWorldDataLoader.camp.adventure.army.critical < 10)
                        {
                            OverWorldDataLoader.camp.adventure.gold -= costCritical;
                            OverWorldDataLoader.camp.adventure.army.critical++;
                            costCritical = ComputeCost(priceCritical, OverWorldDataLoader.camp.adventure.army.critical, modCritical);
                            buttonsList[2].SetLevels(OverWorldDataLoader.camp.adventure.army.critical);
                            if (OverWorldDataLoader.camp.adventure.army.critical < 10) { buttonsList[2].SetCost("Upgrade Cost: " + costCritical.ToString() + "g", Color.yellow); }
                            else { buttonsList[2].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Weapon")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costWeapon && OverWorldDataLoader.camp.adventure.army.weapon < 10)
                        {
                            // The analytics event records the level before the increment below.
                            // Speed, hitpoints and critical purchases log no event.
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Weapon", OverWorldDataLoader.camp.adventure.army.weapon);
                            OverWorldDataLoader.camp.adventure.gold -= costWeapon;
                            OverWorldDataLoader.camp.adventure.army.weapon++;
                            costWeapon = ComputeCost(priceWeapon, OverWorldDataLoader.camp.adventure.army.weapon, modWeapon);
                            buttonsList[3].SetLevels(OverWorldDataLoader.camp.adventure.army.weapon);
                            if (OverWorldDataLoader.camp.adventure.army.weapon < 10) { buttonsList[3].SetCost("Upgrade Cost: " + costWeapon.ToString() + "g", Color.yellow); }
                            else { buttonsList[3].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Armor")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costArmor && OverWorldDataLoader.camp.adventure.army.armor < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Armor", OverWorldDataLoader.camp.adventure.army.armor);
                            OverWorldDataLoader.camp.adventure.gold -= costArmor;
                            OverWorldDataLoader.camp.adventure.army.armor++;
                            costArmor = ComputeCost(priceArmor, OverWorldDataLoader.camp.adventure.army.armor, modArmor);
                            buttonsList[4].SetLevels(OverWorldDataLoader.camp.adventure.army.armor);
                            if (OverWorldDataLoader.camp.adventure.army.armor < 10) { buttonsList[4].SetCost("Upgrade Cost: " + costArmor.ToString() + "g", Color.yellow); }
                            else { buttonsList[4].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Blues")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costBlues && OverWorldDataLoader.camp.adventure.army.blues < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Blues", OverWorldDataLoader.camp.adventure.army.blues);
                            OverWorldDataLoader.camp.adventure.gold -= costBlues;
                            OverWorldDataLoader.camp.adventure.army.blues++;
                            costBlues = ComputeCost(priceBlues, OverWorldDataLoader.camp.adventure.army.blues, modBlues);
                            buttonsList[5].SetLevels(OverWorldDataLoader.camp.adventure.army.blues);
                            if (OverWorldDataLoader.camp.adventure.army.blues < 10) { buttonsList[5].SetCost("Upgrade Cost: " + costBlues.ToString() + "g", Color.yellow); }
                            else { buttonsList[5].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Greens")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costGreens && OverWorldDataLoader.camp.adventure.army.greens < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Greens", OverWorldDataLoader.camp.adventure.army.greens);
                            OverWorldDataLoader.camp.adventure.gold -= costGreens;
                            OverWorldDataLoader.camp.adventure.army.greens++;
                            costGreens = ComputeCost(priceGreens, OverWorldDataLoader.camp.adventure.army.greens, modGreens);
                            buttonsList[6].SetLevels(OverWorldDataLoader.camp.adventure.army.greens);
                            if (OverWorldDataLoader.camp.adventure.army.greens < 10) { buttonsList[6].SetCost("Upgrade Cost: " + costGreens.ToString() + "g", Color.yellow); }
                            else { buttonsList[6].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Yellows")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costYellows && OverWorldDataLoader.camp.adventure.army.yellows < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Yellows", OverWorldDataLoader.camp.adventure.army.yellows);
                            OverWorldDataLoader.camp.adventure.gold -= costYellows;
                            OverWorldDataLoader.camp.adventure.army.yellows++;
                            costYellows = ComputeCost(priceYellows, OverWorldDataLoader.camp.adventure.army.yellows, modYellows);
                            buttonsList[7].SetLevels(OverWorldDataLoader.camp.adventure.army.yellows);
                            if (OverWorldDataLoader.camp.adventure.army.yellows < 10) { buttonsList[7].SetCost("Upgrade Cost: " + costYellows.ToString() + "g", Color.yellow); }
                            else { buttonsList[7].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Reds")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costReds && OverWorldDataLoader.camp.adventure.army.reds < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Reds", OverWorldDataLoader.camp.adventure.army.reds);
                            OverWorldDataLoader.camp.adventure.gold -= costReds;
                            OverWorldDataLoader.camp.adventure.army.reds++;
                            costReds = ComputeCost(priceReds, OverWorldDataLoader.camp.adventure.army.reds, modReds);
                            buttonsList[8].SetLevels(OverWorldDataLoader.camp.adventure.army.reds);
                            if (OverWorldDataLoader.camp.adventure.army.reds < 10) { buttonsList[8].SetCost("Upgrade Cost: " + costReds.ToString() + "g", Color.yellow); }
                            else { buttonsList[8].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Siege")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costSiege && OverWorldDataLoader.camp.adventure.army.siege < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Siege", OverWorldDataLoader.camp.adventure.army.siege);
                            OverWorldDataLoader.camp.adventure.gold -= costSiege;
                            OverWorldDataLoader.camp.adventure.army.siege++;
                            costSiege = ComputeCost(priceSiege, OverWorldDataLoader.camp.adventure.army.siege, modSiege);
                            buttonsList[9].SetLevels(OverWorldDataLoader.camp.adventure.army.siege);
                            if (OverWorldDataLoader.camp.adventure.army.siege < 10) { buttonsList[9].SetCost("Upgrade Cost: " + costSiege.ToString() + "g", Color.yellow); }
                            else { buttonsList[9].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-TowerHP")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costTowerHP && OverWorldDataLoader.camp.adventure.army.towerHP < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level TowerHP", OverWorldDataLoader.camp.adventure.army.towerHP);
                            OverWorldDataLoader.camp.adventure.gold -= costTowerHP;
                            OverWorldDataLoader.camp.adventure.army.towerHP++;
                            costTowerHP = ComputeCost(priceTowerHP, OverWorldDataLoader.camp.adventure.army.towerHP, modTowerHP);
                            buttonsList[10].SetLevels(OverWorldDataLoader.camp.adventure.army.towerHP);
                            if (OverWorldDataLoader.camp.adventure.army.towerHP < 10) { buttonsList[10].SetCost("Upgrade Cost: " + costTowerHP.ToString() + "g", Color.yellow); }
                            else { buttonsList[10].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Champions")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costChampion && OverWorldDataLoader.camp.adventure.army.champion < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Champions", OverWorldDataLoader.camp.adventure.army.champion);
                            OverWorldDataLoader.camp.adventure.gold -= costChampion;
                            OverWorldDataLoader.camp.adventure.army.champion++;
                            costChampion = ComputeCost(priceChampion, OverWorldDataLoader.camp.adventure.army.champion, modChampion);
                            buttonsList[11].SetLevels(OverWorldDataLoader.camp.adventure.army.champion);
                            if (OverWorldDataLoader.camp.adventure.army.champion < 10) { buttonsList[11].SetCost("Upgrade Cost: " + costChampion.ToString() + "g", Color.yellow); }
                            else { buttonsList[11].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-GoldFind")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costGoldFind && OverWorldDataLoader.camp.adventure.army.goldfind < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Goldfind", OverWorldDataLoader.camp.adventure.army.goldfind);
                            OverWorldDataLoader.camp.adventure.gold -= costGoldFind;
                            OverWorldDataLoader.camp.adventure.army.goldfind++;
                            costGoldFind = ComputeCost(priceGoldFind, OverWorldDataLoader.camp.adventure.army.goldfind, modGoldFind);
                            buttonsList[12].SetLevels(OverWorldDataLoader.camp.adventure.army.goldfind);
                            if (OverWorldDataLoader.camp.adventure.army.goldfind < 10) { buttonsList[12].SetCost("Upgrade Cost: " + costGoldFind.ToString() + "g", Color.yellow); }
                            else { buttonsList[12].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Leadership")
                    {
                        if (OverWorldDataLoader.camp.adventure.gold >= costLeadership && OverWorldDataLoader.camp.adventure.army.leadership < 10)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level Leadership", OverWorldDataLoader.camp.adventure.army.leadership);
                            OverWorldDataLoader.camp.adventure.gold -= costLeadership;
                            OverWorldDataLoader.camp.adventure.army.leadership++;
                            costLeadership = ComputeCost(priceLeadership, OverWorldDataLoader.camp.adventure.army.leadership, modLeadership);
                            buttonsList[13].SetLevels(OverWorldDataLoader.camp.adventure.army.leadership);
                            if (OverWorldDataLoader.camp.adventure.army.leadership < 10) { buttonsList[13].SetCost("Upgrade Cost: " + costLeadership.ToString() + "g", Color.yellow); }
                            else { buttonsList[13].SetCost("Skill Maxed!", Color.red); }
                            ComputeArmyLevel();
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "Button-Bonus")
                    {
                        // The bonus has no level cap, and its cost rises faster: 500 at count 0,
                        // 1250 at 1, 2750 at 2. This branch does not call ComputeArmyLevel.
                        if (OverWorldDataLoader.camp.adventure.gold >= costBonus)
                        {
                            MedalSystem.current.AnalyticsLogEvent(OverWorldDataLoader.camp.adventure.GetLevelName(), "Turn " + OverWorldDataLoader.camp.adventure.turnNum.ToString(), "Army Level One Time Bonus", OverWorldDataLoader.camp.adventure.army.armyBonus);
                            OverWorldDataLoader.camp.adventure.gold -= costBonus;
                            OverWorldDataLoader.camp.adventure.army.armyBonus++;
                            costBonus = ComputeCost(priceBonus, OverWorldDataLoader.camp.adventure.army.armyBonus, modBonus);
                            buttonsList[14].SetBarNum(OverWorldDataLoader.camp.adventure.army.armyBonus);
                            buttonsList[14].SetCost("Bonus Cost: " + costBonus.ToString() + "g", Color.yellow);
                            AudioDirector.current.PlayCash();
                        }
                    }
                    else if (hit.collider.name == "ScrollDown")
                    {
                        // The scroll buttons move aunit's page by one step, down for +1 and up for
                        // -1.
                        AudioDirector.current.PlayTap();
                        aunit.TurnPage(1);
                    }
                    else if (hit.collider.name == "ScrollUp")
                    {
                        AudioDirector.current.PlayTap();
                        aunit.TurnPage(-1);
                    }
                    else if (hit.collider.name == "LeftArrow")
                    {
                        // The arrows reset aunit's page before changing skillIndex; ShowSkillName
                        // then wraps the index into 0..4.
                        aunit.ResetPageNum();
                        skillIndex--;
                        ShowSkillName();
                        AudioDirector.current.PlayClick();
                    }
                    else if (hit.collider.name == "RightArrow")
                    {
                        aunit.ResetPageNum();
                        skillIndex++;
                        ShowSkillName();
                        AudioDirector.current.PlayClick();
                    }
                    else if (hit.collider.name == "Button-BackToMap")
                    {
                        AudioDirector.current.PlayClick();
                        // Purchases and column moves have already been written into the shared
                        // army, so the scene is loaded with no extra write step.
                        SceneManager.LoadScene("CampaignOverworld");
                    }
                }
                else if (hit.collider.name == "buttons-equals")
                {
                    // Spreads all soldiers, reserves included, across the three columns, and the
                    // center column takes any remainder. For example, 10 soldiers become 3, 4 and
                    // 3 with 0 in reserve, and 12 become 4 each.
                    int totalSoldiers = OverWorldDataLoader.camp.adventure.army.col1num + OverWorldDataLoader.camp.adventure.army.col2num + OverWorldDataLoader.camp.adventure.army.col3num + OverWorldDataLoader.camp.adventure.army.reserves;
                    int evenSoldiers = (int)(totalSoldiers / 3);
                    if (evenSoldiers * 3 == totalSoldiers)
                    {
                        OverWorldDataLoader.camp.adventure.army.col1num = OverWorldDataLoader.camp.adventure.army.col2num = OverWorldDataLoader.camp.adventure.army.col3num = evenSoldiers;
                    }
                    else
                    {
                        OverWorldDataLoader.camp.adventure.army.col1num = OverWorldDataLoader.camp.adventure.army.col3num = evenSoldiers;
                        // The remainder is 1 or 2, so col2 gets evenSoldiers plus 1 or 2.
                        OverWorldDataLoader.camp.adventure.army.col2num = evenSoldiers + totalSoldiers - (3 * evenSoldiers);
                    }
                    OverWorldDataLoader.camp.adventure.army.reserves = 0;
                    ShowReserves();
                    colManager[0].countText.text = OverWorldDataLoader.camp.adventure.army.col1num.ToString();
                    colManager[1].countText.text = OverWorldDataLoader.camp.adventure.army.col2num.ToString();
                    colManager[2].countText.text = OverWorldDataLoader.camp.adventure.army.col3num.ToString();
                    AudioDirector.current.PlayClick();
                }
            }
        }
        else if (NRi.NRGetTouchDuring())
        {
            Ray ray = Camera.main.ScreenPointToRay(NRi.GetTouchLocation());
            // The counter keeps growing while the touch is held, so once it passes 4 the move
            // repeats on every later frame, not once per five frames.
            tempcounter++;
            RaycastHit hit;
            // Hold-repeat does not reset the counter, and the same bounds on reserves and column
            // counts apply.
            if (Physics.Raycast(ray, out hit) && tempcounter > 4)
            {
                if (hit.collider.name == "button-left-plus" && OverWorldDataLoader.camp.adventure.army.reserves > 0)
                {
                    OverWorldDataLoader.camp.adventure.army.reserves -= 1;
                    OverWorldDataLoader.camp.adventure.army.col1num += 1;
                    ShowReserves();
                    colManager[0].countText.text = OverWorldDataLoader.camp.adventure.army.col1num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "buttons-left-min" && OverWorldDataLoader.camp.adventure.army.col1num > 0)
                {
                    OverWorldDataLoader.camp.adventure.army.reserves += 1;
                    OverWorldDataLoader.camp.adventure.army.col1num -= 1;
                    ShowReserves();
                    colManager[0].countText.text = OverWorldDataLoader.camp.adventure.army.col1num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "button-center-plus" && OverWorldDataLoader.camp.adventure.army.reserves > 0)
                {
                    OverWorldDataLoader.camp.adventure.army.reserves -= 1;
                    OverWorldDataLoader.camp.adventure.army.col2num += 1;
                    ShowReserves();
                    colManager[1].countText.text = OverWorldDataLoader.camp.adventure.army.col2num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "buttons-center-min" && OverWorldDataLoader.camp.adventure.army.col2num > 0)
                {
                    OverWorldDataLoader.camp.adventure.army.reserves += 1;
                    OverWorldDataLoader.camp.adventure.army.col2num -= 1;
                    ShowReserves();
                    colManager[1].countText.text = OverWorldDataLoader.camp.adventure.army.col2num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "button-right-plus" && OverWorldDataLoader.camp.adventure.army.reserves > 0)
                {
                    OverWorldDataLoader.camp.adventure.army.reserves -= 1;
                    OverWorldDataLoader.camp.adventure.army.col3num += 1;
                    ShowReserves();
                    colManager[2].countText.text = OverWorldDataLoader.camp.adventure.army.col3num.ToString();
                    AudioDirector.current.PlayClick();
                }
                else if (hit.collider.name == "buttons-right-min" && OverWorldDataLoader.camp.adventure.army.col3num > 0)
                {
                    OverWorldDataLoader.camp.adventure.army.reserves += 1;
                    OverWorldDataLoader.camp.adventure.army.col3num -= 1;
                    ShowReserves();
                    colManager[2].countText.text = OverWorldDataLoader.camp.adventure.army.col3num.ToString();
                    AudioDirector.current.PlayClick();
                }
            }
        }
    }
    /// <summary>
    /// Sets tm's text, then gives its parent's TextMesh the same text plus the color. tm's own
    /// color is not changed, and the parent must have a TextMesh.
    /// </summary>
    public void WriteText(TextMesh tm, string txt, Color col)
    {
        tm.text = txt;
        tm.transform.parent.GetComponent<TextMesh>().color = col;
        tm.transform.parent.GetComponent<TextMesh>().text = txt;
    }
    /// <summary>
    /// armyLevel is read after army.ApplyBonuses, so the label shows whatever value that call
    /// leaves.
    /// </summary>
    void ComputeArmyLevel()
    {
        OverWorldDataLoader.camp.adventure.army.ApplyBonuses();
        WriteText(levelText, "Level " + OverWorldDataLoader.camp.adventure.army.armyLevel.ToString() + " Army of", Color.white);
    }
    /// <summary>
    /// Wraps skillIndex, so going left from 0 lands on 4 and going right from 4 lands on 0. Then it
    /// shows the artifact page and its back button only on page 4, swaps the active panel, and sets
    /// the header text and column art for the page.
    /// </summary>
    void ShowSkillName()
    {
        if (skillIndex < 0) { skillIndex = 4; }
        if (skillIndex > 4) { skillIndex = 0; }
        if (skillIndex == 4) { aunit.ShowPage(0); artifactBackButtonObject.SetActive(true); }
        else { artifactBackButtonObject.SetActive(false); aunit.ClearAll(); }
        skillNameText.text = nameIndex[skillIndex];
        skillNameText.color = colorIndex[skillIndex];
        // If the page hasn't changed, the same panel is parked here and then moved straight back
        // to the origin.
        activeMenu.transform.position = negativeSpace;
        activeMenu = skills[skillIndex];
        activeMenu.transform.position = Vector3.zero;

        levelHeaders.SetSprite(skillIndex);
        string headerDescriptionString = string.Empty;
        // Page 0 restores the column art through ShowPortraits(true); every other page hides it.
        if (skillIndex == 0)
        {
            ShowPortraits(true);
            headerDescriptionString = "Use + and - to adjust\nsoldier counts in columns.";
        }
        else if (skillIndex == 4)
        {
            ShowPortraits(false);
            headerDescriptionString = "Each artifact gives\nan army boost.";
        }
        else
        {
            ShowPortraits(false);
            headerDescriptionString = "Click a box below to level up.";
        }
        headerDescription.text = headerDescriptionString;
        headerDescription.color = Color.white;
    }
    /// <summary>
    /// Called after each change to reserves so the label matches the army.
    /// </summary>
    void ShowReserves()
    {
        reservesText.text = "Reserves: " + OverWorldDataLoader.camp.adventure.army.reserves.ToString();
    }
    /// <summary>
    /// Lays out step tutorialCount: window position, an optional arrow position and rotation, text
    /// and background color. Once past the last step it closes the tutorial through SkipTutorial.
    /// </summary>
    void ShowTutorial()
    {
        if (tutorialCount >= tutorialSteps.Length) { SkipTutorial(); }
        else
        {
            tutorialWindow.transform.localPosition = tutorialSteps[tutorialCount].windowPos;
            if (tutorialSteps[tutorialCount].useArrow)
            {
                arrow.gameObject.SetActive(true);
                arrow.transform.localPosition = tutorialSteps[tutorialCount].arrowPostion;
                Quaternion arrowRotation = Quaternion.Euler(tutorialSteps[tutorialCount].arrowRotation);
                arrow.transform.localRotation = arrowRotation;
            }
            else { arrow.gameObject.SetActive(false); }
            tutorialText.text = tutorialSteps[tutorialCount].tutorialText;
            tutorialBackground.color = tutorialSteps[tutorialCount].backgroundTrans;
            // A step with this flag advances one page, so the tutorial walks through the pages as
            // the player presses next.
            if (tutorialSteps[tutorialCount].clickNextArmy)
            {
                skillIndex++;
                ShowSkillName();
                AudioDirector.current.PlayClick();
            }
        }
    }
    /// <summary>
    /// Each call moves forward one step; calls past the end keep going to SkipTutorial.
    /// </summary>
    public void TutorialNext()
    {
        AudioDirector.current.PlayTap();
        tutorialCount++;
        ShowTutorial();
    }
    public void SkipTutorial()
    {
        AudioDirector.current.PlayTap();
        // Invoke finds the method by its name string, so renaming DestroyTutorial stops the
        // tutorial from closing without any compile error. The window closes 0.1 seconds after the
        // call.
        Invoke("DestroyTutorial", 0.1f);
    }
    public void DestroyTutorial()
    {
        clickShield.SetActive(false);
        tutorialWindow.gameObject.SetActive(false);
    }
    /// <summary>
    /// For columns 0, 1 and 2, reads the campaign paint, remaps it through FixBadPaintNums and
    /// activates that entry in the left, center or right array. It only turns entries on;
    /// ShowPortraits(false) does the clearing.
    /// </summary>
    void PaintArmyColumns()
    {
        int currentPaint = OverWorldDataLoader.camp.adventure.GetCampaignPaint(0);
        currentPaint = FixBadPaintNums(currentPaint);
        leftColumnDisplay[currentPaint].SetActive(true);
        currentPaint = OverWorldDataLoader.camp.adventure.GetCampaignPaint(1);
        currentPaint = FixBadPaintNums(currentPaint);
        centerColumnDisplay[currentPaint].SetActive(true);
        currentPaint = OverWorldDataLoader.camp.adventure.GetCampaignPaint(2);
        currentPaint = FixBadPaintNums(currentPaint);
        rightColumnDisplay[currentPaint].SetActive(true);
    }
    /// <summary>
    /// Maps 1 to 2 and 2 to 4, and returns 3 and every other value unchanged. Inputs 2 and 4
    /// therefore both give 4, and no input gives 1. The result is used as an index into the column
    /// arrays, so it must stay within their bounds.
    /// </summary>
    private int FixBadPaintNums(int paint)
    { // made up to correct bad art on array shelves.
        if (paint == 1) { return 2; }
        else if (paint == 2) { return 4; }
        else if (paint == 3) { return 3; }
        else { return paint; }
    }
    /// <summary>
    /// Turning the art off loops up to leftColumnDisplay.Length over all three arrays, so the
    /// center and right arrays need at least that many entries. Turning it on repaints only the
    /// three chosen entries.
    /// </summary>
    public void ShowPortraits(bool on)
    {
        if (!on)
        {
            for (int i = 0; i < leftColumnDisplay.Length; i++)
            {
                leftColumnDisplay[i].SetActive(on);
                centerColumnDisplay[i].SetActive(on);
                rightColumnDisplay[i].SetActive(on);
            }
        }
        else { PaintArmyColumns(); }
    }
}
