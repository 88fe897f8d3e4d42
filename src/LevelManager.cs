/*
 * Runs the daily map of playable points. Start first consumes the pending result flag. It then
 * shows one point per saved available level, or rolls a new set with CreateNewDay if none are
 * left, and hooks clicks on the visible points and on the insane level. A click writes the scene
 * name, game type and difficulty into TemporaryInformation and opens the accept dialog. The order
 * of AvialebleLevels matters: a clicked level is moved to the end, so a win removes that level.
 */
using UnityEngine;


public class LevelManager : MonoBehaviour {
	public GameObject[] points;
	public GameObject insaneLevel;
	public int MapsCount;
	public int TypesCount;
	public MenuManager menuManager;
		
	private int loadetLevelId;
	// Use this for initialization
	void Start () {
		PlayerInformation playerInf = PlayerInformation.SharedInformation;
		// Consumed once. After a win, the last entry is removed, which is the map last clicked; the
		// insane level is no entry, so its win removes none.
		if (TemporaryInformation.SharedInformation.CompleteWindowShow) {
			TemporaryInformation.SharedInformation.CompleteWindowShow = false;
			if(TemporaryInformation.SharedInformation.Victory && !TemporaryInformation.SharedInformation.InsaneLevel){
				RemoveCompletedLevel();
			}
		}
	

		for(int i = 0; i < points.Length; i++)
			points[i].gameObject.SetActive(false);

		int count = playerInf.AvialebleLevels.Count;
		if(count == 0){
			CreateNewDay();
		}
		else{
			for(int i = 0; i < count; i++){
				// A level's Id is used directly as an index into points, so every saved Id must be
				// below points.Length.
				points[playerInf.AvialebleLevels[i].Id].gameObject.SetActive(true);
			}
		}

		// Only the first MapsCount points get click handlers. ClickOnPoint parses the point's
		// GameObject name as its Id.
		for(int i = 0 ; i < MapsCount; i++){
			if(points[i].gameObject.activeSelf){
				Debug.Log("active" + i);
				points[i].GetComponent<tk2dUIItem>().OnUpUIItem += ClickOnPoint;
			}
		}
		insaneLevel.GetComponent<tk2dUIItem>().OnUpUIItem += ClickOnInsane;
	}


	private void CreateNewDay(){
		bool wasAdded = false;
		for(int i = 0; i < MapsCount; i++){
			// Each map gets a 1 in 2 chance. Map 4 is skipped while the player's Level is below 4.
			if(Random.Range(0,2)==1){
				if(PlayerInformation.SharedInformation.Level < 4 && i == 4) continue;
				wasAdded = true;
				points[i].gameObject.SetActive(true);
				LevelInformation info = new LevelInformation();
				info.Id = i;
				info.Type = getGameType();
				PlayerInformation.SharedInformation.AvialebleLevels.Add(info);
			}
		}

		// If every roll failed, one map is still added. The loop rerolls until it avoids map 4 for
		// players below level 4.
		if(!wasAdded){
			Debug.Log("one");
			int rand = Random.Range(0,MapsCount);
			if(PlayerInformation.SharedInformation.Level < 4 && rand == 4) while(rand == 4) rand = Random.Range(0,MapsCount);
			points[rand].gameObject.SetActive(true);
			LevelInformation info;
			info = new LevelInformation();
			info.Id = rand;
			info.Type = getGameType();
			PlayerInformation.SharedInformation.AvialebleLevels.Add(info);
		}
		Debug.Log("point length " + points.Length);
	}

	private void ClickOnInsane(tk2dUIItem a){
		LevelInformation info = new LevelInformation();
		// The insane level always uses map 5 with type 0 and is never added to AvialebleLevels.
		info.Id = 5;
		info.Type = 0;
		Debug.Log("loadet insane lavel on map 5");
		TemporaryInformation.SharedInformation.TargetLevelName = info.Id.ToString();
		TemporaryInformation.SharedInformation.InsaneLevel = true;
		TemporaryInformation.SharedInformation.GameType = (Assets.Scripts.Gameplay.GameType)info.Type;
		TemporaryInformation.SharedInformation.DificultLevel = CalculateDificultLevel(PlayerInformation.SharedInformation.Level, info.Type);
		menuManager.ShowAccept(info);
	}

	private void ClickOnPoint(tk2dUIItem a){
		int id = int.Parse(a.name);
		var levelInformation = GetLevelInfoById(id);
		 // Removing and then adding moves this entry to the end of the list, where
		 // RemoveCompletedLevel looks for the last played level.
		 PlayerInformation.SharedInformation.AvialebleLevels.Remove(levelInformation);
		 PlayerInformation.SharedInformation.AvialebleLevels.Add(levelInformation);
		Debug.Log("loadet level id and Type " + levelInformation.Id + " " + levelInformation.Type);
		string levelToLoad = string.Empty;
		// Maps 0, 2 and 3 pick one of three variants; map 2, for example, loads "2-0", "2-1" or
		// "2-2". An Id outside 0 to 6 leaves the name empty.
		switch(levelInformation.Id){
		case 0:
			levelToLoad = "0-"+ Random.Range(0,3).ToString();
			break;
		case 1:
			levelToLoad = "1";
			break;
		case 2:
			levelToLoad = "2-"+ Random.Range(0,3).ToString();
			break;
		case 3:
			levelToLoad = "3-"+ Random.Range(0,3).ToString();
			break;
		case 4:
			levelToLoad = "4";
			break;
			case 5:
			levelToLoad = "5";
			break;
		case 6:
			levelToLoad = "6";
			break;

		}
		TemporaryInformation.SharedInformation.TargetLevelName = levelToLoad;
		TemporaryInformation.SharedInformation.InsaneLevel = false;
		TemporaryInformation.SharedInformation.GameType = (Assets.Scripts.Gameplay.GameType)levelInformation.Type;
		TemporaryInformation.SharedInformation.DificultLevel = CalculateDificultLevel(PlayerInformation.SharedInformation.Level, levelInformation.Type);
		menuManager.ShowAccept(levelInformation);
	}

	private LevelInformation GetLevelInfoById(int id){
		int count = PlayerInformation.SharedInformation.AvialebleLevels.Count;
		for(int i = 0; i < count; i++){
			if(PlayerInformation.SharedInformation.AvialebleLevels[i].Id == id)
				return PlayerInformation.SharedInformation.AvialebleLevels[i];
		}
		return null;
	}

	private void RemoveCompletedLevel(){
		int count = PlayerInformation.SharedInformation.AvialebleLevels.Count;
		if(count != 0){
			PlayerInformation.SharedInformation.AvialebleLevels.Remove( PlayerInformation.SharedInformation.AvialebleLevels[count - 1]);
		}
		
	}

	private int CalculateDificultLevel(int level, int type){
		// Both arguments are ignored. The difficulty is simply the number of completed levels.
		return PlayerInformation.SharedInformation.CompletedLevelsCount;
	}


	private int getGameType(){
		// The maximum is excluded. With TypesCount 4, rand runs from 0 to 5: types 1 and 2 each
		// get 2 chances in 6, and types 0 and 3 one each. Any value above 5 falls to type 1.
		int rand = Random.Range(0,TypesCount + 2);
		switch(rand){
		case 0: return 0;
		case 1: case 2: return 1;
		case 3: case 4: return 2;
		case 5 : return 3;
		default: return 1;
		}
	}


}
