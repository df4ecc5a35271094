/*
 * Update samples the ground probes and this player's keys and buttons into flags. FixedUpdate then
 * consumes those flags to apply forces, run swings, throws and the stun timer, and drive the
 * animator. Until the match starts, ignoreInput is true and jump only locks the player in.
 * Collisions change what the player carries: a club sets hoLaClava, and a grabbed stunned body is
 * hidden in ominoPreso. Being stunned or throwing turns either one back into a spawned prefab.
 * InitPlayer resets everything for a respawn.
 */
using UnityEngine;


public class SimplePlatformController : MonoBehaviour {
	[HideInInspector] public bool facingRight = true;			// For determining which way the player is currently facing.
	[HideInInspector] public float move;
	[HideInInspector] public bool jump;
	[HideInInspector] public bool jumpSustain;
	[HideInInspector] public bool attack;
	[HideInInspector] public bool launch;
	[HideInInspector] public bool morto;
	[HideInInspector] public bool tramortito;
	public bool hoLaClava;
	/// <summary>
	/// The body itself is deactivated and held in ominoPreso until it is thrown, dropped or taken
	/// into the furnace.
	/// </summary>
	[HideInInspector] public bool hoLomino;
	[HideInInspector] public bool lanciato;
	[HideInInspector] public bool preso;

	/// <summary>
	/// Set by the pre-match jump press. GameMode.StartGame destroys players left unlocked.
	/// </summary>
	public bool lockedPlayer;
	/// <summary>
	/// Cleared by GameMode.StartGame or InitPlayer.
	/// </summary>
	public bool ignoreInput = true;
	public float moveForce = 100.0f;			// Amount of force added to move the player left and right.
	public float maxSpeed = 5f;					// The fastest the player can travel in the x axis.
	public float jumpForce = 50f;					// Amount of force added when the player jumps.
	public float jumpSustainAmount = 150f;
	public float jumpImpulseForce = 50f;
	public float sleepingTime = 10.0f;
	public float attackDuration = 0.01f;
	public float cnt = 0.00f;
	public float jumpAppliedSustain = 0.00f;
	private float timeSleepingAccumulator;
	public float attackCounter;
	public string jumpButton = string.Empty;
	public string moveAxis = string.Empty;
	public string attackButton = string.Empty;
	public string launchButton = string.Empty;
	public string jumpButtonAlt = string.Empty;
	public string moveAxisAlt = string.Empty;
	public string attackButtonAlt = string.Empty;
	public string launchButtonAlt = string.Empty;

	public int playerIndex;
	public Transform groundCheck;
	public Transform groundCheck1;
	public Transform groundCheck2;
	public Transform attackCheck;
	
	private bool grounded = false;

	private bool grounded1 = false;
	private bool grounded2 = false;
	private bool grounded3 = false;

	private Animator anim;		
	public Animator animatorFornace;
	public AudioListener audioSource;		

	public AudioClip jumpSound1;
	public AudioClip jumpSound2;
	public AudioClip ClubHitSound;
	public AudioClip ClubMissSound;
	public AudioClip ClubThrowSound;
	public AudioClip BodyHitSound;
	public AudioClip BodyMissSound;
	public AudioClip BodyThrowSound;
	public AudioClip RespawnSound;
	public AudioClip DeathSound;
	public AudioClip BodyPickupSound;
	public AudioClip ClubPickupSound;
	
	private Rigidbody2D rb2d;
	public GameObject prefabOmino;
	public GameObject prefabClava;
	private GameObject ominoPreso;

	public SpriteRenderer playerpointer;
	
	/// <summary>
	/// Only connected joysticks (non-empty names) are counted. The playerIndex-th of them, counting
	/// from 1, gets key names built from its slot. For example, names ("", A, B) with playerIndex 2
	/// select i = 2, giving "joystick 3 button 0" and "Horizontal_P3". With no match, the inspector
	/// strings stay.
	/// </summary>
	void SetController(int playerIndex){
		int padNumber = 1;
		string[] joystickNames = Input.GetJoystickNames();
		for(int i = 0; i < joystickNames.Length; i ++){
			if(joystickNames[i] != string.Empty){
				if(padNumber == playerIndex){
					Debug.Log(padNumber);
					jumpButton = "joystick " + (i + 1) + " button " + 0;	//salta (A)
					moveAxis = "Horizontal_P" + (i + 1);	//muovi
					attackButton = "joystick " + (i + 1) + " button " + 2;	//attacca (X)
					launchButton = "joystick " + (i + 1) + " button " + 1;	//lancia
				}
				padNumber ++;
			}
		}
	}

