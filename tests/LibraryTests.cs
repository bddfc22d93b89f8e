/*
 * Checks the game's support classes against the engine imitation: SoundManager music and sounds,
 * the time gate of PlaySoundDestroy, the iTweenCallMethod helpers reaching their targets, Services
 * calls arriving as printed Android lines, and server time fetched from a local HTTP listener when
 * focus comes. Each test starts the program, advances time with wait commands through Do, and
 * reads components, found object names or Engine.Output.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LibraryTests : GameTest
{

    [Fact]
    public void SoundManagerPlaysMusicAndSounds()
    {
        Start();
        SoundManager sm = SoundManager.instance;
        AudioClip brick = sm.brickSound;
        sm.PlayClip(sm.themeMusicPlay);
        AudioSource music = sm.GetComponent<AudioSource>();
        Assert.Equal(("themePlay", true, true), (music.clip.name, music.isPlaying, music.loop));
        // Playing one clip twice through PlaySound leaves a single source for it, while
        // PlaySoundUnlimit below adds one per call.
        sm.PlaySound(brick, 1);
        sm.PlaySound(brick, 1);
        Assert.Single(sm.GetComponentsInChildren<AudioSource>(), a => a.clip == brick);
        sm.PlaySoundUnlimit(sm.itemSound, 1);
        sm.PlaySoundUnlimit(sm.itemSound, 1);
        Assert.Equal(2, sm.GetComponentsInChildren<AudioSource>().Count(a => a.clip == sm.itemSound));
        // The test expects brick_Audio gone within 0.5 s, while this sound, given 1 as its last
        // argument, lasts past 0.5 s and is gone by 1.1 s.
        sm.PlaySound(sm.stickSound, 0.5f, 1f);
        Do("wait 0.5");
        Assert.Null(GameObject.Find("brick_Audio"));
        Assert.NotNull(GameObject.Find("stick_Audio"));
        Do("wait 0.6");
        Assert.Null(GameObject.Find("stick_Audio"));
        sm.StopAllMusic();
        Assert.False(music.isPlaying);
        sm.clickedSound();
        Assert.NotNull(GameObject.Find("click_Audio"));
    }

    [Fact]
    public void PlaySoundDestroyIgnoresCallsWithinATenthOfASecond()
    {
        Start();
        SoundManager sm = SoundManager.instance;
        // Lets 0.2 s pass before the first call, more than the 0.1 s gate.
        Do("wait 0.2");
        sm.PlaySoundDestroy(sm.brickSound, 1);
        // Made in the same frame as the first, so it is ignored.
        sm.PlaySoundDestroy(sm.brickSound, 1);
        Assert.Single(sm.GetComponentsInChildren<AudioSource>(), a => a.clip == sm.brickSound);
        // 0.15 s later the gate is open again and a second source appears.
        Do("wait 0.15");
        sm.PlaySoundDestroy(sm.brickSound, 1);
        Assert.Equal(2, sm.GetComponentsInChildren<AudioSource>().Count(a => a.clip == sm.brickSound));
    }

    [Fact]
    public void TweensReachTheirTargets()
    {
        Start();
        GameObject sprite = new GameObject("Sprite");
        sprite.AddComponent<SpriteRenderer>();
        GameObject ui = new GameObject("Ui", typeof(RectTransform));
        GameObject canvas = new GameObject("Canvas");
        CanvasRenderer canvasRenderer = canvas.AddComponent<CanvasRenderer>();
        // With a 0.2 s delay and 0.5 s duration, the sprite is only 0.3 s into its tween at the
        // 0.5 s check and done by 0.8 s.
        iTweenCallMethod.Move(sprite, Vector2.zero, new Vector2(2, 3), 0.5f, 0.2f, false, iTween.EaseType.linear, "move", iTween.LoopType.none);
        iTweenCallMethod.Move(ui, Vector2.zero, new Vector2(40, 50), 0.5f, 0, true, iTween.EaseType.linear, "ui", iTween.LoopType.none);
        iTweenCallMethod.Scale(ui, Vector2.zero, new Vector2(2, 2), 0.5f, 0, false, iTween.EaseType.linear, "scale", iTween.LoopType.none);
        iTweenCallMethod.Color(sprite, Color.white, Color.cyan, 0.5f, 0, false, iTween.EaseType.linear, "color", iTween.LoopType.none);
        iTweenCallMethod.Alpha(canvas, 1, 0.25f, 0.5f, 0, false, iTween.EaseType.linear, "alpha", iTween.LoopType.none);
        iTweenCallMethod.Rotation(canvas, Vector3.zero, new Vector3(0, 0, 90), 0.5f, 0, false, iTween.EaseType.linear, "rotation", iTween.LoopType.none);
        Do("wait 0.5");
        Assert.NotEqual(new Vector3(2, 3, 0), sprite.transform.position);
        Do("wait 0.3");
        Assert.Equal(new Vector3(2, 3, 0), sprite.transform.position);
        // The UI tween moves the RectTransform's anchoredPosition, not the transform position.
        Assert.Equal(new Vector2(40, 50), ui.GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal(new Vector3(2, 2, 0), ui.transform.localScale);
        Assert.Equal(Color.cyan, sprite.GetComponent<SpriteRenderer>().color);
        // The alpha tween from 1 to 0.25 leaves the white channels untouched.
        Assert.Equal(new Color(1, 1, 1, 0.25f), canvasRenderer.color);
        Assert.Equal(90f, canvas.transform.eulerAngles.z, 2);
    }

    [Fact]
    public void ServicesReachTheNativeSide()
    {
        Start();
        // Drops startup output so only the Services calls below are compared.
        Engine.Output.Clear();
        Services s = Services.INSTANCE;
        s.AddScore(120, "board");
        // 5000000000 is above int.MaxValue, 2147483647, so the expected line shows the long
        // reaches the native call whole.
        s.AddScore_Ex(5000000000L, "board");
        s.GA_GetEvent("Play");
        s.ShowToast("hi");
        s.RateButton();
        s.ShowBanner();
        s.ShowInterstitial();
        s.unShowBanner();
        // With canAds false, ShowBanner and ShowInterstitial add no line, which is why the
        // expected list ends at unshowads.
        s.canAds = false;
        s.ShowBanner();
        s.ShowInterstitial();
        // Log lines are filtered out because only the android lines are checked.
        Assert.Equal(new[]
        {
            "android: AddScoreFromUnity(120, board)", "android: AddScoreFromUnity_ex(5000000000, board)",
            "android: Getvent(Play, Play, Play)", "android: ShowToastText(hi)", "android: rate()",
            "android: showads()", "android: showInterstitial()", "android: unshowads()",
        }, Engine.Output.Where(l => !l.StartsWith("log:")));
    }

    [Fact]
    public void ServerTimeIsFetchedOnFocusAndUnsetWhenFocusIsLost()
    {
        using System.Net.HttpListener server = new System.Net.HttpListener();
        // Next excludes its upper bound, so the port is 20000 to 39999; a random one makes a port
        // already in use less likely.
        int port = new System.Random().Next(20000, 40000);
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // Answers a single request with an XML body that holds status OK and a timestamp.
        server.BeginGetContext(r =>
        {
            System.Net.HttpListenerContext c = server.EndGetContext(r);
            byte[] body = System.Text.Encoding.UTF8.GetBytes("<result><status>OK</status><timestamp>1765584000</timestamp></result>");
            c.Response.OutputStream.Write(body);
            c.Response.Close();
        }, null);
        // Set just before Start and cleared just after, so only this start sees the local server
        // and the variable does not stay set for other tests in the process.
        System.Environment.SetEnvironmentVariable("EZ_TIME_URL", $"http://127.0.0.1:{port}/time");
        Start();
        System.Environment.SetEnvironmentVariable("EZ_TIME_URL", null);
        // Up to 100 rounds of 20 ms of real sleep plus 0.02 s of game time give the request about
        // two seconds to finish.
        for (int i = 0; i < 100 && !Sent("log: EZ_Time.GetServerTime completed."); i++)
        {
            System.Threading.Thread.Sleep(20);
            Do("wait 0.02");
        }
        Assert.True(EZ_TimeInitialize.isInitialized);
        Assert.True(Sent("log: EZ_Time: server time 2025-12-13 00:00:00Z"));
        // Losing focus must reset the initialized flag.
        Do("unfocus");
        Assert.False(EZ_TimeInitialize.isInitialized);
    }
}
