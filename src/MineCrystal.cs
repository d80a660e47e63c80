/*
 * A mineable crystal that takes damage, shows its remaining health as a sprite and pays rewards.
 * Each hit goes through MineIt, which lowers hp, recomputes the bar index `which` from the hp
 * ratio, pays gold unless the faction is "Enemy", and destroys the object with an optional gem
 * reward once hp falls below 1. FindWhich must run before DistributeGold and ShowHP, since both
 * read `which`. lastHP keeps hp from the previous payout, so each payout reflects only the damage
 * since then.
 */
using UnityEngine;

public class MineCrystal : MonoBehaviour {

    public int maxHP = 200;
    public int hp = 9;

    public Sprite[] hpbar;
    private SpriteRenderer rend;
    public ParticleSystem rockbreak;

    public AudioClip deathsound;
    public AudioClip hitsound;

    public int value = 1;

    private int lastHP;
    private int which;

    public int hasGem = -1;

    public int AMT = 9;

    void Awake()
    {
        rend = GetComponent<SpriteRenderer>();
    }

    // Use this for initialization
    void Start ()
    {
        lastHP = hp;

        // Overrides any maxHP set in the Inspector, so the bar ratio is always taken out of 200.
        maxHP = 200;
        ShowHP();
	}

	void OnMouseDown ()
    {
	    HandleCollision();
	}

    private void HandleCollision()
    {
        MineIt(2, 0, "Friendly", deathsound);
    }

    void DistributeGold()
    {
        int increaseGold = 0;

        if(hp < 0)
        {
            hp = 0;
        }

        // Gold is paid only on low bars; with AMT 9 this means hp below 120.
        if (which < 6)
        {
            // Integer division, for example AMT 9, which 0, lastHP 9, hp 0 gives (9 - 0 + 9) / 6 =
            // 3.
            increaseGold = (AMT - which + (lastHP - hp)) / 6;

            if (increaseGold == 0)
            {
                increaseGold = 1;
            }

            GameController.current.pumc.GetGold(increaseGold);
        }

        lastHP = hp;
    }

    public void ShowHP()
    {
        if(which <= 0)
        {
            rend.sprite = hpbar[0];
        }
        else
        {
            // hpbar needs AMT + 1 sprites, because which reaches AMT + 1 at full hp.
            rend.sprite = hpbar[which - 1];
        }
    }

    public void FindWhich()
    {
        int max = AMT + 1;
        float percent = (float)hp / (float)maxHP;

        // Truncates, so hp 9 gives (int)(10 * 0.045) = 0.
        which = (int)(max * percent);

        if(which < 0 )
        {
            which = 0;
        }
    }

    public void MineIt(int dmg, int mult, string faction, AudioClip sound)
    {
        // A mult of 0 means single damage, so a click deals 2.
        mult++;

        rockbreak.Play();
        hp = hp - dmg * mult;
        FindWhich();

        if(faction != "Enemy")
        {
            DistributeGold();
        }

        if(hp < 1)
        {
            // Destroy waits until the end of the frame, so ShowHP and the sound below still run.
            KillMine(faction);
        }

        ShowHP();

        if(sound != null)
        {
            AudioDirector.current.PlaySound(sound);
        }
    }

    void KillMine(string faction)
    {
        AudioDirector.current.PlaySound(deathsound);

        if (hasGem > -1 && faction != "Enemy")
        {
            // Only codes 0 to 3 give a reward; any other value gives nothing.
            switch (hasGem)
            {
                case 0:
                    GameController.current.pumc.GetGold(10);
                    AudioDirector.current.PlayCash();
                    break;
                case 1:
                    GameController.current.pumc.GetGold(50);
                    AudioDirector.current.PlayCash();
                    break;
                case 2:
                    GameController.current.pumc.GetGold(500);
                    AudioDirector.current.PlayCash();
                    AudioDirector.current.PlayEnchant();
                    break;
                case 3:
                    GameController.current.AddMineTime(10);
                    AudioDirector.current.PlayRuneStart();
                    break;
            }
        }

        GameController.current.KillMine();
        Destroy(gameObject);
    }

    public void SetHP(int num)
    {
        maxHP= 200;
        hp = num;
        FindWhich();
        ShowHP();
    }

    public void SetColor(Color col)
    {
        rend.color = col;
    }

    public void SetGem(int num)
    {
        hasGem = num;
    }
}