	void Awake(){
		anim = GetComponent<Animator>();
		rb2d = GetComponent<Rigidbody2D>();
		SetController(playerIndex);
		AudioSource.PlayClipAtPoint(RespawnSound, audioSource.transform.position);
	}

	void Update() {
		// Three rays run from the centre to the probe points, and a hit on the Ground layer from
		// any of them counts.
		grounded1 = Physics2D.Linecast(transform.position, groundCheck.position, 1 << LayerMask.NameToLayer("Ground"));
		grounded2 = Physics2D.Linecast(transform.position, groundCheck1.position, 1 << LayerMask.NameToLayer("Ground"));
		grounded3 = Physics2D.Linecast(transform.position, groundCheck2.position, 1 << LayerMask.NameToLayer("Ground"));
		RaycastHit2D playerHit1 = Physics2D.Linecast(transform.position, groundCheck.position, 1 << LayerMask.NameToLayer("Player"));
		RaycastHit2D playerHit2 = Physics2D.Linecast(transform.position, groundCheck1.position, 1 << LayerMask.NameToLayer("Player"));
		RaycastHit2D playerHit3 = Physics2D.Linecast(transform.position, groundCheck2.position, 1 << LayerMask.NameToLayer("Player"));
		bool onPlayer = false;
		// Rays also test the Player layer, so standing on another player counts as ground. They
		// start inside this player, so hits on its own collider are skipped.
		if(playerHit1 && playerHit1.collider.gameObject != this.gameObject){
			onPlayer = true;
		}
		else {
			if(playerHit2 && playerHit2.collider.gameObject != this.gameObject){
				onPlayer = true;
			}
			else {
				if(playerHit3 && playerHit3.collider.gameObject != this.gameObject){
					onPlayer = true;
				}
			}
		}
		grounded = grounded1 || grounded2 || grounded3 || onPlayer;

			// Before the match, the jump key or button only locks the player in and shows its
			// sprite and pointer.
			if(ignoreInput == true){
				// Input.GetKeyDown throws for a key name Unity does not recognise. The empty catch
				// lets the rest of Update run.
				try{
					if(Input.GetButtonDown(jumpButtonAlt) || Input.GetKeyDown(jumpButton)){
						lockedPlayer = true;
						GetComponent<SpriteRenderer>().enabled = true;
						playerpointer.enabled = true;
					}
				}
				catch{}
				finally{}
			}
			else{
				if(tramortito == false){
				try{
					if(Input.GetKeyDown(jumpButton) && grounded){
						jump = true;
					}
					// A swing starts only when none is running. The miss sound plays at once, and
					// FixedUpdate adds a hit sound if the swing connects.
					if(Input.GetKeyDown(attackButton) && attack == false){
						attack = true;
						if(hoLaClava == true){
							AudioSource.PlayClipAtPoint(ClubMissSound, audioSource.transform.position);
						}
						else{
							AudioSource.PlayClipAtPoint(BodyMissSound, audioSource.transform.position);
						}
					}
					if(Input.GetKeyDown(launchButton)){
						launch = true;
					}
				}
				catch{}
				finally{}
					
					if(Input.GetButtonDown(jumpButtonAlt) && grounded){
						jump = true;
					}
				
				if(Input.GetButtonDown(attackButtonAlt) && attack == false){
					attack = true;
					if(hoLaClava == true){
							AudioSource.PlayClipAtPoint(ClubMissSound, audioSource.transform.position);
						}
						else{
							AudioSource.PlayClipAtPoint(BodyMissSound, audioSource.transform.position);
						}
				}
				if(Input.GetButtonDown(launchButtonAlt)){
					launch = true;
				}
				// Both axes are summed, so move can reach ±2.
				move = Input.GetAxis(moveAxis) + Input.GetAxis(moveAxisAlt);
				if(attack == true){
					move = move/2;		//Il player è lento quando attacca
				}
				}
				else{
					move = 0.0f;
				}
			}
	}

