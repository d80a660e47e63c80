/*
 * Names the game's characters, with None first so the enum's default value of zero means no
 * character.
 */
using UnityEngine;

public enum CharNames
{
	None,
	EvilDwarf,
	EvilGoblin,
	GoblinGirl,
	GoodDwarf,
	PrinceEdgewyn,
	Grimlin,
	JellyGirl,
	KingRedwhine,
	KingSaltpeter,
	LordWindy,
	ChampMaceboom,
	ChampYada,
	PurpleGuard,
	Liveenya,
	Horn,
	Sally,
	LordTurtlemont,
	WiseStranger,
	Shrooms,
	Slimes,
	Titan,
	Potty,
	Toad,
	CarnageCompany,
	TotallyHuman,
	Cthulu,
	WizardKing
}
