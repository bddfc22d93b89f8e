/*
 * Pickup item that applies one effect, chosen by its type string, when a short downward line cast
 * from its centre meets a collider on layerLine, then removes itself. Start caches GameMaster and
 * ReadDataLv4 only for the types that use them. Update polls the cast every frame, and ActiveEvent
 * plays a sound and changes the shared game state. For timed effects, ActiveEvent also writes
 * ReadDataLv4.timeDuration into that effect's slot of timeDurations. The item is destroyed without
 * effect once its sprite stops being visible from the main camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AddScoreItem : MonoBehaviour
{
    /// <summary>
    /// Points passed to GameMaster.AddScore for the score type; zero or below plays the bad-item
    /// sound instead.
    /// </summary>
    public int score;
    private GameMaster gm;
    public string type;
    private ReadDataLv4 data;
    /// <summary>
    /// Set on the first hit so the effect runs once even if the cast still hits in a later frame
    /// before Destroy takes effect.
    /// </summary>
    private bool hasHit;
    public LayerMask layerLine;
    private Transform tran;
    private Vector2 posCheck;
    private bool check;
    private Vector2 boundSize;
    private SpriteRenderer sp;

    static Dictionary<string, int> ds;

    public float forceShoot = 300f;

	private void Start()
	{
		// These substring tests only decide which objects to cache; the effect itself is picked
		// later by a whole-string match on the lowercased type.
		if (type.Contains("score") || type.Contains("2x") || type.Contains("4x") || type.Contains("6x") || type.Contains("8x"))
		{
			gm = GameMaster.Instance;
		}
		if (type.Contains("diamond") || type.Contains("shoot") || type.Contains("stock") ||
            type.Contains("ballpower") || type.Contains("ballsplite") || type.Contains("2x") ||
            type.Contains("4x") || type.Contains("6x") || type.Contains("8x")
            || type.Contains("reducesspeed") || type.Contains("increasesspeed") ||
            type.Contains("expands") || type.Contains("shrinks") || type.Contains("sticks"))
		{
			data = FindObjectOfType<ReadDataLv4>();
		}
        sp = GetComponent<SpriteRenderer>();
		tran = transform;
		if (sp)
		{
			boundSize.x = sp.bounds.size.x / 2f;
			boundSize.y = sp.bounds.size.y / 2f;
		}
	}

	private void Update()
	{
		if (tran)
		{
			// The cast runs from the centre straight down half the sprite height, so it hits only
			// when something on layerLine reaches the item's lower edge.
			posCheck = new Vector2(tran.position.x, tran.position.y - boundSize.y);
            
        }
		check = Physics2D.Linecast(tran.position, posCheck, layerLine);
		if (check)
		{
			ActiveEvent();
		}
		if (!sp.IsVisibleFrom(Camera.main))
		{
			DestroyObject(gameObject);
		}
	}

    

	/// <summary>
	/// Every branch, including a type that matches no case, ends in Destroy, so an item acts at
	/// most once.
	/// </summary>
	private void ActiveEvent()
	{
		if (!hasHit)
		{
			hasHit = true;
			switch (type.ToLower())
			{
			case "score":
				if (score > 0)
				{
					SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				}
				else
				{
					SoundManager.instance.PlaySound(SoundManager.instance.itemBadSound, SoundManager.instance.volumeSound);
				}
				gm.AddScore(score, transform.position);
				break;
			case "2x":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				// Multipliers only stack upward: 2x needs none active, 4x needs none of 4x, 6x or
				// 8x, and so on. Example: with x4 on, a 2x pickup only plays its sound, while an
				// 8x pickup also sets x8 and leaves x4 set.
				if (!gm.x2 && !gm.x4 && !gm.x6 && !gm.x8)
				{
					gm.x2 = true;
					// Slots 7, 6, 5 and 4 belong to 2x, 4x, 6x and 8x; each receives the full
					// timeDuration.
					data.timeDurations[7] = data.timeDuration;
					if ((bool)data.x2)
					{
						data.x2.color = Color.cyan;
					}
				}
				break;
			case "4x":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (!gm.x8 && !gm.x6 && !gm.x4)
				{
					gm.x4 = true;
					data.timeDurations[6] = data.timeDuration;
					if ((bool)data.x4)
					{
						data.x4.color = Color.cyan;
					}
				}
				break;
			case "6x":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (!gm.x8 && !gm.x6)
				{
					gm.x6 = true;
					data.timeDurations[5] = data.timeDuration;
					if ((bool)data.x6)
					{
						data.x6.color = Color.cyan;
					}
				}
				break;
			case "8x":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (!gm.x8)
				{
					gm.x8 = true;
					data.timeDurations[4] = data.timeDuration;
					if ((bool)data.x8)
					{
						data.x8.color = Color.cyan;
					}
				}
				break;
			case "diamond":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
					data.DiamondModeActive();
					data.timeDurations[8] = data.timeDuration;
				}
				break;
			case "ballsplite":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (GameMaster.Instance.balls.Count > 0)
				{
					// Each existing ball yields two clones 0.4 units to its left and right, so one
					// ball becomes three and three become nine.
					for (int i = 0; i < GameMaster.Instance.balls.Count; i++)
					{
						GameObject gameObject = Instantiate(GameMaster.Instance.balls[i], GameMaster.Instance.balls[i].transform.position - 0.4f * Vector3.right, Quaternion.identity);
						GameObject gameObject2 = Instantiate(GameMaster.Instance.balls[i], GameMaster.Instance.balls[i].transform.position + 0.4f * Vector3.right, Quaternion.identity);
						gameObject.tag = "Ball";
						gameObject2.tag = "Ball";
						// A moving ball's clones fly up-left and up-right at its speed; a held
						// ball's clones take its parent and local scale so they stay with it.
						if (GameMaster.Instance.balls[i].GetComponent<Ball>().ballInPlay)
						{
							gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-1f, 5f).normalized * GameMaster.Instance.balls[i].GetComponent<Ball>().currentSpeed;
							gameObject2.GetComponent<Rigidbody2D>().velocity = new Vector2(1f, 5f).normalized * GameMaster.Instance.balls[i].GetComponent<Ball>().currentSpeed;
						}
						else
						{
							gameObject.transform.SetParent(GameMaster.Instance.balls[i].transform.parent);
							gameObject.transform.localScale = GameMaster.Instance.balls[i].transform.localScale;
							gameObject2.transform.SetParent(GameMaster.Instance.balls[i].transform.parent);
							gameObject2.transform.localScale = GameMaster.Instance.balls[i].transform.localScale;
						}
						// Clones are staged in ballClones and added to balls after the loop;
						// adding them inside it would raise balls.Count and keep splitting the new
						// clones.
						data.ballClones.Add(gameObject);
						data.ballClones.Add(gameObject2);
					}
					foreach (GameObject ballClone in data.ballClones)
					{
						GameMaster.Instance.balls.Add(ballClone);
					}
					data.ballClones.Clear();
					// Only an idle split timer is set, so later splits don't extend it; Ball
					// clears slot 3 when a single ball is left.
					if (data.timeDurations[3] == 0f)
					{
						data.timeDurations[3] = data.timeDuration;
					}
				}
				break;
			case "shoot":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				// Shooting is enabled and started only when inactive, but slot 2 is refilled on
				// every pickup.
				if ((bool)data.shoot)
				{
					if (!data.shoot.activeSelf)
					{
						data.shoot.SetActive(true);
						ShootLv4[] componentsInChildren = data.shoot.GetComponentsInChildren<ShootLv4>();
						foreach (ShootLv4 shootLv in componentsInChildren)
						{
							shootLv.StartShoot();
						}
					}
					data.timeDurations[2] = data.timeDuration;
				}
				break;
			case "stock":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if ((bool)data.stock)
				{
					data.stock.SetActive(true);
					data.timeDurations[1] = data.timeDuration;
				}
				break;
			case "ballpower":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
					data.ballPowerActive();
					data.timeDurations[0] = data.timeDuration;
				}
				break;
            case "reducesspeed":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
                    data.ReduceSpeed();
					data.timeDurations[10] = data.timeDuration;
				}
				break;
            case "increasesspeed":
				SoundManager.instance.PlaySound(SoundManager.instance.itemBadSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
					data.IncreaseSpeed();
					data.timeDurations[9] = data.timeDuration;
				}
				break;
            case "expands":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
					data.Expand();
					data.timeDurations[11] = data.timeDuration;
				}
				break;
            case "shrinks":
				SoundManager.instance.PlaySound(SoundManager.instance.itemBadSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
					data.Shrinks();
					data.timeDurations[12] = data.timeDuration;
				}
				break;
            case "sticks":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				if (data != null)
				{
					data.Sticks();
					data.timeDurations[13] = data.timeDuration;
				}
				break;
			case "extralife":
				SoundManager.instance.PlaySound(SoundManager.instance.itemSound, SoundManager.instance.volumeSound);
				// Extra life uses neither gm nor data; it updates GameMaster.Instance and its life
				// label directly.
				GameMaster.Instance.live++;
				if ((bool)GameMaster.Instance.liveText)
				{
					GameMaster.Instance.liveText.text = "Life: " + GameMaster.Instance.live;
				}
				break;
			}
			Destroy(gameObject);
		}
	}
}
