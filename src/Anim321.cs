/*
 * Plays a three-step animation on each enable, showing sprites 0, 1 and 2 in turn while growing
 * and fading. Afterwards it hides itself, restores Time.timeScale to 1 and clears
 * GameMaster.start.
 */
using UnityEngine;

public class Anim321 : MonoBehaviour
{
	public Sprite[] sprites;

	private SpriteRenderer spr;

	private int number;

	private void Start()
	{
		spr = GetComponent<SpriteRenderer>();
	}

    private void OnEnable()
    {
		// OnEnable runs before Start, so the renderer is fetched here as well.
		spr = GetComponent<SpriteRenderer>();
        number = 0;
        spr.sprite = sprites[number];
        Effect();
    }

    void Effect()
    {
		// ignoretimescale keeps both tweens running under any time scale; each 1.2 s scale tween's
		// completion advances one step, about 3.6 s for all three.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 3f, "time", 1.2f, "ignoretimescale", true, "onupdate", new System.Action<object>(delegate (object s)
        {
            transform.localScale = (float)s * Vector3.one;
        }), "oncomplete", new System.Action<object>(delegate (object s)
        {
            PlayAnim();
        })));
		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 0.9f, "ignoretimescale", true, "onupdate", new System.Action<object>(delegate (object a)
        {
            spr.color = new Color(1f, 1f, 1f, (float)a);
        })));
    }

    public void PlayAnim()
    {
        if (number < 2)
        {
            number++;
            spr.sprite = sprites[number];
            Effect();
        }
        else
        {
            gameObject.SetActive(false);

            Time.timeScale = 1f;

            if (GameMaster.Instance != null)
            {
				GameMaster.Instance.start = false;
            }
        }
    }
}
