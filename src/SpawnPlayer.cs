/*
 * Respawns a player after a delay: ScheduleSpawn stores the player and restarts the timer, then
 * Update, after Spawntime seconds, moves it here, activates it and calls InitPlayer.
 */
using UnityEngine;

public class SpawnPlayer : MonoBehaviour {
	public float timeCounter;
	public GameObject MyPlayer;
	public bool counting;
	public float Spawntime = 0.5f;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (counting)
		{
			timeCounter += Time.deltaTime;

			if(timeCounter >= Spawntime)
			{	counting = false;
				MyPlayer.transform.position = transform.position;
				MyPlayer.SetActive(true);
				MyPlayer.GetComponent<SimplePlatformController>().InitPlayer();
			}
		}
	}

	public void ScheduleSpawn(GameObject PlayertoRespawn)
	{
		MyPlayer = PlayertoRespawn;
		timeCounter = 0;
		counting = true;
	}

}
