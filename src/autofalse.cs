using UnityEngine;

public class autofalse : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void rimettiAFalse ()
	{
		GetComponent<Animator>().SetBool("sacrificio",false);
	}
}
