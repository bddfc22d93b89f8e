/*
 * Drives the main menu scene. On start it makes update-check and banner calls on the Services
 * singleton, loads ten stored high scores, sorts them and writes them into the high-score dialog,
 * reports the stored top level and best score to two leaderboards, and starts the theme music.
 * Each button handler plays a click sound. The dialog handlers flip a private bool and fade a
 * dialog and a shared black backdrop in or out with iTween. Update maps Escape onto whichever
 * toggle is open and falls back to the exit dialog, while play, continue and new game hand off to
 * LoadingScreen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text;
public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Each flag is true while its dialog is shown, and calling the same handler again closes it,
    /// so Escape and the on-screen buttons share one open/close path.
    /// </summary>
    [Header("UI")]
    private bool exit, highScore, help, playMode;
    /// <summary>
    /// blackBackGround is one backdrop shared by every dialog here: opening sets it active and
    /// fades its alpha up, and closing fades it down and deactivates it later through
    /// DisableBlackBackGround.
    /// </summary>
    public GameObject blackBackGround, continueModeDialog, exitDialog, highScoreDialog, helpDialog;
    /// <summary>
    /// Holds the ten stored scores, filled and sorted in Start; index i feeds the UI slot named i+1
    /// in UpdateTextHeighScore.
    /// </summary>
    [HideInInspector]
    public long[] heighScores = new long[10];

    public Animator helpAnim;
    public Text nextBack;
    void Start()
    {
        #region MARKET CODE

        // Any exception from these service calls is swallowed so the score setup below still runs;
        // the leaderboard calls further down sit outside this guard.
        try
        {
            if (Services.INSTANCE.isOnline())
            {
                Services.INSTANCE.checkUpdate();
            }
            // When isStart is set, this Start shows no banner and clears the flag; every later
            // Start of this scene shows the banner.
            if (!Services.INSTANCE.isStart)
            {
                Services.INSTANCE.ShowBanner();
            }
            else
                Services.INSTANCE.isStart = false;

        }
        catch { }
        #endregion

        for (int i = 0; i < heighScores.Length; i++)
        {
            // Scores are stored as strings under HIGHSCORE plus 0 to 9, and a missing key reads as
            // "0". A stored string that is not a whole number makes Convert.ToInt64 throw here.
            heighScores[i] = Convert.ToInt64(PlayerPrefs.GetString(StaticStrings.HIGHSCORE + i, "0"));
        }
        // Sorting and then reversing gives descending order: stored 50, 0, 200 become 200, 50, 0,
        // so the best score lands in slot 1 whatever order the keys were written in.
        Array.Sort(heighScores);
        Array.Reverse(heighScores);
        UpdateTextHeighScore();

        // Both values go to the leaderboards on every menu start, read straight from PlayerPrefs
        // with zero when nothing is stored.
        Services.INSTANCE.AddScore_Ex(PlayerPrefs.GetInt(StaticStrings.TOPLEVEL, 0), Googleid.leaderboard_top_level_passed);
        Services.INSTANCE.AddScore_Ex(Convert.ToInt64(PlayerPrefs.GetString(StaticStrings.BESTSCORE, "0")), Googleid.leaderboard_best_score);

        // Call Music
        SoundManager.instance.PlayClip(SoundManager.instance.themeMusic);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is ignored while a scene is loading. The order matters: an open high-score,
        // continue or help dialog is closed first. Only with none of those open does Escape toggle
        // the exit dialog, which also closes it when it is already showing.
        if (Input.GetKeyDown(KeyCode.Escape) && !LoadingScreen.instance.isLoading)
        {
            if (highScore)
            {
                HighScore();
            }
            else if (playMode)
            {
                Play();
            }
            else if(help)
            {
                Help();
            }
            else
            {
                QuitGame();
            }
        }
    }
    /// <summary>
    /// Looks up children named "1" to "10" under the high-score dialog, each with a "Score" text
    /// child. Zero or negative entries show "..." rather than a number, so empty slots never read
    /// 0.
    /// </summary>
    public void UpdateTextHeighScore()
    {
        for (int i = 0; i < heighScores.Length ; i++)
        {
            if (heighScores[i] > 0)
            {
                highScoreDialog.transform.Find(""+(i+1)).Find("Score").GetComponent<Text>().text = "" + heighScores[i];
            }
            else
            {
                highScoreDialog.transform.Find("" + (i + 1)).Find("Score").GetComponent<Text>().text = "...";
            }
        }
    }
    /// <summary>
    /// CONTINUE is stored as 1 before the load so the value is already in PlayerPrefs when the Play
    /// scene opens. The banner is hidden and canShowInterstitial is set first.
    /// </summary>
    public void continueMode()
    {
        SoundManager.instance.clickedSound();
        PlayerPrefs.SetInt(StaticStrings.CONTINUE, 1);
        Services.INSTANCE.unShowBanner();
        Services.INSTANCE.canShowInterstitial = true;
        LoadingScreen.instance.OpenLevel("Play");
    }
    /// <summary>
    /// Same hand-off as continueMode, except that CONTINUE is stored as 0.
    /// </summary>
    public void NewGame()
    {
        SoundManager.instance.clickedSound();
        PlayerPrefs.SetInt(StaticStrings.CONTINUE, 0);
        Services.INSTANCE.unShowBanner();
        Services.INSTANCE.canShowInterstitial = true;
        LoadingScreen.instance.OpenLevel("Play");
    }
    public void Play()
    {
        SoundManager.instance.clickedSound();

        // With CONTINUE at 0 the scene loads at once. Otherwise the call toggles the dialog that
        // offers continueMode or NewGame.
        if (PlayerPrefs.GetInt(StaticStrings.CONTINUE,0) == 0)
        {
            Services.INSTANCE.unShowBanner();
            Services.INSTANCE.canShowInterstitial = true;
            LoadingScreen.instance.OpenLevel("Play");
        }
        else
        {
            playMode = !playMode;
            if (playMode)
            {
                blackBackGround.SetActive(true);
                // The scale tween runs from 0 to 1 with ignoretimescale, so it animates even at a
                // zero time scale; the backdrop alpha runs from 0 to 0.588 over the same time.
                iTween.ValueTo(continueModeDialog, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                    continueModeDialog.transform.localScale = (float)s * Vector3.one;
                })));
                iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.588f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                    blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
                })));
            }
            else
            {
                iTween.ValueTo(continueModeDialog, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                    continueModeDialog.transform.localScale = (float)s * Vector3.one;
                })));
                iTween.ValueTo(gameObject, iTween.Hash("from", 0.588f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                    blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
                })));
                // Deactivation waits timeFade plus 0.1 seconds so the fade-out tween finishes
                // first; switching the backdrop off at once would cut the fade short.
                Invoke("DisableBlackBackGround", StaticStrings.timeFade + 0.1f);
            }
        }
        
    }
    void DisableBlackBackGround()
    {
        blackBackGround.SetActive(false);
    }

    public void Rate()
    {
        SoundManager.instance.clickedSound();
        // Opens a fixed store URI for this app through the platform's URL handler.
        Application.OpenURL("market://details?id=breakout.brick.breaker.classic");
    }
    public void MoreGame()
    {
        SoundManager.instance.clickedSound();
        Services.INSTANCE.MoreGame();
    }
    public void ShowAchievement()
    {
        SoundManager.instance.clickedSound();
        Services.INSTANCE.showAchievement();
    }
    public void ShowLeaderboard()
    {
        SoundManager.instance.clickedSound();
        Services.INSTANCE.showLeaderBoard();
    }

    public void HighScore()
    {
        SoundManager.instance.clickedSound();
        // Follows the same open/close pattern as Play's dialog branch, but both tweens run on this
        // menu object.
        highScore = !highScore;
        if (highScore)
        {
            blackBackGround.SetActive(true);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                highScoreDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.588f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                highScoreDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.588f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
            Invoke("DisableBlackBackGround", StaticStrings.timeFade + 0.1f);
        }
    }
    //----------Helpppppp
    public void Help()
    {
        SoundManager.instance.clickedSound();
        help = !help;
        if (help)
        {
            blackBackGround.SetActive(true);
            // The banner stays hidden while help is open and is shown again on close.
            Services.INSTANCE.unShowBanner();
            // Help slides in rather than scaling: its localPosition moves from (-780, 0) to the
            // origin over timeFade.
            iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(-780, 0f), "to", Vector2.zero, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                helpDialog.transform.localPosition = (Vector2)s;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.588f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
        }
        else
        {
            // Resets the help pages to the first page and the label to "Next" before sliding out,
            // so reopening always starts on page one.
            backHelp();
            iTween.ValueTo(gameObject, iTween.Hash("from", Vector2.zero, "to", new Vector2(-780f, 0f), "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                helpDialog.transform.localPosition = (Vector2)s;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.588f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
            Invoke("DisableBlackBackGround", StaticStrings.timeFade + 0.1f);
            Services.INSTANCE.ShowBanner();
        }
    }

    public void NextBackHelp()
    {
        SoundManager.instance.clickedSound();
        // The button label doubles as the page state, with "Next" meaning the first page is
        // showing. Any other text takes the back path.
        if (nextBack.text == "Next")
        {
            nextHelp();
        }
        else
        {
            backHelp();
        }
    }
    void nextHelp()
    {
        // The checks let the help buttons run even when the animator or the label is not assigned.
        if(helpAnim) helpAnim.Play("HelpPage");
        if (nextBack) nextBack.text = "Back";
    }
    void backHelp()
    {
        if (helpAnim) helpAnim.Play("HelpPageBack");
        if (nextBack) nextBack.text = "Next";
    }
    public void QuitGame()
    {
        SoundManager.instance.clickedSound();
        // Opening only shows the confirmation dialog; the game quits only through Yes.
        exit = !exit;
        if (exit)
        {
            blackBackGround.SetActive(true);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                exitDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.588f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                exitDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.588f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                blackBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
            Invoke("DisableBlackBackGround", StaticStrings.timeFade + 0.1f);
        }
    }
    public void Yes()
    {
        SoundManager.instance.clickedSound();
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }
}
