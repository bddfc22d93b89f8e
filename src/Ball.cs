/*
 * Drives one ball through launching, keeping it moving, steering it off the racket, sticking it to
 * surfaces on stickLayer and leaving the screen. Sticking and launching flip the rigidbody between
 * kinematic and dynamic, and ballInPlay between false and true. Update ties these together each
 * frame and updates GameMaster's lives, ball list and score, and ReadDataLv4's timers.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ball : MonoBehaviour
{
	[HideInInspector]
	public Rigidbody2D rg;

	public float speed = 5f;

	private Vector2 dir = new Vector2(0.15f, 1f);

	public bool ballInPlay;

	private Renderer rd;

	public float currentSpeed;

	private Collider2D colli;

	private ReadDataLv4 data;

	private Racket rk;

	private float hitWallCount;

	public bool haveStick;

	public GameObject stickOj;

	private Transform tran;

	private float delta;

	private Vector2 bottomPos;

	private RaycastHit2D hitRay;

	public LayerMask stickLayer;

	public int scoreSplitBall = 2000;

	public ParticleSystem particle;
 
	public ParticleSystem particlePower;

    public ParticleSystem hitParticle;

    private Vector3 directionOfMotion;

void Start()
{
	rg = GetComponent<Rigidbody2D>();
	rd = GetComponent<Renderer>();
	currentSpeed = speed;
	dir.Normalize();
	colli = GetComponent<Collider2D>();
	data = FindObjectOfType<ReadDataLv4>();
	rk = FindObjectOfType<Racket>();
	tran = transform;
	// Length of the sticking line cast: half the collider width plus a 0.05 margin.
	delta = colli.bounds.size.x / 2f + 0.05f;
}

	public void stick()
	{
		if ((bool)rg)
		{
			rg.isKinematic = true;
			rg.velocity = Vector3.zero;
		}
		if (colli.sharedMaterial != null)
		{
			// sharedMaterial is the asset shared by every collider using it; toggling the collider
			// makes the new bounciness take effect.
			colli.sharedMaterial.bounciness = 0f;
			colli.enabled = false;
			colli.enabled = true;
		}
		ballInPlay = false;
	}

	public void Bounce()
	{
		if ((bool)rg)
		{
			rg.isKinematic = false;
		}
		if (colli.sharedMaterial != null)
		{
			colli.sharedMaterial.bounciness = 1f;
			colli.enabled = false;
			colli.enabled = true;
		}
		ballInPlay = true;
	}

	private void Update()
	{
		ParticleRotation();
		// Relaunches a stalled in-play ball along dir at currentSpeed once its speed drops under
		// 1.
		if (ballInPlay && rg.velocity.magnitude < 1f)
		{
			if ((bool)rg)
			{
				rg.velocity = dir * currentSpeed;
			}
		}
		if (!rd.IsVisibleFrom(Camera.main) && GameMaster.Instance.live >= 0)
		{
			// Losing the last ball costs a life and stops active items. Below zero lives the game
			// ends; otherwise the ball is frozen and returned to its start position.
			if (GameMaster.Instance.balls.Count == 1)
			{
				GameMaster.Instance.live--;
				if ((bool)data)
				{
					data.StopItems();
				}
				if (GameMaster.Instance.live < 0)
				{
					GameMaster.Instance.saveScore();
					SoundManager.instance.StopAllMusic();
                    SoundManager.instance.PlaySound(SoundManager.instance.levelFaildSound,
                                                    SoundManager.instance.volumeSound);
					if ((bool)rg)
					{
						rg.isKinematic = true;
						rg.velocity = Vector3.zero;
					}
				}
				else
				{
					ballInPlay = false;
					SoundManager.instance.PlaySound(SoundManager.instance.loseBallSound, SoundManager.instance.volumeSound);
					if ((bool)rg)
					{
						rg.isKinematic = true;
						rg.velocity = Vector3.zero;
					}
					if ((bool)GameMaster.Instance.liveText)
					{
						GameMaster.Instance.liveText.text = "Life: " + GameMaster.Instance.live;
					}
					GameMaster.Instance.restoreBallPos();
					if ((bool)particle)
					{
						particle.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				// An extra ball leaving only awards scoreSplitBall and is removed; when one ball
				// remains, slot 3 is cleared to end the split timer.
				GameMaster.Instance.AddScore(scoreSplitBall, transform.position);
				GameMaster.Instance.balls.Remove(gameObject);
				DestroyObject(gameObject);
				if (GameMaster.Instance.balls.Count == 1)
				{
					data.timeDurations[3] = 0f;
				}
			}
		}

		if (Input.GetKeyDown(KeyCode.Space))
		{
			StartBall();
		}
		TriggerHitLineCast();
	}

	private void TriggerHitLineCast()
	{
		bottomPos = new Vector2(tran.position.x, tran.position.y - delta);
		// Sticks once when a downward cast hits stickLayer, parenting the ball to the hit
		// collider's parent so it moves with it until StartBall.
		hitRay = Physics2D.Linecast(tran.position, bottomPos, stickLayer);
		if ((bool)hitRay && !haveStick)
		{
			TriggerHit(hitRay.collider);
		}
	}

	private void TriggerHit(Collider2D col)
	{
		if (!haveStick)
		{
			haveStick = true;
            SoundManager.instance.PlaySound(SoundManager.instance.stickSound, SoundManager.instance.volumeSound);
			stick();
			rg.velocity = Vector3.zero;
			tran.SetParent(col.transform.parent);
		}
	}

	public void StartBall()
	{
		// Only a held ball, not in play and kinematic, can launch; it unparents and leaves along
		// dir.
		if (!ballInPlay && rg.isKinematic)
		{
			transform.parent = null;
			Bounce();
			ballInPlay = true;
			if ((bool)rg)
			{
				rg.velocity = dir * currentSpeed;
			}
			haveStick = false;
            if ((bool)particle)
			{
				particle.gameObject.SetActive(true);
			}
		}
	}

	private void OnCollisionEnter2D(Collision2D col)
	{
		// Steers only when the ball's bottom is above the racket's y plus 0.124; lower contacts
		// keep the plain physics bounce.
		if (ballInPlay 
            && col.gameObject.tag == "Racket"
            && rk.transform.position.y + 0.124f < transform.position.y - colli.bounds.size.y / 2f)
		{
			float num = hitFactor(transform.position, col.transform.position, col.collider.bounds.size.x);
			Vector2 right = new Vector2(num, 1f).normalized;
			if ((bool)rg && !rg.isKinematic)
			{
				rg.velocity = right * currentSpeed;
			}
            SoundManager.instance.PlaySound(SoundManager.instance.racketHitSound, SoundManager.instance.volumeSound);
		}
	}

	private float hitFactor(Vector2 ballPos, Vector2 racketPos, float racketWidth)
	{
		// Offset from the racket centre as a fraction of its width. Example: width 2 and ball 0.5
		// to the right give 0.25, so the direction (0.25, 1) normalised is about (0.24, 0.97).
		return (ballPos.x - racketPos.x) / racketWidth;
	}
    public void ParticleRotation() 
    {
        // Points the particles' forward along the velocity mapped as (0, y, x); a zero velocity
        // leaves their rotation unchanged.
        Vector3 lookVector = new Vector3(0, rg.velocity.y, rg.velocity.x);
        if (lookVector != Vector3.zero)
        {
            Quaternion rot = Quaternion.LookRotation(lookVector);

            if (particle.gameObject.activeSelf)
            {
                particle.transform.localRotation = rot;
            }
            if (particlePower.gameObject.activeSelf)
            {
                particlePower.transform.localRotation = rot;
            }
        }
	}
}
