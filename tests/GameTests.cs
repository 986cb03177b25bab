/*
 * Plays the Game scene end to end through text commands and checks the game's statics, scene
 * objects and console output. firstValues snapshots every assignable static field in the game's
 * assembly once, when the class is first used. open writes those values back, swaps each non-array
 * collection for a new empty one, redirects Console to this instance's log and loads the scene
 * through GameScene.load. Tests then drive play with run, which returns the game's status line,
 * and inspect the result through the shortcut properties. Since all of this state is static and
 * shared, the assembly attribute turns off parallel runs.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the app afresh: every static of the game and the engine back to its first
/// value, then the Game scene loaded through the example's builder and played through its commands.
/// What the game logs is kept in log.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Open generic types are skipped because their statics cannot be read, and const and readonly
    /// fields are skipped because they cannot be assigned.
    /// </summary>
    static readonly (FieldInfo field, object value)[] firstValues = typeof(GameController).Assembly.GetTypes()
        .Where(type => !type.ContainsGenericParameters)
        .SelectMany(type => type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
        .Where(field => !field.IsLiteral && !field.IsInitOnly)
        .Select(field => (field, field.GetValue(null))).ToArray();

    /// <summary>
    /// xUnit creates a new instance for every test, so each test gets its own log.
    /// </summary>
    StringWriter log = new StringWriter();

    public GameTests()
    {
        open(1080, 1920);
    }

    void open(int width, int height)
    {
        foreach ((FieldInfo field, object value) in firstValues)
        {
            // A captured collection is the same object the previous test filled, so a new empty
            // instance of its type replaces it. Arrays are passed back as captured, since
            // Activator cannot build one without a length.
            field.SetValue(null, value is ICollection and not Array ? Activator.CreateInstance(value.GetType()) : value);
        }
        // The redirect comes before loading, so output written while the scene starts is captured
        // as well.
        Console.SetOut(log);
        GameScene.load(width, height);
    }

    static string run(string command) => Commands.run(command);

    static GameUIController ui => GameUIController.instance;

    static GameObject ball => GameController.instance.player;

    /// <summary>
    /// Spawned levels show up here as roots named by their index, such as "0".
    /// </summary>
    static Transform[] roots => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray();

    /// <summary>
    /// path is relative to panel, for example "Level/LVL".
    /// </summary>
    static string label(GameObject panel, string path) => panel.transform.Find(path).GetComponent<Text>().text;

    // What the player does

    [Fact]
    public void OpensOnTheMenuSizedToTheScreen()
    {
        Assert.StartsWith("menu |", Commands.status());
        // 7.5 × 1920 / 1080 × 0.5 ≈ 6.667, checked to three decimals.
        Assert.Equal(7.5f * 1920 / 1080 * 0.5f, Camera.main.orthographicSize, 3);
        Assert.Equal(1920, GameController.instance.canvas.GetComponent<RectTransform>().sizeDelta.y, 3);
    }

    [Fact]
    public void StartBeginsARun()
    {
        run("start");
        Assert.True(GameController.running);
        Assert.Equal(1, PlayerPrefsManager.getAttempt());
        Assert.True(ScoreController.score > 0);
        // Starting spawns level 0 as a root holding its LevelBack, plus exactly one background
        // tile.
        Assert.Contains(roots, t => t.name == "0" && t.Find("LevelBack") != null);
        Assert.Equal(1, BackgroundController.instance.transform.childCount);
        Assert.Equal(1, GameController.instance.touch.GetComponent<SpriteRenderer>().color.a);
        Assert.Contains("analytics event Game, Start", log.ToString());
    }

    [Fact]
    public void DragSteersTheBallKeepingThePressOffset()
    {
        run("start");
        // The press lands 100 px right of and 50 px above the ball, so offset is the distance
        // between the ball and the pressed point.
        Vector3 press = Camera.main.WorldToScreenPoint(ball.transform.position) + new Vector3(100, 50);
        Input.mousePosition = new Vector3(press.x, press.y);
        Vector3 offset = ball.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
        run("drag 300 1200");
        // The ball must end at the dragged point plus that same offset, so it does not jump under
        // the finger.
        Vector3 expected = Camera.main.ScreenToWorldPoint(new Vector3(300, 1200)) + offset;
        Assert.Equal(expected.x, ball.transform.position.x, 2);
        Assert.Equal(expected.y, ball.transform.position.y, 2);
    }

    [Fact]
    public void LevelsComeInTurnWithTheirColourAndLabel()
    {
        run("start");
        // Child 3 is the top block, at local y 8 under a spawner at y 8, so it starts at 16; by
        // now it must lie between 10.975 and 12.985.
        Assert.InRange(roots.First(t => t.name == "0").GetChild(3).position.y, 8 + 8 - 2.5f * 2.01f, 8 + 8 - 1.5f * 2.01f);
        run("wait 25");
        Assert.Equal(2, Spawner.levelCount);
        Assert.Equal("2 /25", label(ScoreController.instance.levelObject, "LVL"));
        // After two finished levels doneLevels holds three indices, and the camera colour comes
        // from EvnelorUtils.colors at nextIndex - 1.
        Assert.Equal(3, Spawner.doneLevels.Count);
        Assert.Equal(EvnelorUtils.HexToColor(EvnelorUtils.colors[Spawner.nextIndex - 1]), Camera.main.backgroundColor);
    }

    [Fact]
    public void BackgroundTilesChainAndArePrunedBelow()
    {
        run("start");
        Transform first = BackgroundController.instance.transform.GetChild(0);
        Assert.Equal(EvnelorUtils.Color(243, 207, 212), first.Find("Grad").GetComponent<SpriteRenderer>().color);
        run("wait 15");
        Transform tiles = BackgroundController.instance.transform;
        Assert.Equal(3, tiles.childCount);
        // The check against null relies on Unity's equality, which treats a destroyed object as
        // null.
        Assert.Equal(48.83f, tiles.GetChild(2).localPosition.y, 3);
        Assert.True(first == null);
    }

    [Fact]
    public void ScoreCountsGameTime()
    {
        run("start");
        float before = ScoreController.score;
        run("wait 2");
        // 0.75 × 2 × 1.2 = 1.8 points over wait 2, checked to two decimals; the label shows the
        // score rounded to a whole number.
        Assert.Equal(before + 0.75f * 2 * 1.2f, ScoreController.score, 2);
        Assert.Equal(ScoreController.score.ToString("F0"), label(ScoreController.instance.scoreObject, "Score"));
    }

    [Fact]
    public void CrashShattersSlowsAndOffersAContinue()
    {
        run("start");
        GameObject enemy = Object.FindObjectsOfType<Transform>().First(t => t.gameObject.tag == "Enemy").gameObject;
        // The collision is faked by sending OnCollisionEnter2D with any object tagged Enemy.
        ball.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = enemy });
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(ball.transform.Find("Sharpnels").gameObject.activeSelf);
        Assert.True(ball.GetComponent<PlayerController>().flash.activeSelf);
        // The crash saves the score, truncated to an int, as the best.
        Assert.Equal((int)ScoreController.score, PlayerPrefsManager.getBest());
        run("wait 2");
        Assert.True(ui.contiune.activeSelf);
    }

    [Fact]
    public void ContinueRestartsKeepingScoreAndLevel()
    {
        run("start");
        run("wait 13");
        run("hit");
        float score = ScoreController.score;
        // The level index is read before continue, so the test can check that this same level
        // spawns again.
        int level = Spawner.lastIndex;
        run("continue");
        Assert.Contains("java com.hatred.regret.Dravovan.oVideo()", log.ToString());
        Assert.True(GameController.running);
        Assert.True(ScoreController.score > score);
        Assert.Equal(1, Spawner.levelCount);
        Assert.Contains(roots, t => t.name == level.ToString());
    }

    [Fact]
    public void NoThanksShowsTheSummary()
    {
        run("start");
        run("hit");
        run("nothanks");
        Assert.Contains("analytics event Game, No Thanks", log.ToString());
        Assert.Contains("java com.hatred.regret.Dravovan.oPopupFull()", log.ToString());
        Assert.True(ui.restart.activeSelf);
        Assert.Equal("0 /25", label(ui.restart, "Level/LVL"));
        // After a single attempt, the Score panel's Score label reads #1.
        Assert.Equal("#1", label(ui.restart, "Score/Score"));
        Assert.Equal(PlayerPrefsManager.getBest().ToString(), label(ui.restart, "Trophy/Best"));
        Assert.Equal(ScoreController.score.ToString("F0"), ui.bigScore.GetComponent<Text>().text);
    }

    [Fact]
    public void MusicToggleFadesAndIsSaved()
    {
        run("music");
        Assert.False(PlayerPrefsManager.getMusic());
        Assert.Equal(0, SoundManager.instance.GetComponent<AudioSource>().volume);
        Assert.Equal(0.2f, ui.musicButton.GetComponent<Image>().color.a, 3);
        // Reloading the scene without open keeps the statics and saved settings, so the button
        // must come back faded.
        GameScene.load(1080, 1920);
        Assert.Equal(0.2f, ui.musicButton.GetComponent<Image>().color.a, 3);
        run("music");
        Assert.True(PlayerPrefsManager.getMusic());
        Assert.Equal(1, SoundManager.instance.GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void DebugLevelRepeats()
    {
        run("level 5");
        run("start");
        run("wait 26");
        // With the debug level set, level 5 spawns twice within 26 waits.
        Assert.Equal(2, roots.Count(t => t.name == "5" && t.Find("LevelBack") != null));
    }

    [Fact]
    public void BackKeyAsksToQuit()
    {
        run("back");
        Assert.Contains("java com.hatred.regret.Dravovan.oQuitDialog()", log.ToString());
    }

    [Fact]
    public void NarrowScreenLowersTheTopBarAndScales()
    {
        open(1125, 2436);
        IphoneXScaler scaler = Object.FindObjectsOfType<IphoneXScaler>().Single();
        Assert.Equal(-70, scaler.top.transform.localPosition.y);
        // 1125/2436 ÷ 750/1334 ≈ 0.4618 ÷ 0.5622 ≈ 0.821, the expected scale of Menu, which is
        // child 1 of the scaler.
        Assert.Equal(1125f / 2436 / (750f / 1334), scaler.transform.GetChild(1).localScale.x, 3);
    }

    // Rules the game rests on

    [Fact]
    public void NextLevelNeverRepeatsUntilAllAreDone()
    {
        run("start");
        // Each index is drawn and recorded by hand, and no drawn index may already be in
        // doneLevels.
        while (Spawner.doneLevels.Count < 25)
        {
            int index = Spawner.instance.getNextIndex();
            Assert.DoesNotContain(index, Spawner.doneLevels);
            Spawner.instance.addIndex(index);
        }
        Assert.InRange(Spawner.instance.getNextIndex(), 0, 24);
        // Once all 25 are done, the record empties and drawing starts again within 0 to 24.
        Assert.Empty(Spawner.doneLevels);
    }

    [Fact]
    public void CrashGoesToTheSummaryWithoutVideoOrAfterTheOneContinue()
    {
        // With no ready video the first crash goes straight to the summary; with a ready video,
        // the second crash after one continue also does.
        IronSource.rewardedVideoReady = false;
        run("start");
        Assert.StartsWith("summary", run("hit"));
        IronSource.rewardedVideoReady = true;
        run("start");
        run("wait 5");
        run("hit");
        run("continue");
        Assert.StartsWith("summary", run("hit"));
        float score = ScoreController.score;
        run("start");
        // A new start after the summary resets the score and the level count.
        Assert.True(ScoreController.score < score);
        Assert.Equal(0, Spawner.levelCount);
    }

    [Fact]
    public void BestScoreOnlyRises()
    {
        IronSource.rewardedVideoReady = false;
        run("start");
        run("wait 10");
        run("hit");
        int best = PlayerPrefsManager.getBest();
        run("start");
        run("hit");
        // Ten waits give a positive best, and the quick second crash must not lower it.
        Assert.True(best > 0);
        Assert.Equal(best, PlayerPrefsManager.getBest());
    }

    [Fact]
    public void ObstaclesChangeOnceBelowTheirHeights()
    {
        // Level 1 is cloned to the origin, away from the spawner; the clone is a root and is
        // active, even though its prefab's holder is not.
        GameObject level = Object.Instantiate(Spawner.instance.levels[1]);
        level.transform.position = Vector3.zero;
        Rigidbody2D top = level.transform.GetChild(3).GetComponent<Rigidbody2D>();
        run("wait 5");
        // The x velocity of 1 is the push k - 1 for k = 2.
        Assert.Equal(1, top.velocity.x);
        Assert.Equal(0.3f, top.gravityScale);
    }

    [Fact]
    public void LevelNineDropsFifteenSquares()
    {
        run("level 9");
        run("start");
        run("wait 22");
        // The Level9 script's squares show up as roots named 9 and tagged Enemy.
        Assert.Equal(15, roots.Count(t => t.name == "9" && t.gameObject.tag == "Enemy"));
    }

    [Fact]
    public void StraysAndPassedLevelsAreRemoved()
    {
        run("start");
        run("wait 50");
        // After 50 waits, level 0 must be gone, and no object with a Destroyer may sit 101 or more
        // units from the origin.
        Assert.DoesNotContain(roots, t => t.name == "0");
        Assert.All(Object.FindObjectsOfType<Destroyer>(), d => Assert.True(d.transform.position.magnitude < 101));
    }

    [Fact]
    public void BorderBreaksTheGradientChain()
    {
        Transform tiles = BackgroundController.instance.transform;
        // do-while spawns at least once. Math.Max keeps the index at 0 while there are fewer than
        // two tiles. Stopping when the second-last tile has a border leaves one tile after it to
        // check, and 300 tiles cap the search.
        do
        {
            BackgroundController.instance.spawnBackground();
        }
        while (tiles.childCount < 300 && !tiles.GetChild(Math.Max(0, tiles.childCount - 2)).Find("TopBorder").gameObject.activeSelf);
        Color red = EvnelorUtils.Color(230, 88, 82);
        for (int i = 1; i < tiles.childCount; i++)
        {
            Transform tile = tiles.GetChild(i);
            bool border = tile.Find("TopBorder").gameObject.activeSelf;
            bool afterBorder = tiles.GetChild(i - 1).Find("TopBorder").gameObject.activeSelf;
            // Borders appear only on odd child indices and always come as a top and bottom pair,
            // with tile and Grad both red.
            Assert.True(!border || i % 2 == 1);
            Assert.Equal(border, tile.Find("BotBorder").gameObject.activeSelf);
            if (border)
            {
                Assert.Equal(red, tile.GetComponent<SpriteRenderer>().color);
                Assert.Equal(red, tile.Find("Grad").GetComponent<SpriteRenderer>().color);
            }
            else
            {
                // A plain tile's Grad matches the colour of the tile before it, unless that tile
                // had a border.
                Assert.Equal(!afterBorder, tiles.GetChild(i - 1).GetComponent<SpriteRenderer>().color.Equals(tile.Find("Grad").GetComponent<SpriteRenderer>().color));
            }
        }
    }

    [Fact]
    public void OfflineContinueOnlySaysNoInternet()
    {
        run("start");
        run("hit");
        run("offline");
        // Offline, continue only posts the no-internet message; the offer stays up and rewarded is
        // set.
        run("continue");
        Assert.Contains("java com.hatred.regret.Dravovan.oPushMessage(No Internet!)", log.ToString());
        Assert.DoesNotContain("oVideo", log.ToString());
        Assert.True(ui.contiune.activeSelf);
        Assert.True(GameController.rewarded);
    }
}
