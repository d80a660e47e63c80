/*
 * On Awake it either stops the music or starts the track named by musicName through AudioDirector,
 * with loop controlling repeats. SetMusic switches to another track later.
 */
using UnityEngine;

public class MusicControl : MonoBehaviour {

	public bool loop, stop;
	public MusicName musicName;


	/// <summary>
	/// The order matches the MusicName enum; GetName maps each member to the same index.
	/// </summary>
	private string[] musicNames = new string[]{"battle1", "gameover2", "postbattle", "prebattle", "maintheme", "cinemaopen"};

	// Use this for initialization
	void Awake () {

		if (stop) {
			AudioDirector.current.StopMusic ();
		}
		else {
			AudioDirector.current.PlayMusic (GetName(), loop);
		}

	}

	public void SetMusic(MusicName nom){
		musicName = nom;
		AudioDirector.current.PlayMusic (GetName (), loop);
	}
	
	string GetName () {
		switch(musicName){
		case MusicName.battle1:		return musicNames [0];
		case MusicName.gameover2:		return musicNames [1];
		case MusicName.postbattle:	return musicNames [2];
		case MusicName.prebattle:		return musicNames [3];
		case MusicName.maintheme:		return musicNames [4];
		case MusicName.cinemaopen:		return musicNames [5];
		}

		// Reached only by a value outside the enum's six named members, such as a cast integer.
		return string.Empty;
	}

	public enum MusicName{ battle1, gameover2, postbattle, prebattle, maintheme, cinemaopen };
}
