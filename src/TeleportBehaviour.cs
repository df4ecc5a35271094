using UnityEngine;

public class TeleportBehaviour : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter2D (Collision2D coll)
	{
		coll.gameObject.transform.position = new Vector3(coll.gameObject.transform.position.x,coll.gameObject.transform.position.y+12.0f,coll.gameObject.transform.position.z);
	}
}
