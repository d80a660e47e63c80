/*
 * Keeps one persistent loader in the static camp, and that loader owns the current Adventure
 * across scene loads. On the first Awake it picks the adventure prefab named in the save slot, or
 * the arcade choices from GodController when the slot names none. It then restores the save into
 * that adventure and writes it straight back. Any later copy destroys itself.
 */
using UnityEngine;
using System.IO;

public class OverWorldDataLoader : MonoBehaviour {
	
	public int saveNum;
	public bool ISLOADING = false;
	public Adventure adventure;
	public static OverWorldDataLoader camp;
	public string adventureName;
	public GameObject siTemplate;
	public SkillIndexer skillIndex;
	
	void Awake () {
		//ADD SKILL INDEXER
		if(skillIndex == null){
			GameObject si = (GameObject)Instantiate(siTemplate);
			si.transform.parent = this.transform;
			skillIndex = si.GetComponent<SkillIndexer>();
		}
		
		// A second loader removes itself, so camp stays the first one created.
		if(camp != null && camp != this){
			Destroy(gameObject);
		} else if (camp == null) {
			camp = this;
			string advName = GetAdventureName();
			GameObject adv;
			if(advName != string.Empty){
				ISLOADING = true;
				adv = Instantiate(Resources.Load("data/campaign/adventure/"+advName, typeof(GameObject))) as GameObject;
				adventure = adv.GetComponent<Adventure>();
			}else{
				// The save names no adventure: start the one chosen in GodController and apply its
				// army skin and three friendly skills.
				adv = Instantiate(Resources.Load("data/campaign/adventure/"+GodController.adventureName, typeof(GameObject))) as GameObject;
				adventure = adv.GetComponent<Adventure>();
				adventure.armySkin = GodController.arcadeSkin;
				adventure.skillsList[0] = GodController.friendlySkills[0];
				adventure.skillsList[1] = GodController.friendlySkills[1];
				adventure.skillsList[2] = GodController.friendlySkills[2];
			}
			
			// Parenting under this object lets DontDestroyOnLoad keep the adventure alive along
			// with the loader.
			adv.transform.parent = gameObject.transform;
			
			string c = PlayerPrefs.GetString("CAMPAIGN"+saveNum.ToString());
			if(c != null)adventure.LoadGame(c);
			PlayerPrefs.SetString("CAMPAIGN"+saveNum.ToString(), adventure.SaveGame());
		
			DontDestroyOnLoad(gameObject);
		}
		
	}
	
	/// <summary>
	/// Frees the static slot only if this instance holds it, so a destroyed duplicate leaves camp
	/// in place.
	/// </summary>
	void OnDestroy () {
		if(camp == this) {
			camp = null;
		}
	}
	
	public void ClearSave(){
		PlayerPrefs.DeleteKey("CAMPAIGN"+saveNum.ToString());
	}
	
	void LoadIt(){
		return;
	}
	
	/// <summary>
	/// Reads the slot's save text line by line and returns the first ';'-separated field of the
	/// third line, or an empty string when there are fewer than three lines.
	/// </summary>
	string GetAdventureName(){
		StringReader reader = new StringReader(PlayerPrefs.GetString("CAMPAIGN"+saveNum.ToString()));
		int counter = 0;
		string line;
		while((line = reader.ReadLine()) != null){
			counter++;
			string[] chunk = line.Split( new char[]{';'});
			if(counter == 3)return chunk[0];
		}
		return string.Empty;
	}
	
}
