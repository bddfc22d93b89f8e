/*
 * Exercises the main menu scene through the shared GameTest harness. Each test seeds PlayerPrefs,
 * calls Start, then drives the scene with scripted presses, keys and waits through Do. It then
 * checks which dialogs are open, saved preferences, sprite names and the lines recorded in the
 * engine output. Preferences the menu reads at startup must be set before Start. The continue flag
 * is read on a later press, so it can be set after Start. MenuScores collects the high-score
 * dialog's ten rows so a test can compare the whole table at once.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Finds the rows named "1" to "10" under HighScoreDialog and returns each row's Score text in
    /// that order, so index 0 holds row 1.
    /// </summary>
    static string[] MenuScores()
    {
        Transform dialog = Named("HighScoreDialog").transform;
        return Enumerable.Range(1, 10).Select(i => dialog.Find("" + i).Find("Score").GetComponent<Text>().text).ToArray();
    }

    [Fact]
    public void MenuOpensWithScoresBestFirstLeaderboardsAndMusic()
    {
        // Scores are seeded out of order, in slots 2 and 7. The expected table lists 1200 before
        // 300 and fills the other eight rows with "...", so the display is sorted best first
        // whatever the slot.
        PlayerPrefs.SetString("hs_2", "300");
        PlayerPrefs.SetString("hs_7", "1200");
        PlayerPrefs.SetString("bestScore", "1200");
        PlayerPrefs.SetInt("topLevel", 4);
        Start();
        Assert.Equal(new[] { "1200", "300", "...", "...", "...", "...", "...", "...", "...", "..." }, MenuScores());
        Assert.True(Sent("android: checkpdate()"));
        Assert.True(Sent("android: AddScoreFromUnity_ex(4, LEADERBOARD_ID_TOP_LEVEL_PASSED)"));
        Assert.True(Sent("android: AddScoreFromUnity_ex(1200, LEADERBOARD_ID_BEST_SCORE)"));
        // No banner is expected on the first menu visit; the next test expects one only after
        // returning from Play.
        Assert.False(Sent("android: showads()"));
        AudioSource music = SoundManager.instance.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("themeMenu", music.clip.name);
    }

    [Fact]
    public void OfflineMenuSkipsUpdateCheckAndBannerShowsFromSecondVisit()
    {
        // With the online query answering false, no update check is expected, either at first
        // start or after coming back from Play.
        AndroidJavaClass.Answers["isOnlineUnity"] = false;
        Start();
        Assert.False(Sent("android: checkpdate()"));
        Do("press MainMenu Play", "wait 4", "key Escape", "press PausedMenu MainMenu");
        // Output is cleared right before confirming, so the ads line checked next can only come
        // from the return to the menu.
        Engine.Output.Clear();
        Do("press PausedMenu Yes", "wait 1");
        Assert.Equal("Menu", Engine.Scene);
        Assert.Equal("android: showads()", Engine.Output.Last(l => l.Contains("ads")));
        Assert.False(Sent("android: checkpdate()"));
    }

    [Fact]
    public void PlayStartsNewGameOrTogglesContinueDialog()
    {
        Start();
        // The flag is set after Start because the menu reads it when Play is pressed. With it set,
        // Play opens ContinueDialog instead of loading, and a second press closes it along with
        // BlackBackground.
        PlayerPrefs.SetInt(StaticStrings.CONTINUE, 1);
        Do("press MainMenu Play", "wait 0.5");
        Assert.True(Open("ContinueDialog"));
        Do("press MainMenu Play", "wait 0.5");
        Assert.False(Open("ContinueDialog") || Open("BlackBackground"));
        Do("press MainMenu NewGame", "wait 0.1");
        Assert.Equal("Play", Engine.Scene);
        // A new game clears the continue flag and builds a first level of 27 bricks.
        Assert.Equal(0, PlayerPrefs.GetInt(StaticStrings.CONTINUE));
        Assert.Equal(27, Level.transform.childCount);
    }

    [Fact]
    public void HighScoreDialogOpensAndClosesByButtonAndEscape()
    {
        Start();
        Do("press MainMenu HighScore", "wait 0.5");
        Assert.True(Open("HighScoreDialog"));
        Do("press MainMenu HighScore", "wait 0.5");
        Assert.False(Open("HighScoreDialog") || Open("BlackBackground"));
        // Escape closes the dialog just as a second HighScore press does.
        Do("press MainMenu HighScore", "wait 0.5", "key Escape", "wait 0.5");
        Assert.False(Open("HighScoreDialog"));
    }

    [Fact]
    public void HelpPagesAndBannerAndReopensOnPageOne()
    {
        Start();
        Do("press MainMenu Help", "wait 0.5");
        Assert.True(Open("HelpDialog"));
        // Opening help hides the banner, and closing help is expected to request it again.
        Assert.True(Sent("android: unshowads()"));
        // Each NextBackHelp press flips the page animator between HelpPage and HelpPageBack and
        // swaps the caption between Back and Next. After the third press and Escape, the state is
        // expected to read HelpPageBack and Next.
        Animator pages = Find<Animator>();
        Do("press MainMenu NextBackHelp");
        Assert.Equal(("HelpPage", "Back"), (pages.state, Text("NextBack")));
        Do("press MainMenu NextBackHelp");
        Assert.Equal(("HelpPageBack", "Next"), (pages.state, Text("NextBack")));
        Do("press MainMenu NextBackHelp", "key Escape", "wait 0.5");
        Assert.False(Open("HelpDialog"));
        Assert.True(Sent("android: showads()"));
        Assert.Equal(("HelpPageBack", "Next"), (pages.state, Text("NextBack")));
    }

    [Fact]
    public void EscapeClosesOpenDialogFirstThenTogglesQuitAndYesQuits()
    {
        Start();
        // Two dialogs are open when Escape is pressed, and only HighScoreDialog closes, so one
        // Escape closes one dialog and HighScoreDialog goes before HelpDialog.
        Do("press MainMenu HighScore", "press MainMenu Help", "wait 0.5", "key Escape", "wait 0.5");
        Assert.False(Open("HighScoreDialog"));
        Assert.True(Open("HelpDialog"));
        Do("key Escape", "wait 0.5");
        Assert.False(Open("HelpDialog") || Open("ExitDialog"));
        // With no dialog open, Escape toggles ExitDialog open and shut.
        Do("key Escape", "wait 0.5");
        Assert.True(Open("ExitDialog"));
        Do("key Escape", "wait 0.5");
        Assert.False(Open("ExitDialog"));
        // While LoadingScreen reports loading, Escape must not open ExitDialog.
        LoadingScreen.instance.isLoading = true;
        Do("key Escape", "wait 0.5");
        Assert.False(Open("ExitDialog"));
        LoadingScreen.instance.isLoading = false;
        Do("key Escape", "press MainMenu Yes");
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void RateMoreGamesAchievementsAndLeaderboardReachOutside()
    {
        Start();
        Do("press MainMenu Rate", "press MainMenu MoreGame", "press MainMenu ShowAchievement", "press MainMenu ShowLeaderboard");
        Assert.True(Sent("open url: market://details?id=breakout.brick.breaker.classic"));
        Assert.True(Sent("open url: http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID"));
        Assert.True(Sent("android: showAchievementUnity()"));
        Assert.True(Sent("android: ShowLeaderBoardAll()"));
        // Offline, each of the two buttons yields one toast instead of a platform call. Log lines
        // are filtered out so exactly those two lines are compared.
        AndroidJavaClass.Answers["isOnlineUnity"] = false;
        Engine.Output.Clear();
        Do("press MainMenu ShowAchievement", "press MainMenu ShowLeaderboard");
        Assert.Equal(new[] { "android: ShowToastText(You are offline!)", "android: ShowToastText(You are offline!)" }, Engine.Output.Where(l => !l.StartsWith("log:")));
    }

    [Fact]
    public void SettingsTogglesSaveTheirStateAndSprites()
    {
        Start();
        // Before any toggle the sleep timeout is the system setting. Turning WakeUp on stores 1
        // and switches it to NeverSleep.
        Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
        // Each toggle is pressed once from its default. Music, Sound, Shake and Vibration go from
        // on to off and store 0; WakeUp goes from off to on.
        foreach (string name in new[] { "Music", "Sound", "WakeUp", "Shake", "Vibration" }) Do("press " + name + " ChangeStatus");
        Assert.Equal((0f, 0f), (PlayerPrefs.GetFloat(StaticStrings.MUSIC), PlayerPrefs.GetFloat(StaticStrings.SOUND)));
        Assert.Equal((1, 0, 0), (PlayerPrefs.GetInt(StaticStrings.WAKEUP), PlayerPrefs.GetInt(StaticStrings.SHAKE), PlayerPrefs.GetInt(StaticStrings.VIBRATION)));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.All(new[] { "Music", "Sound", "Shake", "Vibration" }, n => Assert.Equal("off", Named(n).GetComponent<Image>().sprite.name));
        Assert.Equal("on", Named("WakeUp").GetComponent<Image>().sprite.name);
        // Mute sets both volumes to 0. A second press restores them to 1 and leaves the sprite on.
        Do("press Mute ChangeStatus");
        Assert.Equal((0f, 0f), (SoundManager.instance.volumeMusic, SoundManager.instance.volumeSound));
        Do("press Mute ChangeStatus");
        Assert.Equal((1f, 1f), (SoundManager.instance.volumeMusic, SoundManager.instance.volumeSound));
        Assert.Equal("on", Named("Mute").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void SettingsDefaultsAndSavedStateAreReadAtStart()
    {
        // Only WAKEUP, SHAKE and MUSIC are stored. Sound, Vibration and Mute stay unset, yet their
        // expected sprites are on, so a missing key reads as on for them.
        PlayerPrefs.SetInt(StaticStrings.WAKEUP, 1);
        PlayerPrefs.SetInt(StaticStrings.SHAKE, 0);
        PlayerPrefs.SetFloat(StaticStrings.MUSIC, 0);
        Start();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        string[] sprites = new[] { "Music", "Sound", "WakeUp", "Shake", "Vibration", "Mute" }.Select(n => Named(n).GetComponent<Image>().sprite.name).ToArray();
        Assert.Equal(new[] { "off", "on", "on", "off", "on", "on" }, sprites);
    }

    [Fact]
    public void ScreenIsLoggedOneSecondAfterStart()
    {
        Start();
        // The screen-log call must not appear by 0.9 seconds and must appear by 1.1 seconds.
        Do("wait 0.9");
        Assert.False(Sent("android: AddOncreat(Menu)"));
        Do("wait 0.2");
        Assert.True(Sent("android: AddOncreat(Menu)"));
    }
}
