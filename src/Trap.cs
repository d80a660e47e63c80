/*
 * A trap spawned under a PowerUpSpawner. LoadTrap sets its sprites and timings and schedules
 * KillTrap after trapLifetime. With extra 1 or 2 it becomes a catapult or poison trap that plays
 * an effect 0.5 s early and, if it expires untouched, fires GameController's matching effect. The
 * first ActivateTrap call enables the TrapCollider children picked by facing, and those apply the
 * hits. It also reschedules removal after lifetime. KillTrap returns the spawner slot and destroys
 * the trap.
 */
using UnityEngine;

public class Trap : MonoBehaviour {

	public TrapCollider[] trapCol;
	public int facing;
    /// <summary>
    /// Index into GodController.BulletStats that TrapCollider uses when the trap has no rune.
    /// </summary>
    public int trapType = 11;
	/// <summary>
	/// Seconds between activation and destruction; overwritten by LoadTrap.
	/// </summary>
	public float lifetime = 2000;
	public SpriteRenderer rend;
	public SpriteRenderer direction;
	public bool beenClicked;
	public GameObject smoke;
	public GameObject activateFX;
	public Color killColor;
	public AudioClip activateSound;
    public AudioClip trapactivateSound;
    public AudioClip killSound;

	/// <summary>
	/// A negative value means there is no spawner slot to return in KillTrap.
	/// </summary>
	public int trapID = -1;
	public float trapLifetime = 30;

    public bool isCatapult;
    public bool isPoison;

    public Animator anim;

    public Rune theRune;

    public GameObject FXbadtime;


    /// <summary>
    /// Colliders start hidden so nothing is hit before the trap is activated.
    /// </summary>
    private void Awake()
    {
        SetBadTime(false);
        HideTraps();
    }

    private void OnDisable()
    {
        HideTraps();
    }

    public void SetBadTime(bool which)
    {
        if(FXbadtime == null)
        {
            return;
        }

        FXbadtime.SetActive(which);
    }

    public void LoadTrap(Sprite pic, Sprite dir, int face, int type, float life, int tid, float traplife, int extra)
    {
        rend.sprite = pic;
        
        lifetime = life;
        trapID = tid;
        trapLifetime = traplife;

        if(extra == 0)
        {
            this.direction.sprite = dir;
            facing = face;
            trapType = type;
        }
        else if(extra == 1)
        {
            SetBadTime(true);
            isCatapult = true;
            SetTrapState(1); //OPEN ANIMATION
            // Catapult and poison traps skip setting direction, facing and trapType. The effect
            // fires at trapLifetime - 0.5 and the kill at trapLifetime, so a value of 30 gives
            // 29.5 s and 30 s.
            Invoke("PreCata", trapLifetime - 0.5f);
        }
        else if (extra == 2)
        {
            SetBadTime(true);
            isPoison = true;
            SetTrapState(1);
            Invoke("PreCata", trapLifetime - 0.5f);
        }

		Invoke ("KillTrap", trapLifetime);

		smoke.SetActive (true);


    }

    public void SetTrapState(int  num)
    {
        anim.SetInteger("trapState", num);
    }

    private void KillSprite()
    {
        anim.SetInteger("trapState", 0);
        this.rend.sprite = this.direction.sprite = null;
    }

    private void PreCata()
    {
        if(isCatapult || isPoison)
        {
            AudioDirector.current.PlaySoundUnlimited(activateSound);
            activateFX.SetActive(true);
        }
    }

