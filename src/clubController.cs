/*
 * Moves a club between states by setting its layer, Rigidbody2D kinematic flag and collider
 * trigger flag together. Each frame, once both velocity components fall below speedOffset, it
 * joins the pickup layer and, if a short linecast hits Ground, becomes a kinematic trigger. The
 * public Set methods force a state directly; hitting the Fornace layer destroys it.
 */
using UnityEngine;

public class clubController : MonoBehaviour {

    Rigidbody2D rb2d;
	PolygonCollider2D pc2d;
	public float speedOffset = 1.0f;
	
	
	void Start () {
	rb2d = GetComponent<Rigidbody2D>();
	pc2d = GetComponent<PolygonCollider2D>();
	
	}
	
	
	void Update () {
	
	// Both axes must be slow: with the default 1.0, a velocity of (0.5, 1.2) skips this block.
	if(Mathf.Abs(rb2d.velocity.x) < speedOffset)
	{
		if(Mathf.Abs(rb2d.velocity.y) < speedOffset)
		{
	
		gameObject.layer = LayerMask.NameToLayer("clavaPickup");
		
		  // The line runs one sixth of a unit below the pivot and tests only the Ground layer.
		  RaycastHit2D groundPoint = Physics2D.Linecast(transform.position, transform.position - Vector3.up / 6,1 << LayerMask.NameToLayer("Ground"));
	        if (groundPoint)
			{
			rb2d.isKinematic = true;
			pc2d.isTrigger = true;
				
			}
			
		}
		
	}

	
	
		
	}
	
	
	
	public void SetFerma()
	{
		
		
		gameObject.layer = LayerMask.NameToLayer("clavaFerma");
		
		rb2d.isKinematic = false;
		pc2d.isTrigger = false;
		
		
	}
	
	
	public void SetPickup()
	{
		
		
		gameObject.layer = LayerMask.NameToLayer("clavaPickup");
		
		rb2d.isKinematic = true;
		pc2d.isTrigger = true;
		
		
	}
	
	
	
	public void SetLanciata()
	{
		
		
		gameObject.layer = LayerMask.NameToLayer("clavaLanciata");
		
		rb2d.isKinematic = false;
		pc2d.isTrigger = false;
		
		
	}
	
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		
		if (coll.gameObject.layer == LayerMask.NameToLayer("Fornace") )
		{
		 Destroy(gameObject);
		}
		
		
		
		
		
	}
}
