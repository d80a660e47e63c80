/*
 * Component holding a quest's artifact, description, campaign levels and cinema indices, which
 * start at -1.
 */
using UnityEngine;

public class Quest : MonoBehaviour {

	public Artifact artifact;
	public int artifactNum = -1;
	public string description;
	public bool isExlusive;
	public Campaign[] levels;
	public int startCinemaNum = -1;
	public int winCinemaNum = -1;
}
