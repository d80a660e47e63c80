/*
 * Runs one die that turns a quarter turn at a time on a random timer, rolling new face textures
 * through DiceMasterControl as it turns, until a face is tapped. Selecting a face snaps the die to
 * it, locks all four faces, spawns a pooled command bullet in front of it and starts a selection
 * timer. If the bullet is not fired within selectionLifetime, the die spins again. SetFired,
 * RaiseBarrier and SetMatchBonus let other code report firing, place a barrier and colour the
 * bullet for matches, and diceNum is the 1-based index DiceMasterControl uses for this die's
 * records.
 */
using System;
using UnityEngine;

public class DiceController : MonoBehaviour {
	public float spinSpeed = 80;
	public float timerSpeed = 1;
	/// <summary>
	/// Upper bound in seconds for the random spin delay; the lower bound is a fixed 2.
	/// </summary>
	public float randomRange = 4;
	/// <summary>
	/// Seconds a selected face stays before the die respins if its bullet is not fired; the
	/// Tutorial game type adds 7.
	/// </summary>
	public float selectionLifetime = 5;
	public int diceNum;
	public GameObject side1;
	public GameObject side2;
	public GameObject side3;
	public GameObject side4;
	public ParticleSystem ParticleFX;
	public GameObject diceMasterController;
	public ObjectPooler commandBullet;
	public GameObject barrierDoor;
	[HideInInspector]public GameObject launchedBullet;
	private GameObject barrier_ref;
	private float selectStart;
	
	private float degrees;   
	/// <summary>
	/// Angle the die turns towards; Spin adds 90 each time, so it grows past 360 and MakeDecal
	/// reduces it with % 360.
	/// </summary>
	private float targetDegrees = 90;
	private bool spin = true;
	public bool firedBullet = false;
	private Color startColor;
	public float nextSpin = 0;
	public GameObject[] bonusText;
	public StatusEffectManager statusEffectMgr;

	public DiceMasterControl dmc;

	ParticleSystem.EmissionModule em;
	
	// Use this for initialization
	void Start () 
	{
		dmc = diceMasterController.GetComponent<DiceMasterControl>();
		startColor = ParticleFX.startColor;
		em = ParticleFX.emission;
		em.enabled = false;
		ParticleFX.GetComponent<Renderer>().sortingLayerName = "Overlay";
		// InitDecals(-1) skips no angle, because -1 never equals 0, 90, 180 or 270, so all four
		// faces get a rolled texture.
		if (spin)
		{
			InitDecals(-1);
			nextSpin = FindNextSpin();
		}

		if (GodController.gameType == GodController.GameType.Tutorial)
		{
			selectionLifetime += 7f;
		}
	}
	
