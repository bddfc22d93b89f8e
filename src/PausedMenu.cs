/*
 * Runs the in-game pause flow. Toggling pause saves game data, freezes Time.timeScale, and fades a
 * pause dialog and a dark backdrop in, with the reverse on resume. From the pause dialog, the
 * restart and menu buttons slide it aside and scale in a shared confirmation dialog whose Yes
 * label records the chosen action; Yes reads that label to pick the scene to load. Escape and app
 * backgrounding feed into the same toggles, and every tween ignores the time scale so it animates
 * while the game is frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PausedMenu : MonoBehaviour
{
    /// <summary>
    /// backBackGround is activated on pause and switched off after the resume fade.
    /// </summary>
    [Header("UI")]
    public GameObject backBackGround;
    public GameObject pauseDialog, confirmDialog, highScoreDialog;
    /// <summary>
    /// isPause tracks the pause dialog, menuShow the confirmation dialog and highScoreShow the
    /// high-score dialog; Update reads the last two to decide what Escape closes.
    /// </summary>
    [HideInInspector]
    public bool isPause, menuShow, highScoreShow;
    void Update()
    {
        // Escape closes the topmost panel first, high scores and then the confirmation, and only
        // after that toggles pause itself.
        if (Input.GetKeyDown(KeyCode.Escape)&&!LoadingScreen.instance.isLoading)
        {
            if (highScoreShow)
                HighScore();
            else if (menuShow)
                BackConfirm();
            else
                Pause();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Auto-pauses only when the app is being paused, no load is running, the game is not over,
        // it is not already paused and GameMaster.start is false. Without the isPause check, a
        // second background event would toggle the dialog closed again.
        if (pauseStatus && !LoadingScreen.instance.isLoading && !GameMaster.Instance.haveGameOver && !isPause && !GameMaster.Instance.start)
        {
            Pause();
        }
    }
    public void Pause()
    {
        SoundManager.instance.clickedSound();

        // Data is saved before the toggle, on both opening and closing.
        GameMaster.Instance.saveData();
        isPause = !isPause;
        if (isPause)
        {
            Services.INSTANCE.ShowBanner();
            // A time scale of 0 freezes gameplay; the tweens below set ignoretimescale so the
            // dialog still animates.
            Time.timeScale = 0f;
            backBackGround.SetActive(true);
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                pauseDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.588f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                backBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
        }
        else
        {
            Time.timeScale = 1f;
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                pauseDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", 0.588f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(a => {
                backBackGround.GetComponent<Image>().color = new Color(0f, 0f, 0f, (float)a);
            })));
            // Invoke runs on scaled time, and timeScale is back at 1 by this point, so the
            // backdrop goes off after timeFade plus 0.1 seconds.
            Invoke("DisableBlackBackGround", StaticStrings.timeFade + 0.1f);
            Services.INSTANCE.unShowBanner();
        }
    }
    void DisableBlackBackGround()
    {
        backBackGround.SetActive(false);
    }
    public void Restart()
    {
        SoundManager.instance.clickedSound();
        menuShow = true;
        // The Yes label is the only record of the pending action, and Yes compares it against
        // "Restart", so the two strings must match.
        confirmDialog.transform.Find("Yes").Find("Text").GetComponent<Text>().text = "Restart";
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
            confirmDialog.transform.localScale = (float)s * Vector3.one;
        })));
        // The pause dialog slides from the origin to (-720, 0) while the confirmation scales in.
        iTween.ValueTo(gameObject, iTween.Hash("from", Vector2.zero, "to", new Vector2(-720f, 0f), "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(p => {
            pauseDialog.transform.localPosition = (Vector2)p;
        })));
    }
    public void MainMenu()
    {
        SoundManager.instance.clickedSound();
        menuShow = true;
        confirmDialog.transform.Find("Yes").Find("Text").GetComponent<Text>().text = "Menu";
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
            confirmDialog.transform.localScale = (float)s * Vector3.one;
        })));
        iTween.ValueTo(gameObject, iTween.Hash("from", Vector2.zero, "to", new Vector2(-720f, 0f), "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(p => {
            pauseDialog.transform.localPosition = (Vector2)p;
        })));
    }
    public void BackConfirm()
    {
        SoundManager.instance.clickedSound();
        // Reverses Restart or MainMenu: the confirmation scales out and the pause dialog slides
        // back to the origin, while the game stays paused.
        menuShow = false;
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
            confirmDialog.transform.localScale = (float)s * Vector3.one;
        })));
        iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(-720f, 0f), "to", Vector2.zero, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(p => {
            pauseDialog.transform.localPosition = (Vector2)p;
        })));
    }

    public void Yes()
    {
        SoundManager.instance.clickedSound();
        // A label other than "Restart" or "Menu" loads nothing, but the banner is still hidden
        // below.
        if (confirmDialog.transform.Find("Yes").Find("Text").GetComponent<Text>().text == "Restart")
        {
            // CONTINUE is stored as 0 before reloading, the same value NewGame writes on the main
            // menu.
            PlayerPrefs.SetInt(StaticStrings.CONTINUE, 0);
            Services.INSTANCE.canShowInterstitial = true;
            LoadingScreen.instance.OpenLevel("Play");
        }
        else if (confirmDialog.transform.Find("Yes").Find("Text").GetComponent<Text>().text == "Menu")
        {
            Services.INSTANCE.canShowInterstitial = true;
            LoadingScreen.instance.OpenLevel("Menu");
        }

        if (Services.INSTANCE != null)
        {
            Services.INSTANCE.unShowBanner();
        }
    }
    /// <summary>
    /// Game-over variant with no click sound and canShowInterstitial left unchanged; it still
    /// resets CONTINUE to 0 before reloading Play.
    /// </summary>
    public void RestartGameOver()
    {
        if (Services.INSTANCE != null)
        {
            Services.INSTANCE.unShowBanner();
        }
        PlayerPrefs.SetInt(StaticStrings.CONTINUE, 0);
        LoadingScreen.instance.OpenLevel("Play");
    }
    /// <summary>
    /// Loads the menu scene without touching the banner or canShowInterstitial.
    /// </summary>
    public void MenuGameOver()
    {
        LoadingScreen.instance.OpenLevel("Menu");

    }

    //------------------- HighScore
    public void HighScore()
    {
        SoundManager.instance.clickedSound();
        // Opening slides the pause dialog aside to (-720, 0) and scales the high-score dialog in.
        // Closing reverses both and leaves timeScale as it is.
        highScoreShow = !highScoreShow;
        if (highScoreShow)
        {
            // Opening high scores keeps time stopped, as under the pause and game-over panels.
            Time.timeScale = 0f;
            iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 1f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                highScoreDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", Vector2.zero, "to", new Vector2(-720f, 0f), "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(p => {
                pauseDialog.transform.localPosition = (Vector2)p;
            })));
        }
        else
        {
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(s => {
                highScoreDialog.transform.localScale = (float)s * Vector3.one;
            })));
            iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(-720f, 0f), "to", Vector2.zero, "time", StaticStrings.timeFade, "ignoretimescale", true, "onupdate", (System.Action<object>)(p => {
                pauseDialog.transform.localPosition = (Vector2)p;
            })));
        }
    }
}
