/*
 * Exercises the Play scene. Tests seed PlayerPrefs and start a game with StartGame or the menu's
 * Play button. They then drive it with touches, mouse events, keys and waits and inspect the game
 * master Gm, the level's brick children, the ball, the paddle, PlayerPrefs and the engine output.
 * Many tests write fields such as score, live or currentLevel directly, then let a short wait run
 * the game's own updates to react. Time.timeScale serves as the pause signal: 0 while paused or
 * after game over, 1 once resumed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : GameTest
{
    [Fact]
    public void StartCountsDownShowsHelpOnceAndTheTable()
    {
        // A single seeded score in slot 0 is expected both as Best and as row #1, with row #2 left
        // as "...".
        PlayerPrefs.SetString("hs_0", "700");
        Start();
        // After three seconds the start flag is set and the help panel shows; one more second
        // clears the flag and the countdown.
        Do("press MainMenu Play", "wait 3");
        Assert.True(Gm.start);
        Assert.True(Open("HelpPanel"));
        Do("wait 1");
        Assert.False(Gm.start || Open("Countdown"));
        Assert.Equal(("700", "700", "..."), (Text("Best"), Text("#1"), Text("#2")));
        Assert.Equal(27, Level.transform.childCount);
        Assert.Equal("1", Text("LevelText"));
        // The left point has both a smaller x and a slightly smaller y. The test therefore fixes
        // only that it sorts before the right point and that swapping the arguments flips the
        // sign, -1 then 1.
        Vector2Comparer order = new Vector2Comparer();
        Vector2 left = new Vector2(1, 2), right = new Vector2(5, 2.000005f);
        Assert.Equal((-1, 1), (order.Compare(left, right), order.Compare(right, left)));
        // Restarting from the pause menu must not bring the help panel back, so it shows once per
        // run.
        Do("key Escape", "press PausedMenu Restart", "press PausedMenu Yes", "wait 1");
        Assert.False(Open("HelpPanel"));
    }

    [Fact]
    public void SoundManagerAndServicesAreMadeFromResourcesWhenAbsent()
    {
        Start();
        // All three service objects are destroyed before Play loads. SoundManager and Services
        // must exist again afterwards, playing the Play theme.
        Object.Destroy(SoundManager.instance.gameObject);
        Object.Destroy(Services.INSTANCE.gameObject);
        Object.Destroy(Android.INSTANCE.gameObject);
        Do("wait 0.1");
        LoadingScreen.instance.OpenLevel("Play");
        Do("wait 0.1");
        Assert.True(SoundManager.instance && Services.INSTANCE);
        Assert.Equal("themePlay", SoundManager.instance.GetComponent<AudioSource>().clip.name);
    }

    [Fact]
    public void ContinuedRunGetsBackScoreLivesLevelBricksAndMultipliers()
    {
        StartGame();
        // State is set directly and three bricks are removed. The wait and Escape then pause the
        // game, which sets the continue flag to 1.
        Gm.score = 4200;
        Gm.live = 3;
        Level.currentLevel = 4;
        Gm.x2 = Gm.x6 = true;
        foreach (string id in new[] { "0", "5", "26" }) Object.Destroy(Level.transform.Find(id).gameObject);
        Do("wait 0.1", "key Escape");
        Assert.Equal(1, PlayerPrefs.GetInt(StaticStrings.CONTINUE));
        // x6 is cleared before the game pauses again (Escape resumes, the next Escape pauses). The
        // restored run has only x2, so the later save is the one read back.
        Gm.x6 = false;
        Do("key Escape", "key Escape", "press PausedMenu MainMenu", "press PausedMenu Yes", "wait 1", "press MainMenu Play", "press MainMenu continueMode", "wait 0.1");
        Assert.Equal((4200L, 3, 4), (Gm.score, Gm.live, Level.currentLevel));
        Assert.Equal(("4200", "Life: 3", "4"), (Text("Score"), Text("Life"), Text("LevelText")));
        // 27 bricks minus the three destroyed leaves 24. Brick names survive the save, so "5" is
        // gone and "6" is still there.
        string[] ids = Level.transform.Cast<Transform>().Select(t => t.name).ToArray();
        Assert.Equal(24, ids.Length);
        Assert.DoesNotContain("5", ids);
        Assert.Contains("6", ids);
        Assert.Equal((true, false, false, false), (Gm.x2, Gm.x4, Gm.x6, Gm.x8));
        Assert.Equal(Color.cyan, Level.x2.color);
    }

    [Fact]
    public void LoadingIsTrueOnlyDuringTheLoadEvenWithTimeStopped()
    {
        StartGame();
        Do("key Escape");
        // The game is paused with timeScale 0, yet OpenLevel must still finish and clear
        // isLoading. An Escape during the load must not open ExitDialog, and exactly one
        // LoadingScreen must remain.
        Assert.Equal(0f, Time.timeScale);
        Do("press PausedMenu MainMenu");
        LoadingScreen.instance.OpenLevel("Menu");
        Assert.True(LoadingScreen.instance.isLoading);
        Do("key Escape");
        Assert.Equal("Menu", Engine.Scene);
        Assert.False(Open("ExitDialog") || LoadingScreen.instance.isLoading);
        Assert.Single(Object.FindObjectsOfType(typeof(LoadingScreen)));
    }

    [Fact]
    public void PaddleFollowsTouchWithinLimitsNarrowerExpandedWiderShrunk()
    {
        StartGame();
        Transform racket = Find<Racket>().transform;
        // A drag to x 500 puts the paddle near 1.09 and the right edge at 720 stops it at 2.05.
        // The limits fit 2.65 minus half the paddle width: 1.75 for the expanded 1.8 width and
        // 2.25 for the shrunk 0.8.
        Do("touch 360 300", "drag 500 300");
        Assert.Equal(1.09f, racket.position.x, 2);
        Do("drag 720 300");
        Assert.Equal(2.05f, racket.position.x, 2);
        Level.Expand();
        Do("drag 0 300");
        Assert.Equal(-1.75f, racket.position.x, 2);
        Assert.Equal(1.8f, racket.GetComponent<Collider2D>().bounds.size.x, 2);
        Level.Shrinks();
        Do("drag 720 300");
        Assert.Equal(2.25f, racket.position.x, 2);
        Assert.Equal(0.8f, racket.GetComponent<Collider2D>().bounds.size.x, 2);
    }

    [Fact]
    public void MouseLaunchesAndMovesThePaddleAndPressesPause()
    {
        StartGame();
        // Mouse down launches the ball, and holding at x 0 moves the paddle to the left limit,
        // -2.05.
        Do("mouse down 360 300");
        Assert.True(Ball.ballInPlay);
        Do("mouse hold 0 300", "mouse up 0 300");
        Assert.Equal(-2.05f, Find<Racket>().transform.position.x, 2);
        // The click lands on the pause control, the same point tapped in the pause test below.
        Do("mouse down 667 1260", "mouse up 667 1260");
        Assert.True(Find<PausedMenu>().isPause);
    }

    [Fact]
    public void BallLaunchedBouncesBreaksBricksAndComesBack()
    {
        StartGame();
        Do("tap 360 300");
        Assert.True(Ball.ballInPlay);
        // Polls every 0.05 s, for at most 4.5 s, until a brick breaks, tracking the ball's peak y.
        // Exactly one brick must go, the peak must fall between 3 and 4.5, and 0.2 s later the
        // ball must be moving down.
        float highest = float.MinValue;
        for (int i = 0; i < 90 && Level.transform.childCount == 27; i++)
        {
            Do("wait 0.05");
            highest = System.Math.Max(Ball.transform.position.y, highest);
        }
        Assert.Equal(26, Level.transform.childCount);
        Assert.InRange(highest, 3, 4.5f);
        Do("wait 0.2");
        Assert.True(Ball.GetComponent<Rigidbody2D>().velocity.y < 0);
    }

    [Fact]
    public void SpaceLaunchesAndPaddleSendsTheBallByWhereItHits()
    {
        StartGame();
        Do("key Space");
        Assert.True(Ball.ballInPlay);
        Rigidbody2D body = Ball.GetComponent<Rigidbody2D>();
        foreach (float offset in new[] { -0.4f, 0.4f })
        {
            // The ball is placed left, then right, of the paddle's centre and sent straight down.
            // After the bounce it must rise, head to the side it hit, and keep its speed of 5.
            Ball.transform.position = new Vector3(offset, -3.5f, 0);
            body.velocity = new Vector2(0, -5);
            Do("wait 0.1");
            Assert.True(body.velocity.y > 0);
            Assert.Equal(System.Math.Sign(offset), System.Math.Sign(body.velocity.x));
            Assert.Equal(5f, body.velocity.magnitude, 2);
        }
    }

    [Fact]
    public void LastBrickBringsNextLevelAndItsAchievementEveryFifthLevel()
    {
        StartGame();
        // At level 5, clearing every brick moves to level 6 with 27 bricks and unlocks the level-5
        // achievement with a stored flag. From level 1, the next level has 25 bricks and adds no
        // achievement line.
        Level.currentLevel = 5;
        foreach (Transform brick in Level.transform) Object.Destroy(brick.gameObject);
        Do("wait 0.1");
        Assert.Equal(("6", 27), (Text("LevelText"), Level.transform.childCount));
        Assert.True(Sent("android: UnlockAchievementUnity(ACHIEVEMENT_ID_PASSED_LEVEL_5)"));
        Assert.Equal(1, PlayerPrefs.GetInt("ACHIEVEMENT_ID_PASSED_LEVEL_5"));
        Assert.NotNull(GameObject.Find("levelCompleted_Audio"));
        Level.currentLevel = 1;
        foreach (Transform brick in Level.transform) Object.Destroy(brick.gameObject);
        Do("wait 0.1");
        Assert.Equal(("2", 25), (Text("LevelText"), Level.transform.childCount));
        Assert.Single(Engine.Output, l => l.Contains("PASSED_LEVEL"));
    }

    [Fact]
    public void LostBallCostsALifeAndGoesBackOnThePaddle()
    {
        StartGame();
        Do("tap 360 300");
        // A ball at y -6 counts as lost. Lives drop from 5 to 4, and the ball goes back under the
        // paddle at (0, -3.7) without being in play.
        Ball.transform.position = new Vector3(0, -6, 0);
        Do("wait 0.1");
        Assert.Equal((4, "Life: 4"), (Gm.live, Text("Life")));
        Assert.False(Ball.ballInPlay);
        Assert.Equal(Find<Racket>().transform, Ball.transform.parent);
        Assert.Equal(new Vector3(0, -3.7f, 0), Ball.transform.position);
    }

    [Fact]
    public void GameOverUpdatesTableLeaderboardsAndStopsTime()
    {
        StartGame();
        // With no lives left, losing the ball ends the game. The two Escapes pause and resume
        // before the tap launches.
        Gm.live = 0;
        Gm.AddScore(900, Vector3.zero);
        Level.currentLevel = 3;
        Do("key Escape", "key Escape", "tap 360 300");
        Ball.transform.position = new Vector3(0, -6, 0);
        Do("wait 0.5");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Open("GameOverPanel") && Open("RateDialog"));
        Assert.Equal("900", Text("#1"));
        // The 900 is stored in slot hs_9 yet shows as row #1, so storage slot and display order
        // differ. It also becomes the best score, with top level 3.
        Assert.Equal(("900", "900", 3), (PlayerPrefs.GetString("hs_9"), PlayerPrefs.GetString(StaticStrings.BESTSCORE), PlayerPrefs.GetInt(StaticStrings.TOPLEVEL)));
        Assert.Equal(0, PlayerPrefs.GetInt(StaticStrings.CONTINUE));
        // Each expected platform call doubles as its assertion message, naming the one that is
        // missing.
        foreach (string call in new[] { "AddScoreFromUnity_ex(900, LEADERBOARD_ID_BEST_SCORE)", "AddScoreFromUnity_ex(3, LEADERBOARD_ID_TOP_LEVEL_PASSED)", "showads()", "showInterstitial()" })
            Assert.True(Sent("android: " + call), call);
        // RateLater leaves only the high-score dialog, and time stays stopped. RestartGameOver
        // then resets lives to 5, score to 0 and rebuilds 27 bricks.
        Do("press GameMaster RateLater", "wait 0.5");
        Assert.True(Open("PauseHighScoreDialog") && !Open("RateDialog"));
        Assert.Equal(0f, Time.timeScale);
        Do("press PausedMenu RestartGameOver", "wait 0.1");
        Assert.Equal((5, 0L, 27), (Gm.live, Gm.score, Level.transform.childCount));
    }

    [Fact]
    public void RunBelowTheTableShowsNoGameOverPanelAndRatePromptStopsAfterRating()
    {
        // The table is full with 1000 to 1009, so 999 does not qualify: no game-over panel appears
        // and hs_0 is unchanged. RATED is set, so no rate dialog appears either.
        for (int i = 0; i < 10; i++) PlayerPrefs.SetString("hs_" + i, "" + (1000 + i));
        PlayerPrefs.SetInt(StaticStrings.RATED, 1);
        StartGame();
        Gm.live = 0;
        Gm.score = 999;
        Gm.saveScore();
        Do("wait 0.5");
        Assert.False(Open("GameOverPanel") || Open("RateDialog"));
        Assert.True(Open("BackPanel") && Open("PauseHighScoreDialog"));
        Assert.Equal("1000", PlayerPrefs.GetString("hs_0"));
        Do("press PausedMenu MenuGameOver", "wait 0.1");
        Assert.Equal("Menu", Engine.Scene);
    }

    [Fact]
    public void RateNowOpensTheMarketAndEndsThePrompt()
    {
        StartGame();
        // saveScore on a fresh game opens RateDialog. Ratenow must open the market page, store
        // RATED and close the dialog.
        Gm.saveScore();
        Do("wait 0.5", "press GameMaster Ratenow", "wait 0.5");
        Assert.True(Sent("open url: market://details?id=YOUR_PACKAGE_NAME"));
        Assert.True(PlayerPrefs.HasKey(StaticStrings.RATED));
        Assert.False(Open("RateDialog"));
    }

    [Fact]
    public void PauseByButtonEscapeOrBackgroundSavesAndResumes()
    {
        StartGame();
        // Tapping the pause control stops time and saves the brick layout under "blocks", and
        // Escape resumes. Going to the background pauses; after returning, the Pause button
        // resumes.
        Do("tap 667 1260", "wait 0.5");
        Assert.True(Open("PauseDialog"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(PlayerPrefs.HasKey("blocks"));
        Do("key Escape", "wait 0.5");
        Assert.False(Open("PauseDialog") || Open("BlackBackground"));
        Assert.Equal(1f, Time.timeScale);
        Do("background");
        Assert.True(Find<PausedMenu>().isPause);
        Do("foreground", "press PausedMenu Pause");
        Assert.False(Find<PausedMenu>().isPause);
    }

    [Fact]
    public void PauseMenuConfirmsRestartOrMenuAndHighScores()
    {
        StartGame();
        Do("key Escape", "press PausedMenu HighScore", "wait 0.5");
        Assert.True(Open("PauseHighScoreDialog"));
        // This Escape closes only the high-score dialog, and time stays at 0. Restart then opens
        // ConfirmDialog captioned Restart, and BackConfirm closes it without leaving Play.
        Do("key Escape");
        Assert.Equal(0f, Time.timeScale);
        Do("press PausedMenu Restart", "wait 0.5");
        Assert.False(Open("PauseHighScoreDialog"));
        Assert.True(Open("ConfirmDialog"));
        Assert.Equal("Restart", Text("Text"));
        Do("key Escape", "wait 0.5");
        Assert.False(Open("ConfirmDialog"));
        Do("press PausedMenu MainMenu", "wait 0.5", "press PausedMenu BackConfirm", "wait 0.5");
        Assert.False(Open("ConfirmDialog"));
        Assert.Equal("Play", Engine.Scene);
        // Confirming Restart and waiting out the countdown must leave time running, the continue
        // flag at 0 and the game unpaused.
        Do("press PausedMenu Restart", "press PausedMenu Yes", "wait 4");
        Assert.Equal(("Play", 1f, 0), (Engine.Scene, Time.timeScale, PlayerPrefs.GetInt(StaticStrings.CONTINUE)));
        Assert.False(Find<PausedMenu>().isPause);
    }

    [Fact]
    public void ScorePopupShowsTheAddedPointsAtThePlace()
    {
        StartGame();
        Gm.x4 = true;
        // With x4 active, -50 is shown as -200 at the given position, and the score still reads 0
        // afterwards. The popup is gone after 1.1 s.
        Gm.AddScore(-50, new Vector3(1, 2, 0));
        AddScoreTextEffect popup = Find<AddScoreTextEffect>();
        Assert.Equal(("-200", new Vector3(1, 2, 0)), (popup.score.text, popup.transform.position));
        Assert.Equal((0L, "0"), (Gm.score, Text("Score")));
        Do("wait 1.1");
        Assert.Null(Find<AddScoreTextEffect>());
    }

    [Fact]
    public void ToastShowsItsTextForThreeSecondsOneAtATime()
    {
        Start();
        // Two toasts are requested back to back, but only one ToastText exists, showing the first
        // text, and none is left after 3.1 s.
        Services.INSTANCE.ShowToastIOSAndAndroid("Hello");
        Services.INSTANCE.ShowToastIOSAndAndroid("Again");
        ToastText toast = Find<ToastText>();
        Assert.Equal("Hello", toast.textContent.text);
        Assert.Single(Object.FindObjectsOfType(typeof(ToastText)));
        Do("wait 3.1");
        Assert.Null(Find<ToastText>());
    }
}