	void FixedUpdate () {	
		// attackCounter advances on each step of a swing (see below), with or without something in
		// hand, so every swing ends after attackDuration.
		if(attackCounter >= attackDuration){
			attackCounter = 0.00f;
			attack = false;
		}
		// The product is positive when pushing the way the body already moves. With move 1, vx 6
		// gives 6, so there is no push. With vx -6 it gives -6, so the push brakes.
		if(move * rb2d.velocity.x < maxSpeed) {	//facciamo scattare se andiamo più lenti della maxspeed
			rb2d.AddForce(Vector2.right * move * moveForce);
		}

		// For example, -7 with the default 5 becomes -5, and vertical speed is kept.
		if(Mathf.Abs(rb2d.velocity.x) > maxSpeed) {
			rb2d.velocity = new Vector2(Mathf.Sign(rb2d.velocity.x) * maxSpeed, rb2d.velocity.y);
		}
		
		if(move > 0.1 && !facingRight) {		//Flip del player sulla direzione
			Flip();
		}
		else if(move < -0.1 && facingRight) {
			Flip();
		}
		
		// The flag is consumed once per press. Random.Range(0, 2) with int bounds returns 0 or 1,
		// so each jump sound plays about half the time.
		if(jump) {
			rb2d.AddForce(new Vector2(0f, jumpForce));
			if(Random.Range(0, 2) == 0){
				AudioSource.PlayClipAtPoint(jumpSound1, audioSource.transform.position);
			}
			else{
				AudioSource.PlayClipAtPoint(jumpSound2, audioSource.transform.position);
			}
			jump = false;
			jumpSustain = true;
		}
		
		if(grounded){
			anim.SetBool("jump", false);
		}
		else{
			anim.SetBool("jump", true);
		}
		
		anim.SetFloat("speed", Mathf.Abs(move));		
		
		// This runs every physics step while stunned. The ominoTramortito layer is what lets other
		// players grab this body.
		if(tramortito == true){
			gameObject.layer = LayerMask.NameToLayer("ominoTramortito");
			
			// A club is dropped as a solid clavaFerma prefab with a sideways push in -200..199
			// (the int Random.Range excludes its top) and 300 up. A body is dropped as a
			// thrown-body prefab marked with SetFermo, and it passes on the hidden body.
			if(hoLaClava){
				
				Vector3 prefab_pos = transform.position + Vector3.up;
				GameObject prefab_temp = (GameObject)Instantiate(prefabClava, prefab_pos, Quaternion.identity);
				Rigidbody2D rb2dprefab = prefab_temp.GetComponent<Rigidbody2D>();
				prefab_temp.layer = LayerMask.NameToLayer("clavaFerma");
				rb2dprefab.isKinematic = false;
				PolygonCollider2D PC2d = prefab_temp.GetComponent<PolygonCollider2D>();
				PC2d.isTrigger = false;
				rb2dprefab.AddForce((facingRight ? Vector2.right : Vector2.left) * Random.Range(-200, 200) + Vector2.up * 300);
				hoLaClava = false;
			}
			else{
			
				if(hoLomino){
					Vector3 prefab_pos = transform.position + Vector3.up;
					GameObject prefab_temp = (GameObject)Instantiate(prefabOmino, prefab_pos, Quaternion.identity);
					Rigidbody2D rb2dprefab = prefab_temp.GetComponent<Rigidbody2D>();
				
					rb2dprefab.AddForce((facingRight ? Vector2.right : Vector2.left) * Random.Range(-200, 200) + Vector2.up * 250);
					hoLomino = false;
				
					OminoLanciato omlan = prefab_temp.GetComponent<OminoLanciato>();
					omlan.omino = ominoPreso;
					omlan.lanciatore = gameObject;
					omlan.animatorFornace = animatorFornace;
					omlan.SetFermo();
					ominoPreso = null;
				}
			}
			
			anim.SetBool("stordito", true);
			timeSleepingAccumulator += Time.fixedDeltaTime;
			// After sleepingTime seconds (10 by default), the player returns to the Player layer
			// and can no longer be grabbed.
			if(timeSleepingAccumulator >= sleepingTime) {
				tramortito = false;
				gameObject.layer = LayerMask.NameToLayer("Player");
				timeSleepingAccumulator = 0.0f;
			}
		}
		else {
			anim.SetBool("stordito", false);		
		}
		
		// Only swings with a club or body hit. The 0.1-radius circle at attackCheck is tested on
		// every step of the swing, so a hit and its sound can repeat.
		if(attack && (hoLaClava == true || hoLomino == true)){
				anim.SetBool("hit", true);
				attackCounter += Time.fixedDeltaTime;
			
				Collider2D hitCollider = Physics2D.OverlapCircle(attackCheck.transform.position, 0.1f, 1 << LayerMask.NameToLayer("Player"));
				if(hitCollider != null){
					SimplePlatformController hitPlayer = hitCollider.gameObject.GetComponent<SimplePlatformController>();
					hitPlayer.tramortito = true;
				
					if(hoLaClava == true){
						AudioSource.PlayClipAtPoint(ClubHitSound, audioSource.transform.position);
					}
					else{
						AudioSource.PlayClipAtPoint(BodyHitSound, audioSource.transform.position);
					}
				}
		}
		else{
			if(attack){
				attackCounter += Time.fixedDeltaTime;
			}
			anim.SetBool("hit", false);
		}

		

		// A club is thrown before a body. The club spawns one unit ahead and a quarter up on the
		// clavaLanciata layer, which stuns players it collides with, pushed 400 forward and 300
		// up. A body is pushed 200 and 150 and carries the hidden body, the thrower for scoring
		// and the furnace animator.
		if(launch){
			if(hoLaClava == true){
				Vector3 prefab_pos = transform.position + (facingRight ? Vector3.right : Vector3.left);
				prefab_pos += Vector3.up / 4;
				GameObject prefab_temp = (GameObject)Instantiate(prefabClava, prefab_pos, Quaternion.identity);
				Rigidbody2D rb2dprefab = prefab_temp.GetComponent<Rigidbody2D>();
					
				prefab_temp.layer = LayerMask.NameToLayer("clavaLanciata");
				rb2dprefab.isKinematic = false;
				PolygonCollider2D PC2d = prefab_temp.GetComponent<PolygonCollider2D>();
				PC2d.isTrigger = false;
				rb2dprefab.AddForce((facingRight ? Vector2.right : Vector2.left) * 400 + Vector2.up * 300);
				hoLaClava = false;

				AudioSource.PlayClipAtPoint(ClubThrowSound, audioSource.transform.position);
			}
			else{
					if(hoLomino){
						Vector3 prefab_pos = transform.position + (facingRight ? Vector3.right : Vector3.left);
						prefab_pos += Vector3.up/4;
						GameObject prefab_temp = (GameObject)Instantiate(prefabOmino, prefab_pos, Quaternion.identity);
						Rigidbody2D rb2dprefab = prefab_temp.GetComponent<Rigidbody2D>();
					
						rb2dprefab.AddForce((facingRight ? Vector2.right : Vector2.left) * 200 + Vector2.up * 150);
						hoLomino = false;
					
						AudioSource.PlayClipAtPoint(BodyThrowSound, audioSource.transform.position);
						
						OminoLanciato omlan = prefab_temp.GetComponent<OminoLanciato>();
						omlan.omino = ominoPreso;
						omlan.animatorFornace = animatorFornace;
						omlan.lanciatore = gameObject;
						ominoPreso = null;
					}
			}
			// This runs even with nothing in hand.
			anim.SetBool("launch", true);
			launch = false;
		}
		else{
			anim.SetBool("launch", false);
		}
		
		
		if(hoLaClava == true){
			anim.SetBool("hoLaClava", true);
		}
		else{
			anim.SetBool("hoLaClava", false);
		}

		if(hoLomino == true){
			anim.SetBool("hoLomino", true);
		}
		else{
			anim.SetBool("hoLomino", false);
		}

		// lanciato is a one-step trigger, while preso stays set until cleared elsewhere.
		if(lanciato){
			anim.SetBool("lanciato", true);
			lanciato = false;
		}		
		else{
			anim.SetBool("lanciato", false);
		}	
		
		if(preso){
			anim.SetBool("preso", true);
		}
		else{
			anim.SetBool("preso", false);
		}
	}