	/// <summary>
	/// beenClicked limits activation to once; later calls do nothing.
	/// </summary>
	public void ActivateTrap()
	{
		if (beenClicked == false) {

            if(GodController.gameType == GodController.GameType.Tutorial)
            {
                GameController.current.TutorialGotPowerup();
            }
            else if(GodController.gameType == GodController.GameType.Arcade)
            {
                // Arcade points scale with difficulty: difficulty 0 gives 15 and difficulty 2
                // gives 45.
                GodController.arcScore += 15 * (GodController.difficulty + 1);
            }

            if (isCatapult)
            {
                isCatapult = false;
                // 9999 and 10000 match no case in ShowTraps, so no colliders open. Clearing
                // isCatapult also stops KillTrap from firing the global catapult effect.
                facing = 9999;
                AudioDirector.current.PlaySoundUnlimited(trapactivateSound);
                smoke.SetActive(true);
                KillSprite();
            }
            else if(isPoison)
            {
                isPoison = false;
                facing = 10000;
                AudioDirector.current.PlaySoundUnlimited(trapactivateSound);
                smoke.SetActive(true);
                KillSprite();
            }
            else
            {
                AudioDirector.current.PlaySoundUnlimited(activateSound);
                activateFX.SetActive(true);

                smoke.SetActive(true);
                smoke.GetComponent<ParticleSystem>().Play();
                KillSprite();
            }
            
            
            ShowTraps();
            // Drops the pending PreCata and original KillTrap, so the trap now ends lifetime
            // seconds after activation instead.
            CancelInvoke (); // CANCEL INVOKES
			Invoke ("KillTrap", lifetime);
			beenClicked = true;
			direction.color = rend.color = killColor;
		}
	}

	public void ActivateRune()
	{
		if (theRune != null) {
			
			activateFX.SetActive(true);
			activateFX.GetComponent<ParticleSystem>().Play();

			ShowTraps ();
			int runeLife = theRune.CheckLives ();

			// The trap is removed only when CheckLives returns 0 down to -999. For example, 1 or
			// -1000 keeps it alive, while 0 starts removal.
			if (runeLife < 1 && runeLife > -1000) {			
				StartKillTrap ();				
			} 



		}
	}

	public void StartKillTrap()
	{
        PlayKillSound();
        PlaySmoke();
        CancelInvoke (); // CANCEL INVOKES
		Invoke ("KillTrap", lifetime);
		direction.color = rend.color = killColor;
	}
   
    public void PlaySmoke()
    {
        if(smoke != null)
        {
            smoke.SetActive(true);
        }
    }

    public void PlayKillSound()
    {
        if(killSound != null)
        {
            AudioDirector.current.PlaySoundUnlimited(killSound);
        }
    }

	private void ShowTraps()
	{
        
		// facing selects which trapCol indices open; cases 2 and 4 need at least six entries.
		switch ( facing )
		{
        case 0:
                SetTrap(2);
                SetTrap(3);
            break;
        case 1:
                SetTrap(2);
            break;
            case 2:
                SetTrap(0);
                SetTrap(1);
                SetTrap(2);
                SetTrap(3);
                SetTrap(4);
                SetTrap(5);
			break;
            case 3:
                SetTrap(0);
                SetTrap(1);
                SetTrap(2);
                SetTrap(3);
                break;

            case 4:
                SetTrap(2);
                SetTrap(3);
                SetTrap(4);
                SetTrap(5);
                break;

            case 5:
                SetTrap (0);
                SetTrap (2);
                SetTrap (4);
			break;

            case 6:
                SetTrap (1);
                SetTrap (3);
                SetTrap (5);
			break;

            case 7:
                SetTrap (3);
			break;
        default:
                break;
		}
	}

	private void SetTrap(int which)
	{
		trapCol[which].gameObject.SetActive(true);
	}

	private void KillTrap()
	{


		if(trapID >= 0)
		{
			// When trapID is set, the parent must carry a PowerUpSpawner so the slot can be
			// checked back in.
			gameObject.transform.parent.GetComponent<PowerUpSpawner>().CheckInSlot(trapID);
		}

        // These flags stay set only if the trap was never clicked, so the global effect fires only
        // on an untouched expiry.
        if(isCatapult)
        {
            GameController.current.ActivateTrapCatapult();
        }
        else if(isPoison)
        {
            GameController.current.ActivateTrapPoison();
        }
        
        
        Destroy(gameObject);
	}

	private void HideTraps()
	{
		for (int i = 0; i < trapCol.Length; i++) {
			trapCol [i].gameObject.SetActive (false);
		}
	}
}
