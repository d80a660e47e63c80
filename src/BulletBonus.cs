using UnityEngine;

/// <summary>
/// The stats of one spell or status effect. Entries of GodController.BulletStats and
/// EnemyBulletStats are templates: users Clone them into their own instance before changing
/// anything, because a unit keeps a reference to the bullet it was infected with.
/// targetType 0 hits both sides, 1 only the caster's side, 2 only the other side.
/// </summary>
[System.Serializable]
public class BulletBonus {

	public string name;
	public string faction;
	public string colorGroup = string.Empty;
	public Color columnColor;
	public bool isBoon;
	public bool isDoom;
	public int isNullify;
	public int isMiner;
	public int targetType;
	public int friendlyPass;
	public bool dieOnImpact;
	public bool overTime;
	public float lifetime;
	public float duration;
	public float timeStart;
	public int amount;
	public int damage;
	public int bnsWeapon;
	public int bnsArmor;
	public int bnsCrit;
	public float bnsSpeed;
	public float bnsHeal;
	public int fxNum = -1;
	public GameObject soldierEffect;
	public AudioClip hitSound;

	public void Clone(BulletBonus other) {
		name = other.name;
		faction = other.faction;
		colorGroup = other.colorGroup;
		columnColor = other.columnColor;
		isBoon = other.isBoon;
		isDoom = other.isDoom;
		isNullify = other.isNullify;
		isMiner = other.isMiner;
		targetType = other.targetType;
		friendlyPass = other.friendlyPass;
		dieOnImpact = other.dieOnImpact;
		overTime = other.overTime;
		lifetime = other.lifetime;
		duration = other.duration;
		timeStart = other.timeStart;
		amount = other.amount;
		damage = other.damage;
		bnsWeapon = other.bnsWeapon;
		bnsArmor = other.bnsArmor;
		bnsCrit = other.bnsCrit;
		bnsSpeed = other.bnsSpeed;
		bnsHeal = other.bnsHeal;
		fxNum = other.fxNum;
		soldierEffect = other.soldierEffect;
		hitSound = other.hitSound;
	}

	/// <summary>
	/// Back to the values of a new instance, so nothing from an earlier use carries over.
	/// </summary>
	public void ClearStats() {
		name = null;
		faction = null;
		colorGroup = string.Empty;
		columnColor = new Color(0f, 0f, 0f, 0f);
		isBoon = false;
		isDoom = false;
		isNullify = 0;
		isMiner = 0;
		targetType = 0;
		friendlyPass = 0;
		dieOnImpact = false;
		overTime = false;
		lifetime = 0f;
		duration = 0f;
		timeStart = 0f;
		amount = 0;
		damage = 0;
		bnsWeapon = 0;
		bnsArmor = 0;
		bnsCrit = 0;
		bnsSpeed = 0f;
		bnsHeal = 0f;
		fxNum = -1;
		soldierEffect = null;
		hitSound = null;
	}

	/// <summary>
	/// level is the number of matching dice (0 or 1 when unmatched) and is kept in amount. A match
	/// of two gives 150% strength and three give 300%; a matched spell also stops helping the other
	/// side: boons then hit only the caster's side and banes only the other side, and a nullify
	/// strips banes from the caster's side and boons from the other. Reaper damage (over 99999)
	/// is a marker and is not scaled.
	/// </summary>
	public void ApplyBonuses(int level) {
		amount = level;
		if (level < 2) {
			return;
		}
		float mult = 1.5f;
		if (level > 2) {
			mult = 3f;
		}
		Strengthen(mult);

		if (isNullify == 1) {
			isNullify = 2;
		}
		else if (isNullify == 0) {
			if (isBoon) {
				targetType = 1;
			}
			else {
				targetType = 2;
			}
		}
	}

	/// <summary>
	/// Multiplies what the spell does (GodController.LevelUpBullets uses it for bullet levels).
	/// Reaper damage (over 99999) is a marker and is not scaled.
	/// </summary>
	public void Strengthen(float mult) {
		if (damage > 0 && damage < 99999) {
			damage = (int)(damage * mult);
		}
		bnsWeapon = (int)(bnsWeapon * mult);
		bnsArmor = (int)(bnsArmor * mult);
		bnsCrit = (int)(bnsCrit * mult);
		bnsSpeed = bnsSpeed * mult;
		bnsHeal = bnsHeal * mult;
	}
}