	public void InitDecals(float exempt)
	{
		for (float i = 0; i < 360; i += 90)
		{
			if (i != exempt)
			{
				MakeDecal(i);
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{	
		if (degrees <= targetDegrees && spin)
		{
			Quaternion target = Quaternion.Euler(0, targetDegrees, 0);
			transform.rotation = Quaternion.RotateTowards(transform.rotation,target,spinSpeed*Time.deltaTime);
			degrees = transform.eulerAngles.y;
		}
		
		if (spin && nextSpin - Time.time <= 0)
		{
			Spin();
		}
		
		if (!spin)
		{
			// Timeline after a selection with the default lifetime of 5: particles turn red at 2
			// s, an unfired bullet is removed at 4 s, emission stops at 4.75 s and the die respins
			// at 5 s.
			if (Time.time - selectStart + 3 > selectionLifetime)
			{
				ParticleFX.startColor = Color.red;
			}
			if (Time.time - selectStart + 0.25f > selectionLifetime)
			{
				em.enabled = false;
			}
			if (Time.time - selectStart + 1 > selectionLifetime && !firedBullet && launchedBullet)
			{
				launchedBullet.SetActive(false);
				launchedBullet = null;
				ChangeAnimState(1);
			}
			// Once the bullet is fired this respin is skipped, and the die stays put until
			// SetFired(false).
			if (Time.time - selectStart > selectionLifetime && !firedBullet)
			{
				spin = true;
				em.enabled = false;
				Spin();
			}
		}
	}
	
	private void Spin()
	{
		if (spin)
		{
			// Resets the particle colour and removes the barrier, any unfired bullet and this
			// die's recorded decal before unlocking the faces for a new selection.
			SetMatchBonus(0, startColor);
			KillBarrier();
			if (launchedBullet)
			{
				launchedBullet.SetActive(false);
				launchedBullet = null;
			}
			if (diceMasterController)
			{
				dmc.SetSideDecal(diceNum,string.Empty);
			}
			
			firedBullet = false;
			side1.gameObject.GetComponent<DiceSide>().SetLock(false);
			side2.gameObject.GetComponent<DiceSide>().SetLock(false);
			side3.gameObject.GetComponent<DiceSide>().SetLock(false);
			side4.gameObject.GetComponent<DiceSide>().SetLock(false);
			// The face at the new angle is retextured; for example targetDegrees 450 gives 450 %
			// 360 = 90, which rolls a new texture for side3.
			targetDegrees += 90;
			MakeDecal(targetDegrees);
			nextSpin = FindNextSpin();
		}
	}

	public void StopSpin(int sideNum)
	{
		
		switch (sideNum)
		{
			// Faces map to fixed angles: side 1 at 0, 2 at 90, 3 at 180, 4 at 270. Other values
			// leave the rotation and spin state unchanged, but the faces are still locked and a
			// bullet is still spawned.
			case 1: ForceRotation( 0); break;
			case 2: ForceRotation( 90); break;
			case 3: ForceRotation(180); break;
			case 4: ForceRotation(270); break;
			default: break;
		}
		
		side1.gameObject.GetComponent<DiceSide>().SetLock(true);
		side2.gameObject.GetComponent<DiceSide>().SetLock(true);
		side3.gameObject.GetComponent<DiceSide>().SetLock(true);
		side4.gameObject.GetComponent<DiceSide>().SetLock(true);
		
		launchedBullet = commandBullet.GetPooledObject();
		// The bullet appears 1.5 units toward -z from the die, at rest, with this die as creator
		// and the master's faction.
		launchedBullet.transform.position = this.transform.position + Vector3.back * 1.5f;
		launchedBullet.transform.rotation = Quaternion.identity;
		launchedBullet.GetComponent<Rigidbody>().velocity = Vector3.zero;
		launchedBullet.GetComponent<BulletCommand>().creator = gameObject;
		launchedBullet.GetComponent<BulletCommand>().faction = dmc.faction;
		launchedBullet.SetActive(true);
	}
	
	private float FindNextSpin()
	{
		// Float overload of Random.Range, so the delay is any value from 2 to randomRange seconds,
		// 2 to 4 with the default.
		return Time.time + UnityEngine.Random.Range(2,randomRange);
	}
	
	private void ForceRotation(float deg)
	{
		transform.eulerAngles = new Vector3( 0, deg, 0 );
		// degrees is set together with targetDegrees so the rotation branch in Update stays idle,
		// and spin false starts the selection timer checks.
		targetDegrees = degrees = deg;
		spin = false;
		ParticleFX.startColor = startColor;
		em.enabled = true;
		selectStart = Time.time;
	}
	
	public void MakeDecal(float deg)
	{
		// This mapping differs from ForceRotation's: 0 retextures side2, 90 side3, 180 side4 and
		// 270 side1, and angles that are not multiples of 90 change nothing.
		if (deg % 360 == 0)
		{
			ApplyDecal(2);
		} else if (deg % 360 == 90)
		{
			ApplyDecal(3);
		} else if (deg % 360 == 180)
		{
			ApplyDecal(4);
		} else if (deg % 360 == 270)
		{
			ApplyDecal(1);
		}
	}
	
	private void ApplyDecal(int side)
	{
		if (diceMasterController)
		{
			Texture newTex = dmc.RollForDecal(diceNum);
			switch (side)
			{
				case 1: side1.GetComponent<Renderer>().material.mainTexture = newTex; break;
				case 2: side2.GetComponent<Renderer>().material.mainTexture = newTex; break;
				case 3: side3.GetComponent<Renderer>().material.mainTexture = newTex; break;
				case 4: side4.GetComponent<Renderer>().material.mainTexture = newTex; break;
				default: break;
			}
		}
	}
	
	public void SetSide(int side, Texture tex)
	{
		StopSpin(side);
		// Passes the chosen face's texture name to the master, which records it for this die and
		// runs the colour match check.
		dmc.SetSideDecal(diceNum, tex.name);
	}
	
	public int RaiseBarrier()
	{
		// Only one barrier exists per die. The bullet reference is dropped without deactivating
		// the bullet, so later Spin and timeout calls leave that bullet alone.
		if (barrier_ref == null)
		{
			em.enabled = false;
			barrier_ref = Instantiate(barrierDoor, this.transform.position + Vector3.back, Quaternion.identity) as GameObject;
			launchedBullet = null;
		}
		return diceNum;
	}
	
	public int GetSide()
	{
		// Returns the die number, not the selected face.
		return diceNum;
	}
	
	public void SetFired(bool val)
	{
		firedBullet = val;
		if (diceMasterController)
		{
			dmc.SetFiringBullet(val);
		}
		
		// SetFired(false) respins at once; SetFired(true) only suppresses the timeout respin in
		// Update.
		if (!val)
		{
			spin = true;
			em.enabled = false;
			Spin();
		}
	}

	private void KillBarrier()
	{
		if (barrier_ref)
		{
			Destroy (barrier_ref);
			barrier_ref = null;
		}
	}
	
	public void SetMatchBonus(int amt, Color bnsColor)
	{
		ParticleFX.startColor = bnsColor;
		// The bonus reaches the bullet only while one is launched, but the particle colour changes
		// either way.
		if (launchedBullet)
		{
			launchedBullet.gameObject.GetComponent<BulletCommand>().SetBonusColor(bnsColor,amt);
			ChangeAnimState(amt);
		}
	}

	public void ChangeAnimState(int amt)
	{
		statusEffectMgr.ChangeState(amt);
	}
	
	private void ShowMatchText(GameObject bo)
	{
		if (dmc.faction == "Friendly")
		{
			Instantiate(bo, this.transform.position + Vector3.up*1.1f, Quaternion.identity);
		}
		else
		{
			Quaternion rot = Quaternion.Euler(0,0,180);
			Instantiate(bo, this.transform.position + Vector3.down*1.1f, rot);
		}
	}
}
