using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Level object of the Play scene. Its children are the level's bricks, each named by its id. It
/// lays them out, drops items from broken bricks, brings the next level and ends the timed item
/// effects.
/// </summary>
public class ReadDataLv4 : MonoBehaviour
{
    public int currentLevel = 1;
    public Text levelText;
    public GameObject brick, item;
    public GameObject shoot, stock, stickPad;
    /// <summary>
    /// Multiplier indicators, cyan while their multiplier is on.
    /// </summary>
    public Image x2, x4, x6, x8;
    public float timeDuration = 10f;
    /// <summary>
    /// Running item timers: 0 ball power, 1 stock, 2 shoot, 3 ball split, 4 8x, 5 6x, 6 4x, 7 2x,
    /// 8 diamond, 9 increase speed, 10 reduce speed, 11 expand, 12 shrink, 13 sticks.
    /// </summary>
    [HideInInspector]
    public float[] timeDurations = new float[14];
    [HideInInspector]
    public List<int> ids = new List<int>();
    [HideInInspector]
    public List<GameObject> ballClones = new List<GameObject>();
    [HideInInspector]
    public bool isExpand, isShrink;

    private static readonly string[] powerItems = { "diamond", "ballsplite", "shoot", "stock", "ballpower", "reducesspeed", "increasesspeed", "expands", "shrinks", "sticks" };
    private static readonly string[] plusItems = { "2x", "4x", "6x", "8x" };
    private Dictionary<GameObject, Vector3> bricks = new Dictionary<GameObject, Vector3>();
    private int levelCount;
    private bool diamondMode;
    private BoxCollider2D racketCollider;
    private Vector2 racketSize;

    void Start()
    {
        while (Resources.Load("Levels/" + (levelCount + 1)) != null)
        {
            levelCount++;
        }
        racketCollider = FindObjectOfType<Racket>().GetComponent<BoxCollider2D>();
        racketSize = racketCollider.size;
        // MainMenu and PausedMenu store CONTINUE: 1 resumes the saved run, 0 starts a new game.
        if (PlayerPrefs.GetInt(StaticStrings.CONTINUE, 0) == 1)
        {
            GameMaster.Instance.loadData();
        }
        else
        {
            genBrick(currentLevel);
        }
    }