	void Flip(){
		facingRight = !facingRight;									//Flip direzione
		
		Vector3 theScale = transform.localScale;							//ruoto in senso orizzontale
		theScale.x *= -1;
		transform.localScale = theScale;

		playerpointer.flipX = !playerpointer.flipX;
	}

	/// <summary>
	/// Clears every action, carry and stun flag, locks the player in with input on and restores the
	/// Player layer. It then spawns a club with the prefab's own settings, unlike drops, which
	/// become solid clavaFerma clubs.
	/// </summary>
	public void InitPlayer(){		//inizializzazione player per respawn
		
			jump = false;
			jumpSustain = false;
			attack = false;
			launch = false;
			morto = false;
			tramortito = false;
			hoLaClava = false;
			hoLomino = false;
			lanciato = false;
			preso = false;
			
			attackCounter = 0.00f;
			timeSleepingAccumulator = 0.0f;
			lockedPlayer = true;
			ignoreInput = false;
			gameObject.layer = LayerMask.NameToLayer("Player");
			
			Vector3 prefab_pos = transform.position;
			Instantiate(prefabClava, prefab_pos, Quaternion.identity);
	}

	/// <summary>
	/// Only a player holding nothing and not stunned takes a club. The pickup is then destroyed.
	/// </summary>
	void OnTriggerEnter2D (Collider2D coll) {		//se si entra in contatto col trigger di una clava presente sulla mappa mi permette di raccoglierla
		if (coll.gameObject.CompareTag("Pickup")) {
			if(hoLaClava == true){
			}
			else{
				if((tramortito == false) && (hoLomino == false)){
					hoLaClava = true;
					AudioSource.PlayClipAtPoint(ClubPickupSound, audioSource.transform.position);
					Destroy(coll.gameObject);
				}
			}
		}
	}


