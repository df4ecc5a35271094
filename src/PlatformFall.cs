using UnityEngine;

public class PlatformFall : MonoBehaviour
{
	public float fallDelay = 1;      // Delay time in seconds.
	
	
	private Rigidbody2D rb2d;
	
	void Awake()
	{
		rb2d = GetComponent<Rigidbody2D>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	void OnCollisionEnter2D(Collision2D other){
		// Every player contact schedules another Fall. Fall only clears isKinematic, so repeats
		// change nothing, and gravity takes the platform fallDelay seconds after the first touch.
		if(other.gameObject.CompareTag("Player")){
			Invoke("Fall", fallDelay);
		}   
	}
	
	void Fall(){
		rb2d.isKinematic = false;
	}
}
