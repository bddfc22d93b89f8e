/*
 * Each frame, casts a line on ballLayer across the collider's full width, just above its top edge.
 * A ball touching that line that is not yet stuck is marked stuck, has stick() called, loses its
 * velocity and is parented to this object's parent, so it moves with it.
 */
using UnityEngine;

public class Stick : MonoBehaviour {

	private Vector2 boundSize;
	private Collider2D col;
	private Transform tran;
	public LayerMask ballLayer;
	public float timeDelayRevert = 1;
	private Vector2 LefTop, RightTop;
	private RaycastHit2D hitRay;
	public AudioClip audioClip;
	// Use this for initialization
	void Start () {
		col = GetComponent<Collider2D > ();
		if (col) 
		{
			boundSize.x = col.bounds.size.x / 2;
			boundSize.y = col.bounds.size.y / 2;
		}
		
		tran = transform;
	}
	
	// Update is called once per frame
	void Update () {
		TriggerHitLineCast ();
	}
	
	private void TriggerHitLineCast () {
		if (col) 
		{
			// Recomputed every frame so the line follows size changes; with no collider both
			// halves stay zero and the line shrinks to a point.
			boundSize.x = col.bounds.size.x / 2;
			boundSize.y = col.bounds.size.y / 2;
		}
		
		// Example: y at 0 with height 0.4 gives a half height of 0.2, so the line runs at y 0.22.
		LefTop = new Vector2 (tran.position.x - boundSize.x, tran.position.y + boundSize.y + 0.02f);
		RightTop = new Vector2 (tran.position.x + boundSize.x, tran.position.y + boundSize.y + 0.02f);
		
		hitRay = Physics2D.Linecast (LefTop, RightTop, ballLayer);
		// This expects every collider on ballLayer to carry a Ball component.
		if (hitRay && hitRay.collider.GetComponent<Ball> ().haveStick == false) {
			TriggerHit (hitRay.collider);
		}
	}
	
	private void TriggerHit (Collider2D col) {
		if (col.CompareTag ("Ball") && col.GetComponent<Ball> ().haveStick == false) {
			col.GetComponent<Ball>().haveStick = true;
			col.gameObject.GetComponent<Ball>().stick();
			col.gameObject.GetComponent<Rigidbody2D>().velocity = Vector3.zero;
			col.transform.SetParent(transform.parent);
		} 
	}
}
