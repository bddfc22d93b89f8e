/*
 * Runs one session of a ball-and-racket game: it holds the score, lives, multiplier flags and a
 * ten-entry high-score table, and exposes itself through the static Instance set in Awake. Start
 * reads the stored high scores from PlayerPrefs, sorts them ascending so the best is last, shows
 * them, and creates the sound and services objects from Resources if the scene lacks them. During
 * play, AddScore scales each gain or penalty by the strongest active multiplier, keeps the score
 * at zero or above and checks score milestones. At the end of a run, saveScore merges the score
 * into the table, shows the rate dialog or the high-score panel, freezes time and reports to
 * leaderboards. saveData and loadData store and restore a run in progress through PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;
using System.Linq;

public class GameMaster : MonoBehaviour {

    /// <summary>
    /// AddScore checks these from x10 down to x2 and applies only the first one that is set, so x10
    /// overrides every other flag; loadData can set x2, x4, x6 and x8 from saved keys.
    /// </summary>
    [HideInInspector]
    public bool x2, x3, x4, x5, x6, x7, x8, x9, x10;
    public Text scoreTextGame,liveText;
    public Text bestScoreText;
    /// <summary>
    /// Starting life count; loadData replaces it with the saved "NumberBall" value.
    /// </summary>
    public int live = 5;
    public List<GameObject> balls = new List<GameObject>();
    /// <summary>
    /// Captured in Start from the first ball so restoreBallPos can return the ball to its place on
    /// the racket.
    /// </summary>
    public Vector3 backupBallPos;
    public Transform racket;
    public Vector3 ballLocalScale;
    public GameObject scoreTextEffect;
    public long score;
    public long bestScore;
    /// <summary>
    /// Assigned in Awake, so other scripts can use it from their own Start onward; if a second
    /// GameMaster awakes, it replaces this reference.
    /// </summary>
    public static GameMaster Instance;
    public GameObject back, gameOver;

    private PluginJava pj;
    [HideInInspector]
    public long[] heighScores = new long[10];
    /// <summary>
    /// Shown in descending order: hsText[0] displays heighScores[9].
    /// </summary>
    public Text[] hsText = new Text[10];

    [Header("Rate Drop Items")]
    public int percentGetItemsScore = 20;
    public int percentGetItems = 23;
    public int percentGetItemsPlus = 29;
    public int percentGetItemsAddLife = 30;

    public GameObject anim321;
    public bool start = true;

    void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;
    }

    private ReadDataLv4 rd4;
    public GameObject rateDialog;
    public GameObject help;
    private PausedMenu pauseMenu;
    public bool haveGameOver = false;

    void Start()
    {
        pauseMenu = FindObjectOfType<PausedMenu>();
        rd4 = FindObjectOfType<ReadDataLv4>();

        // Only the first object tagged Ball is registered, and that ball's parent is taken as the
        // racket, so the ball has to start as a child of the racket.
        balls.Add(GameObject.FindGameObjectWithTag("Ball"));

        if (balls.Count>0)
        {
            backupBallPos = balls[0].transform.position;
            racket = balls[0].transform.parent;
        }
        if (scoreTextGame)
        {
            scoreTextGame.text = string.Empty + score;
        }
        bestScore = Convert.ToInt64(PlayerPrefs.GetString(StaticStrings.BESTSCORE, "0"));
        for (int i = 0; i < heighScores.Length; i++)
        {
                // Convert.ToInt64 throws if a stored entry is not a valid integer string; a
                // missing key reads as "0".
                heighScores[i] = Convert.ToInt64(PlayerPrefs.GetString(StaticStrings.HIGHSCORE + i, "0"));
        }
        // The ascending sort puts the largest stored score at index 9, which becomes the best
        // score; for example, stored values 50 and 120 end at indexes 8 and 9, and bestScore is
        // 120.
        Array.Sort(heighScores);
        bestScore = heighScores[9];
        if (bestScoreText)
        {
            bestScoreText.text = string.Empty + bestScore;
        }
        // Besides refreshing the labels, this writes the sorted table back under HIGHSCORE+i, so
        // the stored keys end up in ascending order.
        UpdateTextHeighScore();

        if (back && gameOver)
        {
            back.SetActive(true);
            gameOver.SetActive(false);
        }
        // HAVEHELP is written once the panel is shown, so the help appears only on the first run
        // that has a help object.
        if (help && !PlayerPrefs.HasKey(StaticStrings.HAVEHELP))
        {
            help.SetActive(true);
            PlayerPrefs.SetInt(StaticStrings.HAVEHELP, 1);
        }
        
        // PlayClip below assumes that the instantiated prefab has set SoundManager.instance.
        if (SoundManager.instance ==null)
        {
            Instantiate(Resources.Load("SoundManager"));
        }
        if (Services.INSTANCE == null)
        {
            Instantiate(Resources.Load("Services"));
        }
        SoundManager.instance.PlayClip(SoundManager.instance.themeMusicPlay);
    }

    public void HideHelp()
    {
        if (help)
        {        
            help.SetActive(false);
        }
    }

    /// <summary>
    /// Maps ascending index i to label Length-i-1, so the top score is listed first; for example,
    /// heighScores[9]=120 goes to hsText[0], and a zero entry shows "...".
    /// </summary>
    public void UpdateTextHeighScore()
    {
        for (int i =0; i < heighScores.Length; i++)
        {
            if (heighScores[i] > 0)
            {
                hsText[heighScores.Length - i - 1].text = string.Empty + heighScores[i];
            }
            else
            {
                hsText[heighScores.Length - i - 1].text = "...";
            }
            PlayerPrefs.SetString(StaticStrings.HIGHSCORE + i, heighScores[i] + string.Empty);
        }
    }


    /// <summary>
    /// Centres the racket on x and z while keeping its height, re-parents the first ball to it and
    /// puts the ball back at the position recorded in Start.
    /// </summary>
    public void restoreBallPos()
    {
        if (balls.Count > 0)
        {
            racket.position = new Vector3(0f, racket.position.y, 0f);
            balls[0].transform.SetParent(racket);
            balls[0].transform.position = backupBallPos;
        }
    }

    /// <summary>
    /// sc may be negative. The first set flag from x10 down to x2 scales it, otherwise the factor
    /// is 1. For example, with x3 and x5 both set and sc=-20, the x5 branch subtracts 100 and the
    /// popup reads "-100". Each popup is destroyed after one second.
    /// </summary>
    public void AddScore(int sc, Vector3 pos)
    {
        if (x10)
        {
            score += 10 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0? "+":"-") + Math.Abs(10 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x9)
        {
            score += 9 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(9 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x8)
        {
            score += 8 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(8 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x7)
        {
            score += 7 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(7 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x6)
        {
            score += 6 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(6 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x5)
        {
            score += 5 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(5 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x4)
        {
            score += 4 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(4 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x3)
        {
            score += 3 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(3 * sc);
                Destroy(go, 1f);
            }
        }
        else if (x2)
        {
            score += 2 * sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(2 * sc);
                Destroy(go, 1f);
            }
        }
        else
        {
            score += sc;
            if (scoreTextEffect)
            {
                GameObject go = Instantiate(scoreTextEffect, pos, Quaternion.identity);
                go.GetComponent<AddScoreTextEffect>().score.text = (sc >= 0 ? "+" : "-") + Math.Abs(sc);
                Destroy(go, 1f);
            }
        }
        // The clamp runs after the change, so a penalty larger than the score leaves 0; for
        // example, score 30 with a -100 change becomes 0.
        if (score < 0)
        {
            score = 0;
        }

        if (scoreTextGame)
        {
            scoreTextGame.text = string.Empty + score;
        }

        // bestScore only rises here; saveScore stores it under BESTSCORE.
        if (score > bestScore)
        {
            bestScore = score;
            if (bestScoreText)
            {
                bestScoreText.text = string.Empty + bestScore;
            }
        }

        unlockAchievement();
    }

    /// <summary>
    /// Each milestone fires only when the score equals it exactly. Its PlayerPrefs flag is written
    /// only after an online unlock call, so a milestone reached while offline is not recorded and
    /// can be tried again the next time the score lands on that value.
    /// </summary>
    private void unlockAchievement()
    {
        if ((score == 500000) && (!PlayerPrefs.HasKey(Googleid.achievement_500000_score)))
        {
            if ((Services.INSTANCE != null) && Services.INSTANCE.isOnline())
            {
                Services.INSTANCE.UnlockAchievement(Googleid.achievement_500000_score);
                PlayerPrefs.SetInt(Googleid.achievement_500000_score, 1);
            }
        }
        else if ((score == 1000000) && (!PlayerPrefs.HasKey(Googleid.achievement_1000000_score)))
        {
            if ((Services.INSTANCE != null) && Services.INSTANCE.isOnline())
            {
                Services.INSTANCE.UnlockAchievement(Googleid.achievement_1000000_score);
                PlayerPrefs.SetInt(Googleid.achievement_1000000_score, 1);
            }
        }
        else if ((score == 2000000) && (!PlayerPrefs.HasKey(Googleid.achievement_2000000_score)))
        {
            if ((Services.INSTANCE != null) && Services.INSTANCE.isOnline())
            {
                Services.INSTANCE.UnlockAchievement(Googleid.achievement_2000000_score);
                PlayerPrefs.SetInt(Googleid.achievement_2000000_score, 1);
            }
        }
        else if ((score == 4000000) && (!PlayerPrefs.HasKey(Googleid.achievement_4000000_score)))
        {
            if ((Services.INSTANCE != null) && Services.INSTANCE.isOnline())
            {
                Services.INSTANCE.UnlockAchievement(Googleid.achievement_4000000_score);
                PlayerPrefs.SetInt(Googleid.achievement_4000000_score, 1);
            }
        }
        else if ((score == 8000000) && (!PlayerPrefs.HasKey(Googleid.achievement_8000000_score)))
        {
            if ((Services.INSTANCE != null) && Services.INSTANCE.isOnline())
            {
                Services.INSTANCE.UnlockAchievement(Googleid.achievement_8000000_score);
                PlayerPrefs.SetInt(Googleid.achievement_8000000_score, 1);
            }
        }
    }

    /// <summary>
    /// Index 0 is the smallest entry, so a score above it takes its place and the re-sort restores
    /// order; for example, with a lowest entry of 50, a score of 80 replaces it. The game-over
    /// panel is switched on only in this case.
    /// </summary>
    public void saveScore()
    {
        if (score > heighScores[0])
        {
            Services.INSTANCE.AddScore_Ex(score, Googleid.leaderboard_best_score);
            heighScores[0] = score;
            Array.Sort(heighScores);
            UpdateTextHeighScore();
            if (back && gameOver)
            {
                back.SetActive(false);
                gameOver.SetActive(true);
                haveGameOver = true;
            }
        }

        // The rate dialog appears until RATED is set. It scales from 0 to 1 and the background
        // darkens to alpha 0.588; both tweens ignore the time scale because timeScale is set to 0
        // below.
        if (rateDialog && !PlayerPrefs.HasKey(StaticStrings.RATED))
        {
            iTween.ValueTo(rateDialog, iTween.Hash(
                "from", 0f,
                "to", 1f,
                "time", StaticStrings.timeFade,
                "ignoretimescale", true,
                "onupdate", (Action<System.Object>)((s) =>
                {
                    rateDialog.transform.localScale = (float)s * Vector3.one;
                })
            ));

            if (pauseMenu)
            {
                pauseMenu.backBackGround.SetActive(true);
                iTween.ValueTo(gameObject, iTween.Hash(
                        "from", 0f,
                        "to", 0.588f,
                        "time", StaticStrings.timeFade,
                        "ignoretimescale", true,
                        "onupdate", (Action<System.Object>)((a) =>
                        {
                            pauseMenu.backBackGround.GetComponent<Image>().color = new Color(0, 0, 0, (float)a);
                        })
                    ));
            }
        }
        else if (pauseMenu)
        {
            pauseMenu.backBackGround.SetActive(true);
            iTween.ValueTo(gameObject, iTween.Hash(
                    "from", 0.588f,
                    "to", 0f,
                    "time", StaticStrings.timeFade,
                    "ignoretimescale", true,
                    "onupdate", (Action<System.Object>)((a) =>
                    {
                        pauseMenu.backBackGround.GetComponent<Image>().color = new Color(0, 0, 0, (float)a);
                    })
                ));
            pauseMenu.HighScore();
        }

        PlayerPrefs.SetString(StaticStrings.BESTSCORE, bestScore + string.Empty);
        // Freezes gameplay; the tweens above keep running because they ignore the time scale.
        Time.timeScale = 0;
        PlayerPrefs.SetInt(StaticStrings.CONTINUE, 0);

        // The level leaderboard is updated only when the current level is above the stored
        // TOPLEVEL, or when no TOPLEVEL is stored yet.
        if (PlayerPrefs.HasKey(StaticStrings.TOPLEVEL))
        {
            if (rd4 && (rd4.currentLevel > PlayerPrefs.GetInt(StaticStrings.TOPLEVEL)))
            {
                Services.INSTANCE.AddScore_Ex(rd4.currentLevel, Googleid.leaderboard_top_level_passed);
                PlayerPrefs.SetInt(StaticStrings.TOPLEVEL, rd4.currentLevel);
            }
        }
        else if (rd4)
        {
            Services.INSTANCE.AddScore_Ex(rd4.currentLevel, Googleid.leaderboard_top_level_passed);
            PlayerPrefs.SetInt(StaticStrings.TOPLEVEL, rd4.currentLevel);
        }

        if (Services.INSTANCE != null)
        {
            Services.INSTANCE.ShowBanner();
            Services.INSTANCE.ShowInterstitial();
        }
    }

    /// <summary>
    /// Setting RATED stops saveScore from showing the dialog again, while RateLater leaves it unset
    /// so the dialog returns at the next saveScore. Both shrink the dialog and then open the
    /// high-score panel.
    /// </summary>
    public void Ratenow()
    {
        SoundManager.instance.clickedSound();
        Application.OpenURL("market://details?id=YOUR_PACKAGE_NAME");
        PlayerPrefs.SetInt(StaticStrings.RATED, 1);
        iTween.ValueTo(rateDialog, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", StaticStrings.timeFade,
            "ignoretimescale", true,
            "onupdate", (Action<System.Object>)((s) =>
            {
                rateDialog.transform.localScale = (float)s * Vector3.one;
            })
        ));

        if (pauseMenu)
        {
            pauseMenu.HighScore();
        }
    }

    public void RateLater()
    {
        SoundManager.instance.clickedSound();
        iTween.ValueTo(rateDialog, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "time", StaticStrings.timeFade,
            "ignoretimescale", true,
            "onupdate", (Action<System.Object>)((s) =>
            {
                rateDialog.transform.localScale = (float)s * Vector3.one;
            })
        ));

        if (pauseMenu)
        {
            pauseMenu.HighScore();
        }
    }

    /// <summary>
    /// Marks continueMode and clears the previous save first, so flags that are off now do not
    /// remain from an earlier save. Remaining blocks are stored as child names each preceded by a
    /// comma; for example, children "3" and "7" give ",3,7". Only x2, x4, x6 and x8 are stored.
    /// </summary>
    public void saveData()
    {
        PlayerPrefs.SetInt("continueMode", 1);
        deleteData();

        PlayerPrefs.SetString("Score", score + string.Empty);
        PlayerPrefs.SetInt("NumberBall", live);

        rd4 = FindObjectOfType<ReadDataLv4>();
        GameObject level = rd4.gameObject;
        PlayerPrefs.SetInt("CurrentLevel", rd4.currentLevel);

        string blocks ="";

        foreach (Transform id in level.transform)
        {
            if (id.gameObject != level.transform.gameObject)
                blocks += "," + id.name;
        }

        PlayerPrefs.SetString("blocks", blocks);
        if (x2) PlayerPrefs.SetInt("X2_", 1);
        if (x4) PlayerPrefs.SetInt("X4_", 1);
        if (x6) PlayerPrefs.SetInt("X6_", 1);
        if (x8) PlayerPrefs.SetInt("X8_", 1);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores what saveData wrote, and keys that are absent leave the current values. The block
    /// string is split on commas and CRLF with empty parts dropped, so ",3,7" becomes [3, 7];
    /// int.Parse throws on a name that is not an integer. Restored multipliers also tint their
    /// labels on rd4 cyan.
    /// </summary>
    public void loadData()
    {
        if (PlayerPrefs.HasKey("Score"))
            score = Convert.ToInt64(PlayerPrefs.GetString("Score"));
        if (scoreTextGame)
        {
            scoreTextGame.text = score + string.Empty;
        }
        if (PlayerPrefs.HasKey("NumberBall"))
            live = PlayerPrefs.GetInt("NumberBall");
        if (liveText)
        {
            liveText.text = "Life: "+ live;
        }
        rd4 = FindObjectOfType<ReadDataLv4>();
        GameObject level = rd4.gameObject;

        if ((PlayerPrefs.HasKey("CurrentLevel")) && rd4)
            rd4.currentLevel = PlayerPrefs.GetInt("CurrentLevel");
        if (rd4.levelText)
        {
            rd4.levelText.text = string.Empty + rd4.currentLevel;
        }
        List<int> list = new List<int>();

        if (PlayerPrefs.HasKey("blocks"))
        {
            string[] words = PlayerPrefs.GetString("blocks").Split(new string[] { "\r\n", "," }, StringSplitOptions.RemoveEmptyEntries);

            if (words.Length > 0)
            {
                for (int i = 0; i < words.Length; i++)
                {
                    list.Add(int.Parse(words[i]));
                }
            }
        }
        // The list is empty when no blocks key exists, and genBrick then receives no ids.
        rd4.ids = list;
        rd4.genBrick(rd4.currentLevel);

        if (PlayerPrefs.HasKey("X2_"))
        {
            x2 = true;
            rd4.x2.color = Color.cyan;
        }
        if (PlayerPrefs.HasKey("X4_"))
        {
            x4 = true;
            rd4.x4.color = Color.cyan;
        }
        if (PlayerPrefs.HasKey("X6_"))
        {
            x6 = true;
            rd4.x6.color = Color.cyan;
        }
        if (PlayerPrefs.HasKey("X8_"))
        {
            x8 = true;
            rd4.x8.color = Color.cyan;
        }
    }

    /// <summary>
    /// Removes every session key that saveData writes except continueMode, which saveData sets
    /// before calling this.
    /// </summary>
    private void deleteData()
    {

        if (PlayerPrefs.HasKey("Score"))
            PlayerPrefs.DeleteKey("Score");
		if(PlayerPrefs.HasKey("NumberBall"))
        	PlayerPrefs.DeleteKey("NumberBall");
        if (PlayerPrefs.HasKey("CurrentLevel"))
            PlayerPrefs.DeleteKey("CurrentLevel");
        if (PlayerPrefs.HasKey("blocks"))
            PlayerPrefs.DeleteKey("blocks");
        if(PlayerPrefs.HasKey("X2_"))
            PlayerPrefs.DeleteKey("X2_");
        if(PlayerPrefs.HasKey("X4_"))
            PlayerPrefs.DeleteKey("X4_");
        if (PlayerPrefs.HasKey("X6_"))
            PlayerPrefs.DeleteKey("X6_");
        if (PlayerPrefs.HasKey("X8_"))
            PlayerPrefs.DeleteKey("X8_");


    }
}
