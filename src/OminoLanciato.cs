/*
 * A thrown or dropped body carries the hidden original body, the thrower and the furnace animator.
 * Once nearly at rest it re-enables that body where it stopped and removes itself. If it hits the
 * furnace, it scores for the thrower and respawns the body instead.
 */
using UnityEngine;

public class OminoLanciato : MonoBehaviour {

	[HideInInspector]
	public GameObject omino;
	private Rigidbody2D rb2d;

	public float speedOffset = 1.0f;

	public GameObject lanciatore;

	public Animator animatorFornace;

	void Start () {
		rb2d = GetComponent<Rigidbody2D>();
	}
	void Update () {
		// Both axes must be under speedOffset, for example 0.5 and 0.8 against 1.0.
		if (Mathf.Abs(rb2d.velocity.x) < speedOffset){
			if(Mathf.Abs(rb2d.velocity.y) < speedOffset){
				omino.SetActive(true);
				omino.transform.position = transform.position;
				Destroy(this.gameObject);
			}
		}
	}

	void OnCollisionEnter2D (Collision2D coll) {
		if(coll.gameObject.layer == LayerMask.NameToLayer("Fornace")){
			animatorFornace.SetBool("sacrificio",true);
			GameMode.IncreasePlayerScore(lanciatore);
			GameMode.RespawnPlayer(omino);
			Destroy(this.gameObject);
		}
	}


	public void SetFermo(){
		this.gameObject.layer = LayerMask.NameToLayer("clavaFerma");
	}


}
