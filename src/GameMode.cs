/*
 * Holds the four players, their controllers, spawn points, score displays and start overlay in
 * static fields, so other scripts can score and respawn players through static calls. Start copies
 * the inspector fields into those statics, so every static method depends on Start having run.
 * Return starts the match, and only players who locked in are kept. A thrown body landing in the
 * furnace credits its thrower, and the first player to reach three points reloads the scene.
 * ScoreManager shows one player's points as up to three flames.
 */
using UnityEngine;


public class GameMode : MonoBehaviour{
	static public GameObject Player1;
	static public GameObject Player2;
	static public GameObject Player3;
	static public GameObject Player4;

	public GameObject Player1init;
	public GameObject Player2init;
	public GameObject Player3init;
	public GameObject Player4init;

	static public SimplePlatformController Player1Script;
	static public SimplePlatformController Player2Script;
	static public SimplePlatformController Player3Script;
	static public SimplePlatformController Player4Script;

	static public int Player1Score = 0;
	static public int Player2Score = 0;
	static public int Player3Score = 0;
	static public int Player4Score = 0;

	static public GameObject p1Scoremanager;
	static public GameObject p2Scoremanager;
	static public GameObject p3Scoremanager;
	static public GameObject p4Scoremanager;

	public GameObject p1SC;
	public GameObject p2SC;
	public GameObject p3SC;
	public GameObject p4SC;

	public int scoreGoal = 10;

	public int matchState;
	static public GameObject startOverlay;
	public GameObject tempOverlay;

	public GameObject SpawnPoint1init;
	public GameObject SpawnPoint2init;
	public GameObject SpawnPoint3init;
	public GameObject SpawnPoint4init;

	static public GameObject SpawnPoint1;
	static public GameObject SpawnPoint2;
	static public GameObject SpawnPoint3;
	static public GameObject SpawnPoint4;

	/// <summary>
	/// GetComponent runs on all four players here, so all four player slots must be assigned in the
	/// inspector.
	/// </summary>
	void Start(){		//Assegno i player che Unity mi ha passato
		Player1 = Player1init;
		Player2 = Player2init;
		Player3 = Player3init;
		Player4 = Player4init;
		SpawnPoint1 = SpawnPoint1init;
		SpawnPoint2 = SpawnPoint2init;
		SpawnPoint3 = SpawnPoint3init;
		SpawnPoint4 = SpawnPoint4init;


		Player1Script = Player1.GetComponent<SimplePlatformController>();
		Player2Script = Player2.GetComponent<SimplePlatformController>();
		Player3Script = Player3.GetComponent<SimplePlatformController>();
		Player4Script = Player4.GetComponent<SimplePlatformController>();

		p1Scoremanager = p1SC;
		p2Scoremanager = p2SC;
		p3Scoremanager = p3SC;
		p4Scoremanager = p4SC;

		startOverlay = tempOverlay;
	}

	/// <summary>
	/// Players who locked in before the start get input enabled, and every other player object is
	/// destroyed. The overlay goes last.
	/// </summary>
	static public void StartGame(){
		if(Player1Script.lockedPlayer == true){
			Player1Script.ignoreInput = false;
		}
		else{
			Destroy(Player1);
		}

		if(Player2Script.lockedPlayer == true){
			Player2Script.ignoreInput = false;
		}
		else{
			Destroy(Player2);
		}
		
		if(Player3Script.lockedPlayer == true){
			Player3Script.ignoreInput = false;
		}
		else{
			Destroy(Player3);
		}

		if(Player4Script.lockedPlayer == true){
			Player4Script.ignoreInput = false;
		}
		else{
			Destroy(Player4);
		}

		Destroy(startOverlay);
		
	}

	/// <summary>
	/// Players are matched by reference, in slot order. An object that matches none of the four
	/// changes no score. Otherwise both the static counter used for the win check and the display's
	/// own count go up by one.
	/// </summary>
	static public void IncreasePlayerScore(GameObject Player){
		if(Player == Player1){
			Player1Score += 1;
			p1Scoremanager.GetComponent<ScoreManager>().IncreaseScore();
		}
		else{
			if(Player == Player2){
				Player2Score += 1;
				p2Scoremanager.GetComponent<ScoreManager>().IncreaseScore();
			}
			else{
				if(Player == Player3){
					Player3Score += 1;
					p3Scoremanager.GetComponent<ScoreManager>().IncreaseScore();
				}
				else{
					if(Player == Player4){
						Player4Score += 1;
						p4Scoremanager.GetComponent<ScoreManager>().IncreaseScore();
					}
				}
			}
		}
	}

	/// <summary>
	/// The spawner starts as spawn point 1, so an object that matches no slot, such as null, still
	/// goes to that spawn point's SpawnPlayer.
	/// </summary>
	static public void RespawnPlayer(GameObject Player){
		GameObject TempSpawner = SpawnPoint1;
		if(Player == Player1){
			TempSpawner = SpawnPoint1;
		}
		else{
			if(Player == Player2){
				TempSpawner = SpawnPoint2;
			}
			else{
				if(Player == Player3){
					TempSpawner = SpawnPoint3;
				}
				else{
					if(Player == Player4){
						TempSpawner = SpawnPoint4;
					}
				}
			}
		}

		TempSpawner.GetComponent<SpawnPlayer>().ScheduleSpawn(Player);
		
	}





	void Update () {
		// StartGame is static, so this instance's Update is what polls the key.
		if(Input.GetKeyDown(KeyCode.Return)){
			StartGame();
		}

		// Three points win. The checks run in slot order and every branch does the same thing.
		// Static fields keep their values across a scene load, so all four counters are zeroed
		// here.
		if(Player1Score >= 3){
			Application.LoadLevel(Application.loadedLevelName);
			Player1Score = 0;
			Player2Score = 0;
			Player3Score = 0;
			Player4Score = 0;
		}
		else if(Player2Score >= 3){
			Application.LoadLevel(Application.loadedLevelName);
			Player1Score = 0;
			Player2Score = 0;
			Player3Score = 0;
			Player4Score = 0;
		}
		else if(Player3Score >= 3){
			Application.LoadLevel(Application.loadedLevelName);
			Player1Score = 0;
			Player2Score = 0;
			Player3Score = 0;
			Player4Score = 0;
		}
		else if(Player4Score >= 3){
			Application.LoadLevel(Application.loadedLevelName);
			Player1Score = 0;
			Player2Score = 0;
			Player3Score = 0;
			Player4Score = 0;
		}
	}
}




/// <summary>
/// Each IncreaseScore call adds one, and Update turns flames on cumulatively: a score of 2 shows
/// flame1 and flame2. Nothing here turns a flame off.
/// </summary>
public class ScoreManager : MonoBehaviour{

	public SpriteRenderer flame1;
	public SpriteRenderer flame2;
	public SpriteRenderer flame3;

	public float playerScore;

	void Start () {
	}

	void Update(){
		if(playerScore >= 1){
			flame1.enabled = true;
		}
		if(playerScore >= 2){
			flame1.enabled = true;
			flame2.enabled = true;
		}
		if (playerScore >= 3){
			flame1.enabled = true;
			flame2.enabled = true;
			flame3.enabled = true;
		}
	}

	public void IncreaseScore(){
		playerScore ++;
	}
}
