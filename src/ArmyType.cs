/*
 * Lists the kinds of opposing army, including random and boss variants.
 */
using UnityEngine;

public enum ArmyType
{
	Human,
	Goblin,
	Slime,
	Dwarf,
	UndeadBoss,
	DemonBoss,
	Randomo,
	RandomoBOSS,
	RandomoALL,
	UndeadArmy,
	Vaultdweller,
	HumanMiniBoss,
	Human2,
	Goblin2,
	Slime2,
	Dwarf2
}
