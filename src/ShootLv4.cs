using UnityEngine;
using System.Collections;

public class ShootLv4 : MonoBehaviour {
	public GameObject ballShoot;
	private Transform posShoot;
	private WaitForSeconds wait;
	private IEnumerator coroutine;
	public float forceFire = 100;
	public float intervalShoot = 0.5f;

	// Use this for initialization
	// Awake, not Start: AddScoreItem calls StartShoot as soon as it first activates the shooters.
	void Awake () {
		posShoot = transform;
		// Built once, so changing intervalShoot after Awake has no effect.
		wait = new WaitForSeconds (intervalShoot);
		// One iterator is reused, so StopShoot pauses it and StartShoot resumes where it left off.
		coroutine = Shoot ();
	}

	private IEnumerator Shoot()
	{
		// The loop ends once ballShoot is null or destroyed.
		while (ballShoot)
		{
			GameObject ballShootClone = Instantiate(ballShoot, new Vector3 (posShoot.position.x, posShoot.position.y + 0.2f, posShoot.position.z), Quaternion.identity) as GameObject;
			if(ballShootClone.GetComponent<Rigidbody2D>() != null)
			{
				ballShootClone.GetComponent<Rigidbody2D>().AddForce(Vector2.up * forceFire);
				// Each clone lives 1.5 seconds.
				Destroy(ballShootClone, 1.5f);
			}
			yield return wait;
		}
	}
	
	public void StartShoot()
	{
		StartCoroutine (coroutine);
	}
	
	public void StopShoot()
	{
		StopCoroutine (coroutine);
	}
}
