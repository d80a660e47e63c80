/*
 * Keeps unlock levels and per-type contract counts in integer arrays, stored in PlayerPrefs as
 * pipe-separated strings. LoadGame parses the unlocks, adjusts slots 0 and 16, copies slots 16 and
 * 13 into GodController, then loads the contract data. SetUnlock and SetUnlockIfHigher change the
 * array without saving. UseContract, AddContract, ClearUsedContracts and the beta check call
 * SaveGame, which writes unlocks, quantities and used flags, while contractsRemaining is saved on
 * its own.
 */
using UnityEngine;

[System.Serializable]
public class GameUnlock {
	
	/// <summary>
	/// Twenty-six slots, all -1 at start; CheckUnlockedVerbose treats any value below zero as
	/// locked, and CheckUnlocked returns -1 for an index past the end.
	/// </summary>
	public int[] gameUnlocks = new int[] { -1,-1 ,-1  ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 , -1, -1, -1,-1, -1, -1, -1, -1}; 
	public int[] contractQty = new int[24];
	
	private string savename = "UNLOCKfeatures";
	public int contractsRemaining = 0;
	
	/// <summary>
	/// -1 means not used; UseContract sets 1, which blocks that type until ClearUsedContracts puts
	/// every slot back to -1.
	/// </summary>
	public int[] contractUsed = new int[] { -1,-1 ,-1  ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 ,-1 , -1, -1, -1,-1, -1, -1}; 
	
	public int CheckUnlocked(int which){
		if (which < gameUnlocks.Length){
			return gameUnlocks[which];
		}
		else {
			return -1;
		}
	}
	