    /// <summary>
    /// Replaces the bricks with the level's layout, Resources/Levels/N.txt, one "x y" position a
    /// line. Levels past the last file repeat the layouts. When ids is not empty only those bricks
    /// are laid, and ids is emptied.
    /// </summary>
    public void genBrick(int level)
    {
        foreach (GameObject old in bricks.Keys)
        {
            Destroy(old);
        }
        bricks.Clear();
        TextAsset layout = Resources.Load("Levels/" + ((level - 1) % levelCount + 1)) as TextAsset;
        List<Vector2> positions = new List<Vector2>();
        foreach (string line in layout.text.Split('\n'))
        {
            string[] xy = line.Trim().Split(' ');
            if (xy.Length == 2)
            {
                positions.Add(new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture)));
            }
        }
        // Reading order, top row first, so an id names the same brick in every run.
        positions.Sort(new Vector2Comparer());
        for (int id = 0; id < positions.Count; id++)
        {
            if (ids.Count > 0 && !ids.Contains(id))
            {
                continue;
            }
            GameObject b = Instantiate(brick, transform.position + (Vector3)positions[id], Quaternion.identity);
            b.name = string.Empty + id;
            b.transform.SetParent(transform);
            bricks[b] = b.transform.position;
        }
        ids.Clear();
        if (levelText)
        {
            levelText.text = string.Empty + level;
        }
    }

    void Update()
    {
        CheckBricks();
        for (int i = 0; i < timeDurations.Length; i++)
        {
            if (timeDurations[i] > 0)
            {
                timeDurations[i] -= Time.deltaTime;
                if (timeDurations[i] <= 0)
                {
                    timeDurations[i] = 0;
                    EndItem(i);
                }
            }
        }
    }

    /// <summary>
    /// A brick destroys itself on contact. Each one gone since the last frame plays the brick sound
    /// and may drop an item; the last one brings the next level.
    /// </summary>
    private void CheckBricks()
    {
        List<GameObject> broken = bricks.Keys.Where(b => b == null).ToList();
        foreach (GameObject b in broken)
        {
            SoundManager.instance.PlaySoundDestroy(SoundManager.instance.brickSound, SoundManager.instance.volumeSound);
            DropItem(bricks[b]);
            bricks.Remove(b);
        }
        if (broken.Count > 0 && bricks.Count == 0)
        {
            SoundManager.instance.PlaySound(SoundManager.instance.levelCompletedSound, SoundManager.instance.volumeSound);
            unlockLevelAchievement(currentLevel);
            currentLevel++;
            genBrick(currentLevel);
        }
    }

    /// <summary>
    /// One roll of 0-99 against GameMaster's rising "Rate Drop Items" thresholds: a score item, a
    /// power item, a multiplier or an extra life, and above them nothing. Half the score items take
    /// points away. In diamond mode every brick drops a score item that adds points.
    /// </summary>
    private void DropItem(Vector3 position)
    {
        GameMaster gm = GameMaster.Instance;
        int roll = Random.Range(0, 100);
        string type = diamondMode || roll < gm.percentGetItemsScore ? "score"
            : roll < gm.percentGetItems ? powerItems[Random.Range(0, powerItems.Length)]
            : roll < gm.percentGetItemsPlus ? plusItems[Random.Range(0, plusItems.Length)]
            : roll < gm.percentGetItemsAddLife ? "extralife" : null;
        if (type == null)
        {
            return;
        }
        AddScoreItem drop = Instantiate(item, position, Quaternion.identity).GetComponent<AddScoreItem>();
        drop.type = type;
        if (type == "score" && !diamondMode && Random.Range(0, 2) == 1)
        {
            drop.score = -drop.score;
        }
    }

    /// <summary>
    /// The achievement of every fifth level passed (5 to 90), sent as GameMaster sends the score
    /// ones: once, when online, marked in PlayerPrefs.
    /// </summary>
    private void unlockLevelAchievement(int level)
    {
        FieldInfo field = typeof(Googleid).GetField("achievement_passed_level_" + level);
        if (field == null)
        {
            return;
        }
        string id = (string)field.GetValue(null);
        if (!PlayerPrefs.HasKey(id) && (Services.INSTANCE != null) && Services.INSTANCE.isOnline())
        {
            Services.INSTANCE.UnlockAchievement(id);
            PlayerPrefs.SetInt(id, 1);
        }
    }

    /// <summary>
    /// Ends every item effect at once and zeroes the timers, as when a life is lost.
    /// </summary>
    public void StopItems()
    {
        for (int i = 0; i < timeDurations.Length; i++)
        {
            timeDurations[i] = 0;
            EndItem(i);
        }
    }

    private void EndItem(int i)
    {
        switch (i)
        {
            case 0:
                ShowPower(false);
                break;
            case 1:
                stock.SetActive(false);
                break;
            case 2:
                foreach (ShootLv4 shooter in shoot.GetComponentsInChildren<ShootLv4>())
                {
                    shooter.StopShoot();
                }
                shoot.SetActive(false);
                break;
            case 4:
                GameMaster.Instance.x8 = false;
                x8.color = Color.white;
                break;
            case 5:
                GameMaster.Instance.x6 = false;
                x6.color = Color.white;
                break;
            case 6:
                GameMaster.Instance.x4 = false;
                x4.color = Color.white;
                break;
            case 7:
                GameMaster.Instance.x2 = false;
                x2.color = Color.white;
                break;
            case 8:
                diamondMode = false;
                break;
            case 9:
            case 10:
                SetSpeed(1f);
                break;
            case 11:
            case 12:
                isExpand = false;
                isShrink = false;
                SetWidth(1f);
                break;
            case 13:
                stickPad.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Diamond mode: while it runs, every broken brick drops a score item that adds points.
    /// </summary>
    public void DiamondModeActive()
    {
        diamondMode = true;
    }

    /// <summary>
    /// Ball power shows each ball's power particles; a brick already breaks on any hit.
    /// </summary>
    public void ballPowerActive()
    {
        ShowPower(true);
    }

    private void ShowPower(bool on)
    {
        foreach (GameObject ball in GameMaster.Instance.balls)
        {
            ball.GetComponent<Ball>().particlePower.gameObject.SetActive(on);
        }
    }

    public void IncreaseSpeed()
    {
        timeDurations[10] = 0;
        SetSpeed(1.5f);
    }

    public void ReduceSpeed()
    {
        timeDurations[9] = 0;
        SetSpeed(0.6f);
    }

    /// <summary>
    /// Every ball moves at factor times Ball.speed, in the direction it had.
    /// </summary>
    private void SetSpeed(float factor)
    {
        foreach (GameObject g in GameMaster.Instance.balls)
        {
            Ball ball = g.GetComponent<Ball>();
            Rigidbody2D body = g.GetComponent<Rigidbody2D>();
            ball.currentSpeed = ball.speed * factor;
            body.velocity = body.velocity.normalized * ball.currentSpeed;
        }
    }

    /// <summary>
    /// Expanded the paddle is 1.5 times its width at start, as Racket's clamps expect.
    /// </summary>
    public void Expand()
    {
        timeDurations[12] = 0;
        isShrink = false;
        isExpand = true;
        SetWidth(1.5f);
    }

    /// <summary>
    /// Shrunk the paddle is 2/3 of its width at start.
    /// </summary>
    public void Shrinks()
    {
        timeDurations[11] = 0;
        isExpand = false;
        isShrink = true;
        SetWidth(2f / 3f);
    }

    private void SetWidth(float factor)
    {
        racketCollider.size = new Vector2(racketSize.x * factor, racketSize.y);
    }

    /// <summary>
    /// Shows the sticky pad, whose Stick catches the balls that land on it.
    /// </summary>
    public void Sticks()
    {
        stickPad.SetActive(true);
    }
}