	void OnCollisionEnter2D (Collision2D coll) {
		// The furnace drops any club, hides this player and hands it, plus any carried body, to
		// GameMode for respawn. The method keeps running after SetActive(false).
		if(coll.gameObject.layer == LayerMask.NameToLayer("Fornace")){
			
			if(hoLaClava){
				Vector3 prefab_pos = transform.position + Vector3.up;
				GameObject prefab_temp = (GameObject)Instantiate(prefabClava, prefab_pos, Quaternion.identity);
				Rigidbody2D rb2dprefab = prefab_temp.GetComponent<Rigidbody2D>();
				prefab_temp.layer = LayerMask.NameToLayer("clavaFerma");
				rb2dprefab.isKinematic = false;
				PolygonCollider2D PC2d = prefab_temp.GetComponent<PolygonCollider2D>();
				PC2d.isTrigger = false;
				rb2dprefab.AddForce((facingRight ? Vector2.right : Vector2.left) * Random.Range(-200, 200) + Vector2.up * 150);
				hoLaClava = false;
			}

			animatorFornace.SetBool("sacrificio", true);	//imposto animazione

			gameObject.SetActive(false);
			GameMode.RespawnPlayer(this.gameObject);		//il metodo fa il respawn del player dal suo spawnpoint

			if(hoLomino){
				
				GameMode.RespawnPlayer(ominoPreso);
				ominoPreso.SetActive(false);
			}
		}
		else{
			// The stun handling in FixedUpdate then drops whatever is carried.
			if(coll.gameObject.layer == LayerMask.NameToLayer("clavaLanciata")){
				tramortito = true;
			}
			else{
				// No club prefab is spawned here, so the club leaves play.
				if(coll.gameObject.layer == LayerMask.NameToLayer("ominoLanciato")){
					tramortito = true;
					hoLaClava = false;		//perdo la clava
				}
				else {
					// A stunned player is grabbed unless this player is stunned or already
					// carrying a body. A held club is first dropped as a solid prefab. The grabbed
					// body is deactivated and kept in ominoPreso.
					if(coll.gameObject.layer == LayerMask.NameToLayer("ominoTramortito")){
						if(tramortito == false){
							if(hoLaClava){
								hoLomino = true;
								AudioSource.PlayClipAtPoint(BodyPickupSound, audioSource.transform.position);

								Vector3 prefab_pos = transform.position + Vector3.up;
								
								GameObject prefab_temp = (GameObject)Instantiate(prefabClava, prefab_pos, Quaternion.identity);
								Rigidbody2D rb2dprefab = prefab_temp.GetComponent<Rigidbody2D>();
								prefab_temp.layer = LayerMask.NameToLayer("clavaFerma");
								rb2dprefab.isKinematic = false;
								PolygonCollider2D PC2d = prefab_temp.GetComponent<PolygonCollider2D>();
								PC2d.isTrigger = false;
								rb2dprefab.AddForce((facingRight ? Vector2.right : Vector2.left) * Random.Range(-200, 200) + Vector2.up * 150);
								hoLaClava = false;
								ominoPreso = coll.gameObject;
								ominoPreso.SetActive(false);
							}
							else{
								if(hoLomino){
								}
								else{
									AudioSource.PlayClipAtPoint(BodyPickupSound, audioSource.transform.position);
									ominoPreso=coll.gameObject;
									ominoPreso.SetActive(false);
									hoLomino = true;
								}
							}
						}
					}
				}
			}
		}
	}
}