	public string CheckUnlockedVerbose (int which){
		if (CheckUnlocked(which) < 0){
			return LockAnnounce (which); 
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Only raises a slot: with the slot at 5, amt 3 returns empty and changes nothing, while amt 8
	/// goes through SetUnlock. Neither method saves.
	/// </summary>
	public string SetUnlockIfHigher(int which, int amt){
		if (gameUnlocks[which] < amt){
			return SetUnlock(which, amt);
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Writing the value already there returns empty; a new positive value returns Announce's text,
	/// which is empty, and zero or below is stored silently. Indexes past the end are ignored.
	/// </summary>
	public string SetUnlock (int which, int amt){
		
		if (which < gameUnlocks.Length) {
			if (gameUnlocks[which] == amt) {
				return string.Empty;
			}
			else {
				gameUnlocks[which] = amt;
				if (amt > 0) {
				return Announce (which);
				}
				else {
					return string.Empty;
				}
			}
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Acts only in a beta build: an empty date, or one already past, sets slot 16 and
	/// GodController.ISREGISTERED to 0, a date now or later sets both to 100, and each case saves.
	/// A date not in the exact format makes ParseExact throw.
	/// </summary>
	public bool CheckBetaExpiration(string betaexp) {
		
		if (GodController.BETABUILD) {
			if (betaexp == string.Empty) {
				gameUnlocks[16] = GodController.ISREGISTERED = 0;
				SaveGame();
				return false;
			}
			else {
				System.DateTime convertedDate = System.DateTime.ParseExact(betaexp,"yyyy'-'MM'-'dd' 'HH':'mm':'ss",null);
				System.DateTime now = System.DateTime.Now;
				int comp = convertedDate.CompareTo(now);
				if (comp < 0) {
					gameUnlocks [16] = GodController.ISREGISTERED = 0;
					SaveGame();
					return false;
				}
				else if (comp >= 0){
					gameUnlocks[16] = GodController.ISREGISTERED = 100;
					SaveGame();
					return true;
				}
				else {
					return true;
				}
			}
		}
		return false;
	}
	
	string Announce (int which){
		return string.Empty;
	}
	
	/// <summary>
	/// Slots with no case, such as 0, 9 through 15, 17 and 18, give an empty hint.
	/// </summary>
	string LockAnnounce (int which){
		switch (which) {
		case 1:
			return "[FFFF00]Unlock Goblin Army by beating Human Arcade or Campaign mode or 10 tower upgrades.[-]";
		case 2:
			return "[FFFF00]Unlock Peasant Defense Force Skin with 15 tower upgrades.[-]";
		case 3:
			return "[FFFF00]Unlock Walker Goblin Rangers Skin with 20 tower upgrades.[-]";
		case 4:
			return "[FF6600]Unlock Atlantean Mountaineers Skin with 30 tower upgrades.[-]";
		case 5:
			return "[FF6600]Unlock Reaper Company Skin with 40 tower upgrades.[-]";
		case 6:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		case 7:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		case 8:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		case 16:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		case 19:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		case 20:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		case 21:
			return "[FF6600]Unlock this army by purchasing Tower Rumble Premium in the store![-]";
		default:
			return string.Empty;
		}
	}
	
	public void UseContract ( int which ) {
		// Needs at least one contract of that type and its used flag not yet set.
		if (contractQty[which] < 1 || contractUsed[which] > 0){
			return;
		}
		contractQty[which]--;
		contractUsed[which] = 1;
		SaveGame();
	}
	
	public void AddContract ( int which ) {
		if (which >= contractQty.Length) {
			return;
		}
		contractQty[which]++;
		SaveGame();
	}
	
	public void ClearUsedContracts () {
		for (int i = 0; i < contractUsed.Length; i++) {
			contractUsed[i] = -1;
		}
		SaveGame();
	}
	
	public void ChangeContractRemaining (int num) {
		contractsRemaining += num;
		SaveContractsRemaining();
	}
	
	/// <summary>
	/// Without a saved string the five-field default fills only slots 0 to 4, and the other slots
	/// keep their current values; a field that isn't an integer makes int.Parse throw.
	/// </summary>
	public void LoadGame(){
		if (savename != string.Empty ) {
			string strsave = PlayerPrefs.GetString(savename, "1|-1|-1|-1|-1");
			string[] unlocksplit = strsave.Split('|');
			for (int i = 0; i < unlocksplit.Length; i++){
				if (i < gameUnlocks.Length){
					gameUnlocks[i] = int.Parse(unlocksplit[i]);
				}
			}
			// A stored -1 in slot 0 loads as 9999.
			if (gameUnlocks[0] < 0){
				gameUnlocks[0] = 9999;
			}
			
			// Slot 16 at 0 becomes -1 without touching GodController.ISREGISTERED; a positive
			// value is copied into it.
			if (gameUnlocks[16] == 0){
				gameUnlocks[16] = -1;
			}
			
			else if (gameUnlocks[16] > 0){
				GodController.ISREGISTERED = gameUnlocks[16];				
			}
			
			// Any positive slot 13 sets GodController.skillTokens to 999999 on every load.
			if (gameUnlocks[13] > 0){
				GodController.skillTokens = 999999;		
			}
			
			LoadContractQty();
			LoadContractsRemaining();
			LoadContractUsed();
			
		}
		
	}

	#region CONTRACTS
	public void LoadContractQty ( ) {
		string strsave = PlayerPrefs.GetString("CONTRACTqty", "0");
		string[] unlocksplit = strsave.Split('|');
		for (int i = 0; i < unlocksplit.Length; i++){
			if (i < contractQty.Length){
				contractQty[i] = int.Parse(unlocksplit[i]);
			}
		}
	}

	public void LoadContractUsed ( ) {
		// Both contract arrays have 24 slots, so the contractQty.Length bound fits contractUsed
		// too.
		string strsave = PlayerPrefs.GetString("CONTRACTused", "-1");
		string[] unlocksplit = strsave.Split('|');
		for (int i = 0; i < unlocksplit.Length; i++){
			if (i < contractQty.Length){
				contractUsed[i] = int.Parse(unlocksplit[i]);
			}
		}
	}

	public void SaveContractUsed ( ) {
		string tosave = string.Empty;
		for (int i =0; i < contractUsed.Length; i++){
			tosave += contractUsed[i].ToString();
			if (i < contractUsed.Length -1){
				tosave+="|";
			}
		}
		
		PlayerPrefs.SetString("CONTRACTused", tosave);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Unlike SaveContractUsed this does not call PlayerPrefs.Save; SaveGame calls SaveContractUsed
	/// next, whose Save flushes both keys.
	/// </summary>
	public void SaveContractQty ( ) {
		string tosave = string.Empty;
		for (int i = 0; i < contractQty.Length; i++){
			tosave += contractQty[i].ToString();
			if (i < contractQty.Length - 1){
				tosave +="|";
			}
		}
		
		PlayerPrefs.SetString("CONTRACTqty", tosave);
	}
	#endregion

	
	public void LoadContractsRemaining() {
		
		string save = PlayerPrefs.GetString("Crm", "0");
		float fssr = float.Parse(save);
		// This reverses SaveContractsRemaining. A stored value of -2721.64 gives (-2721.64 - 593)
		// / -1657.32 = 2, rounded: float error can leave it just under (27 comes back 26.999998).
		contractsRemaining =	Mathf.RoundToInt(( fssr - 593f)/-1657.32f);
		
		
	}
	
	public void SaveContractsRemaining () {
		if (contractsRemaining == 0) {
			PlayerPrefs.SetString("Crm", "0");
		}
		else {
			// For 2 contracts: 2 * -1657.32 + 593 = -2721.64. Zero is stored as "0", and loading
			// that gives (0 - 593) / -1657.32, which rounds to 0.
			float rmval = (contractsRemaining * -1657.32f) + 593f;
			PlayerPrefs.SetString("Crm",rmval.ToString());
		}
		PlayerPrefs.Save();
		
	}
	
	/// <summary>
	/// Joins all 26 slots with pipes in the order LoadGame reads them; the PlayerPrefs.Save call
	/// happens inside SaveContractUsed at the end.
	/// </summary>
	public void SaveGame () {
		string tosave = string.Empty;
		for (int i =0; i < gameUnlocks.Length; i++){
			tosave += gameUnlocks[i].ToString();
			if (i < gameUnlocks.Length - 1){
				tosave+="|";
			}
		}
		

		if (savename != string.Empty ) {
			PlayerPrefs.SetString(savename, tosave);
		}
		SaveContractQty();
		SaveContractUsed();
	}

}
