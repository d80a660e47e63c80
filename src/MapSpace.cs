/*
 * Component holding one map space's type, value, defense, travel flag, building sprite, objective
 * and ownership data.
 */
using UnityEngine;

	public class MapSpace : MonoBehaviour {

		public int type = 0;
		public int value;
		public int defenselevel;
		public bool canTravel;
		public Sprite buildingImg;
		public bool isObjective;
		public int[] objectiveCompleted;

		public bool playerOwned;
		public string altName;
	}
