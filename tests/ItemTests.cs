/*
 * Checks falling items: that a broken brick drops the kind the GameMaster rates allow, that
 * catching each kind changes score, lives, multipliers, balls or the paddle, that timed effects
 * end, and that score achievements reach the Android side once. Each test starts a game with
 * StartGame and drives it with host commands through Do. Catch spawns an item just above the
 * paddle and waits for the catch. BreakBrick destroys the level's first child and reports the drop
 * that was not seen before.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    /// <summary>
    /// Items BreakBrick has already reported, so an earlier drop still falling is not taken for the
    /// new one; being static, it is cleared by the test that uses it.
    /// </summary>
    static readonly HashSet<AddScoreItem> seen = new HashSet<AddScoreItem>();

    /// <summary>Breaks one brick and gives the type of the item it dropped, or null.</summary>
    static string BreakBrick()
    {
        // The level's first child is taken as a brick, and the 0.05 s wait gives the game time to
        // spawn any drop.
        Object.Destroy(Level.transform.Cast<Transform>().First().gameObject);
        Do("wait 0.05");
        // seen.Add is true only for an item not yet in the set, so FirstOrDefault returns the
        // first new item and records it, or null when nothing new fell.
        AddScoreItem drop = (Object.FindObjectsOfType(typeof(AddScoreItem)) as AddScoreItem[]).FirstOrDefault(seen.Add);
        return drop?.type;
    }

    /// <summary>
    /// The four drop chances as percentages, in the order score item, power item, multiplier, extra
    /// life, as the assertions that follow show.
    /// </summary>
    static void Rates(int score, int power, int plus, int life) =>
        (Gm.percentGetItemsScore, Gm.percentGetItems, Gm.percentGetItemsPlus, Gm.percentGetItemsAddLife) = (score, power, plus, life);

    [Fact]
    public void BrokenBricksPlayTheirSoundAndDropItemsByTheRates()
    {
        StartGame();
        seen.Clear();
        // With every rate at 100 the test expects the score item, so it takes precedence; each
        // later step zeroes one more rate to reach the next kind.
        Rates(100, 100, 100, 100);
        Assert.Equal("score", BreakBrick());
        Assert.NotNull(GameObject.Find("brick_Audio"));
        Rates(0, 100, 100, 100);
        Assert.Contains(BreakBrick(), new[] { "diamond", "ballsplite", "shoot", "stock", "ballpower", "reducesspeed", "increasesspeed", "expands", "shrinks", "sticks" });
        Rates(0, 0, 100, 100);
        Assert.Contains(BreakBrick(), new[] { "2x", "4x", "6x", "8x" });
        Rates(0, 0, 0, 100);
        Assert.Equal("extralife", BreakBrick());
        Rates(0, 0, 0, 0);
        Assert.Null(BreakBrick());
        // After a diamond is caught, the test expects a score drop with a positive score even
        // though every rate is zero.
        Catch("diamond");
        Assert.Equal("score", BreakBrick());
        Assert.True(seen.Last().score > 0);
    }

    [Fact]
    public void CaughtItemsScoreAndAddLives()
    {
        StartGame();
        Catch("score");
        Assert.Equal((500L, "500"), (Gm.score, Text("Score")));
        Assert.NotNull(GameObject.Find("item_Audio"));
        // 500 minus 800 would be -300, but the test expects 0, so the score stops at zero.
        Catch("score", -800);
        Assert.Equal(0L, Gm.score);
        Assert.NotNull(GameObject.Find("itemBad_Audio"));
        Catch("extralife");
        // Six is one more than the five lives a new game has.
        Assert.Equal((6, "Life: 6"), (Gm.live, Text("Life")));
        Assert.Empty(Object.FindObjectsOfType(typeof(AddScoreItem)));
    }

    [Fact]
    public void LowerMultiplierIsIgnoredWhileAHigherRunsAndOnlyTheHighestCounts()
    {
        StartGame();
        Catch("4x");
        Catch("2x");
        // The 2x caught while 4x runs leaves 2x off.
        Assert.Equal((false, true), (Gm.x2, Gm.x4));
        Assert.Equal(Color.cyan, Level.x4.color);
        Catch("8x");
        Catch("6x");
        Assert.Equal((true, false), (Gm.x8, Gm.x6));
        Catch("score", 100);
        // 100 with 8x gives 800, so 6x is not applied on top, which would give 4800.
        Assert.Equal(800L, Gm.score);
    }

    [Fact]
    public void SplitMakesThreeOfEachBallAndExtraBallsLeavingScoreUntilTheLastCostsALife()
    {
        StartGame();
        Catch("ballsplite");
        Assert.Equal(3, Gm.balls.Count);
        Assert.All(Gm.balls, b => Assert.Equal(Find<Racket>().transform, b.transform.parent));
        // x 360 is the middle of the 720-wide screen; the tap launches the held balls.
        Do("tap 360 300");
        Assert.All(Gm.balls, b => Assert.True(b.GetComponent<Ball>().ballInPlay));
        Catch("ballsplite");
        // Three balls in play, each split into three, make nine.
        Assert.Equal(9, Gm.balls.Count);
        // Moves the eight extra balls far below the paddle so the game counts them lost.
        foreach (GameObject extra in Gm.balls.Skip(1).ToList()) extra.transform.position = new Vector3(0, -7, 0);
        Do("wait 0.1");
        // Losing the extras costs no life and leaves the score at 16000 with timer slot 3 at zero;
        // only the last ball's loss takes a life.
        Assert.Equal((1, 16000L, 5, 0f), (Gm.balls.Count, Gm.score, Gm.live, Level.timeDurations[3]));
        Gm.balls[0].transform.position = new Vector3(0, -7, 0);
        Do("wait 0.1");
        Assert.Equal(4, Gm.live);
    }

    [Fact]
    public void ShootersFireOnTheFirstPickupAndBulletsBreakBricks()
    {
        StartGame();
        Catch("shoot");
        Assert.True(Level.shoot.activeSelf);
        Assert.Equal(2, Object.FindObjectsOfType(typeof(BallShootLv4)).Length);
        Do("wait 1");
        // Fewer than 27 level children after a second of firing is taken as bullets having broken
        // bricks.
        Assert.True(Level.transform.childCount < 27);
    }

    [Fact]
    public void PowerItemsTakeEffect()
    {
        StartGame();
        Do("tap 360 300");
        Catch("stock");
        Catch("ballpower");
        Catch("increasesspeed");
        // 7.5 is 1.5 times the base speed of 5 that AssertAllEnded checks, compared to two decimal
        // places.
        Assert.Equal(7.5f, Ball.GetComponent<Rigidbody2D>().velocity.magnitude, 2);
        Catch("reducesspeed");
        Assert.Equal((3f, 0f), (Ball.currentSpeed, Level.timeDurations[9]));
        Assert.True(Level.stock.activeSelf && Ball.particlePower.gameObject.activeSelf);
        Catch("expands");
        Catch("shrinks");
        Assert.Equal((false, true, 0f), (Level.isExpand, Level.isShrink, Level.timeDurations[11]));
    }

    [Fact]
    public void StickyPaddleCatchesTheBallUntilTheNextTap()
    {
        StartGame();
        Catch("sticks");
        Do("tap 360 300", "wait 0.3");
        Assert.False(Ball.haveStick);
        Rigidbody2D body = Ball.GetComponent<Rigidbody2D>();
        // Sends the ball down at 5 units a second from (0.3, -3.3), which the test expects to
        // reach the paddle within the 0.3 s wait.
        Ball.transform.position = new Vector3(0.3f, -3.3f, 0);
        body.velocity = new Vector2(0, -5);
        Do("wait 0.3");
        Assert.True(Ball.haveStick && body.isKinematic);
        Assert.Equal(Find<Racket>().transform, Ball.transform.parent);
        Do("tap 360 300", "wait 0.3");
        Assert.True(Ball.ballInPlay && !Ball.haveStick);
    }

    [Fact]
    public void TimedEffectsEndAfterTheirDurationAndAllEndWhenALifeIsLost()
    {
        StartGame();
        // Timed effects last one second here, so the wait of 1 s should end them all.
        Level.timeDuration = 1;
        // Zero rates keep AssertAllEnded's brick from dropping an item by chance.
        Rates(0, 0, 0, 0);
        string[] all = { "8x", "shoot", "stock", "ballpower", "increasesspeed", "expands", "sticks", "diamond" };
        foreach (string type in all) Catch(type);
        Do("wait 1");
        AssertAllEnded();
        foreach (string type in all) Catch(type);
        Ball.transform.position = new Vector3(0, -7, 0);
        Do("wait 0.1");
        AssertAllEnded();
        // Losing a life must zero every timer slot, not only those of the effects caught.
        Assert.All(Level.timeDurations, t => Assert.Equal(0f, t));
        Assert.Equal(4, Gm.live);
    }

    /// <summary>
    /// Also breaks a brick and expects no new item. With zero rates, only a still-running diamond
    /// effect could add one.
    /// </summary>
    static void AssertAllEnded()
    {
        Assert.False(Gm.x8 || Level.shoot.activeSelf || Level.stock.activeSelf || Level.stickPad.activeSelf || Ball.particlePower.gameObject.activeSelf || Level.isExpand);
        Assert.Equal(Color.white, Level.x8.color);
        Assert.Equal((5f, 1.2f), (Ball.currentSpeed, Find<Racket>().GetComponent<Collider2D>().bounds.size.x));
        int items = Object.FindObjectsOfType(typeof(AddScoreItem)).Length;
        Object.Destroy(Level.transform.Cast<Transform>().First().gameObject);
        Do("wait 0.05");
        // At most, not equal, because caught or fallen items may go during the wait.
        Assert.True(Object.FindObjectsOfType(typeof(AddScoreItem)).Length <= items);
    }

    [Fact]
    public void ScoreAchievementsAtExactScoresOnlineOnce()
    {
        StartGame();
        // 499000 plus 1500 passes 500000 without landing on it, and no unlock is expected, since
        // achievements count only at exact scores.
        Gm.score = 499000;
        Gm.AddScore(1500, Vector3.zero);
        Assert.False(Sent("android: UnlockAchievementUnity(ACHIEVEMENT_ID_500000_SCORE)"));
        // Offline, reaching 1000000 exactly must neither send an unlock nor store the achievement
        // key.
        AndroidJavaClass.Answers["isOnlineUnity"] = false;
        Gm.score = 999000;
        Gm.AddScore(1000, Vector3.zero);
        Assert.False(PlayerPrefs.HasKey("ACHIEVEMENT_ID_1000000_SCORE"));
        AndroidJavaClass.Answers["isOnlineUnity"] = true;
        // Each target is reached exactly from 100 below; 8000000 appears twice to show a second
        // arrival sends nothing.
        foreach (long target in new[] { 500000L, 1000000, 2000000, 4000000, 8000000, 8000000 })
        {
            Gm.score = target - 100;
            Gm.AddScore(100, Vector3.zero);
        }
        // Splitting "android: UnlockAchievementUnity(ACHIEVEMENT_ID_500000_SCORE)" on '_' puts the
        // number at index 2. One 1000000 in the list also shows that the offline arrival sent
        // nothing.
        Assert.Equal(new[] { "500000", "1000000", "2000000", "4000000", "8000000" },
            Engine.Output.Where(l => l.StartsWith("android: UnlockAchievementUnity")).Select(l => l.Split('_')[2]));
    }
}
