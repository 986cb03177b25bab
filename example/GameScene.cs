/*
 * Builds the whole Game scene in code and then loads it. load sets the screen size, registers
 * build for the scene and steps two frames. build creates the root objects, then the prefabs under
 * an inactive holder (the background tile, the Enemy square and 25 generated levels), then the
 * canvas UI, the HUD labels, and the ball with its shards. Last, it fills the controllers' public
 * fields with the objects it just made. The helpers node, sprite, image and text each make one
 * named GameObject under an optional parent with a single renderer or UI component, and hidden
 * zeroes its alpha. Child names and child order matter, because scripts and tests find objects by
 * path and by child index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Does Unity's part for the Game scene: builds it from code with every object, child name and
/// field that the scripts use. Art is blank; the 25 levels are placeholders of falling blocks.
/// </summary>
public static class GameScene
{
    public static void load(int width, int height)
    {
        // Screen size is set before the scene loads, so anything reading Screen while the scene
        // starts sees the requested resolution; the tests size the camera and the scaler this way.
        Screen.width = width;
        Screen.height = height;
        // build is registered under the same name that LoadScene uses next, so registration has to
        // come first.
        Host.register("Game", build);
        SceneManager.LoadScene("Game");
        // The first frame builds the scene, the second starts its scripts.
        Host.frame();
        Host.frame();
    }

    static void build()
    {
        GameObject camera = node("Main Camera", null);
        // Camera.main finds the camera by this tag, and the tests read Camera.main.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        // A z of -10 keeps the camera in front of the sprites, which are all created at z 0.
        camera.transform.position = new Vector3(0, 0, -10);

        GameObject sound = node("SoundManager", null);
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>();
        node("AdManager", null).AddComponent<AdManager>();
        node("Movements", null).AddComponent<Movements>();
        node("FacebookController", null).AddComponent<FacebookController>();

        // Prefabs sit under an inactive holder so that their scripts never run.
        GameObject prefabs = node("Prefabs", null);
        prefabs.SetActive(false);
        GameObject analytics = node("GoogleAnalytics", prefabs);
        analytics.AddComponent<GoogleAnalyticsScript>();
        // The background tile prefab has a Grad child and two borders that start off;
        // BackgroundController receives it below, and the tests see borders switched on for some
        // spawned tiles.
        GameObject tile = sprite("Background", prefabs);
        sprite("Grad", tile);
        sprite("TopBorder", tile).SetActive(false);
        sprite("BotBorder", tile).SetActive(false);
        // The Enemy square prefab has no gravity; only level 9 receives it, as
        // Level9.squarePrefab.
        GameObject square = sprite("Square", prefabs);
        square.tag = "Enemy";
        square.AddComponent<Rigidbody2D>().gravityScale = 0;
        square.AddComponent<Destroyer>();
        // levels[i] is named Level{i}, so the array index equals the level index; all 25 are
        // children of the inactive holder.
        GameObject[] levels = Enumerable.Range(0, 25).Select(i => level(i, prefabs, square)).ToArray();

        GameObject canvas = node("Canvas", null);
        // 1080 by 1920 matches the default screen that the tests open, and the tests check this
        // height.
        canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
        GameObject scaler = node("IphoneXScaler", canvas);
        GameObject top = node("TopContainer", scaler);
        GameObject menu = node("Menu", scaler);
        GameObject logo = image("logo", menu);
        GameObject logoUI = image("logoUI", menu);
        GameObject begin = image("begin", menu);
        GameObject startButton = image("startButton", menu);
        // Only the start and music buttons get a Button component; leaderboard and info stay plain
        // images.
        startButton.AddComponent<Button>();
        GameObject musicButton = image("musicButton", menu);
        musicButton.AddComponent<Button>();
        GameObject leaderboardButton = image("leaderboardButton", menu);
        GameObject infoButton = image("infoButton", menu);

        // The summary panel's labels are found by path (Level/LVL, Score/Score, Trophy/Best), so
        // the two Line children may share a name because their parents differ.
        GameObject restart = node("restart", menu);
        GameObject levelLabels = node("Level", restart);
        text("LVL", levelLabels);
        image("Line", levelLabels);
        text("Level", levelLabels);
        GameObject scoreLabels = node("Score", restart);
        text("Score", scoreLabels);
        image("Line", scoreLabels);
        text("Attempt", scoreLabels);
        text("Best", image("Trophy", restart));
        text("GameOver", restart);
        GameObject bigScore = text("bigScore", menu);
        // The name must match the GameUIController field it is assigned to; it stays off until a
        // crash offers the continue.
        GameObject contiune = image("contiune", menu);
        contiune.SetActive(false);
        GameObject debug = node("debug", menu);
        node("InputField", debug).AddComponent<InputField>();
        // Added only after TopContainer (child 0) and Menu (child 1) exist; the tests expect
        // scaler.top and the scale of child 1 to follow the screen shape.
        scaler.AddComponent<IphoneXScaler>();

        // The score labels start hidden and fade in when a run starts.
        GameObject scoreObject = node("scoreObject", null);
        // scoreObject is a root while levelObject sits under TopContainer; both sets of labels
        // start at alpha 0, reading 0 and 0 /25.
        hidden(text("Score", scoreObject, "0"));
        hidden(image("Line", scoreObject));
        hidden(text("Distance", scoreObject));
        GameObject levelObject = node("levelObject", top);
        hidden(text("LVL", levelObject, "0 /25"));
        hidden(image("Line", levelObject));
        hidden(text("Level", levelObject));

        GameObject flash = sprite("flash", null);
        flash.SetActive(false);
        // touch starts transparent; starting a run raises its alpha to 1.
        GameObject touch = hidden(sprite("touch", null));
        GameObject ping = sprite("ping", null);

        GameObject ball = sprite("Ball", null);
        ball.transform.position = new Vector3(0, -5.57f);
        ball.AddComponent<CircleCollider2D>();
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        // flash was created inactive above and is handed to the player, which shows it on a crash.
        ball.AddComponent<PlayerController>().flash = flash;
        ball.AddComponent<TouchController>();
        GameObject sharpnels = node("Sharpnels", ball);
        for (int i = 0; i < 6; i++)
        {
            GameObject shard = sprite("Sharpnel", sharpnels);
            shard.AddComponent<Rigidbody2D>();
            // i % 3 / 2f gives 0, 0.5 and 1, so x is -0.2, 0 and 0.2; the first three shards sit
            // at y 0.2 and the last three at -0.2, forming a 3 by 2 grid.
            shard.transform.localPosition = new Vector3(Mathf.Lerp(-0.2f, 0.2f, i % 3 / 2f), i < 3 ? 0.2f : -0.2f);
        }
        // The holder is switched off after its shards are placed, so no shard moves until a crash
        // activates it.
        sharpnels.SetActive(false);
        // The start button sits over the ball, where the first touch steers from.
        startButton.transform.position = ball.transform.position;

        GameObject spawner = node("Spawner", null);
        // Levels spawn at y 8, well above the ball at -5.57.
        spawner.transform.position = new Vector3(0, 8);
        Spawner spawnerScript = spawner.AddComponent<Spawner>();
        spawnerScript.levels = levels;
        // Spawner and ScoreController share the same LVL text, found by name, so renaming that
        // child breaks both lookups.
        spawnerScript.levelText = levelObject.transform.Find("LVL").gameObject;

        node("BackgroundController", null).AddComponent<BackgroundController>().backgroundPrefab = tile;

        ScoreController score = node("ScoreController", null).AddComponent<ScoreController>();
        score.scoreObject = scoreObject;
        score.levelObject = levelObject;
        score.levelText = levelObject.transform.Find("LVL").gameObject;

        GameController game = node("GameController", null).AddComponent<GameController>();
        game.spawner = spawner;
        game.startBackground = begin;
        game.canvas = canvas;
        game.player = ball;
        game.touch = touch;
        game.ping = ping;
        game.startButton = startButton;

        // ui.begin and game.startBackground both point at the same begin image.
        GameUIController ui = node("GameUIController", null).AddComponent<GameUIController>();
        ui.logo = logo;
        ui.begin = begin;
        ui.gav4prefab = analytics;
        ui.infoButton = infoButton;
        ui.musicButton = musicButton;
        ui.leaderboardButton = leaderboardButton;
        ui.startButton = startButton;
        ui.logoUI = logoUI;
        ui.contiune = contiune;
        ui.restart = restart;
        ui.bigScore = bigScore;
        ui.debug = debug;
    }

    /// <summary>
    /// A level: its background, which falls at the scroll speed and takes the level along once far
    /// below, and three blocks tagged Enemy that fall, get pushed aside and then drop faster.
    /// </summary>
    static GameObject level(int index, GameObject holder, GameObject square)
    {
        GameObject level = node("Level" + index, holder);
        GameObject back = sprite("LevelBack", level);
        sprite("Grad", back);
        back.AddComponent<Rigidbody2D>().gravityScale = 0;
        // The background falls at 1.5 times BackgroundController.speed, while the blocks fall at 1
        // times that speed.
        back.GetComponent<Rigidbody2D>().velocity = Vector2.down * BackgroundController.speed * 1.5f;
        back.AddComponent<Destroyer>();
        for (int k = 0; k < 3; k++)
        {
            GameObject block = sprite("Block", level);
            block.tag = "Enemy";
            // x is (index·3 + k·5) mod 7, times 0.8, minus 2.4, so one of seven columns from -2.4
            // to 2.4; for index 1 the blocks land at x 0, -1.6 and 2.4 and at y 0, 4 and 8.
            block.transform.localPosition = new Vector3((index * 3 + k * 5) % 7 * 0.8f - 2.4f, k * 4);
            block.AddComponent<Rigidbody2D>().gravityScale = 0;
            block.AddComponent<Destroyer>();
            StartValues values = block.AddComponent<StartValues>();
            values.velocity = Vector3.down * BackgroundController.speed;
            values.velocityHeight = 4;
            // k = 0, 1, 2 gives sideways pushes of -1, 0 and 1; the top block is child 3, because
            // child 0 is LevelBack.
            values.additionalVelocity = new Vector2(k - 1, 0);
            values.gravityHeight = 0;
            values.gravityScale = 0.3f;
        }
        if (index == 9)
        {
            // Only level 9 gets a Level9 script, and that script is given the Enemy square prefab.
            level.AddComponent<Level9>().squarePrefab = square;
        }
        return level;
    }

    static GameObject node(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        // For a null parent this passes null, so the object stays a scene root.
        go.transform.SetParent(parent?.transform);
        return go;
    }

    static GameObject sprite(string name, GameObject parent)
    {
        GameObject go = node(name, parent);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static GameObject image(string name, GameObject parent)
    {
        GameObject go = node(name, parent);
        go.AddComponent<Image>();
        return go;
    }

    static GameObject text(string name, GameObject parent, string value = "")
    {
        GameObject go = node(name, parent);
        // Only the HUD score and level texts pass a starting value.
        go.AddComponent<Text>().text = value;
        return go;
    }

    static GameObject hidden(GameObject go)
    {
        // Text and Image both derive from Graphic, so UI objects go through
        // EvnelorUtils.changeAlpha; any other object must have a SpriteRenderer, or the next
        // branch throws.
        Graphic graphic = go.GetComponent<Graphic>();
        if (graphic != null)
        {
            EvnelorUtils.changeAlpha(graphic, 0);
        }
        else
        {
            // Sprites become white at alpha 0, which replaces any earlier tint.
            go.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        }
        return go;
    }
}
