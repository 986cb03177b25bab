/*
 * Sets up each load of the Game scene and starts a run. init fits the orthographic camera and the
 * canvas height to the screen aspect. When fastStart is set, init hides the menu and starts at
 * once; otherwise onStartClicked fades the menu and starts after the fade. startGame sets the
 * static running flag that other controllers poll, and starts the spawner, background, score and
 * touch systems.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    public static float fadeTime = 0.2f;

    public static GameController instance;

    public static bool running;
    /// <summary>
    /// These static flags outlive scene reloads, which is how a continue or a restart carries state
    /// into the next init.
    /// </summary>
    static bool startClick = true;
    public static bool fastStart;
    public static bool contiuned;
    public static bool rewarded = true;

    public static int level = -1;

    public GameObject spawner;
    public GameObject startBackground;
    public GameObject canvas;

    public GameObject player;
    public GameObject touch;
    
    public GameObject ping;
    public GameObject startButton;
    
    // Start is called before the first frame update
    void Start()
    {
        
        init();
            
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.hatred.regret.Dravovan");
            jc.CallStatic("oQuitDialog");
        }
    }

    void init()
    {
        if (contiuned)
        {
            startBackground.SetActive(false);
        }
        startClick = true;
        running = false;
        Time.fixedDeltaTime = EvnelorUtils.defaultFixedDeltaTime;
        Time.timeScale = 1.2f;
        instance = this;

        float ratio = Screen.height / (float)Screen.width;
        // The half-height is 3.75 units per unit of aspect ratio, which gives a fixed 7.5-unit
        // view width. A 1920x1080 portrait screen gives a ratio of 1.78 and a size of 6.67.
        float size = 7.5f * ratio*0.5f;

        Camera.main.orthographicSize = size;

        RectTransform canvasRect = canvas.GetComponent<RectTransform>();
        var sizeDelta = canvasRect.sizeDelta;
        // The canvas keeps its width and takes a height matching the screen aspect: a width of
        // 1080 on a 1080x1920 screen gives a height of 1920.
        sizeDelta.y = (sizeDelta.x * Screen.height) / Screen.width;
        canvasRect.sizeDelta = sizeDelta;

        if (fastStart)
        {
            GameUIController.instance.hideUI();
            ScoreController.instance.enableScore();
            startGame();
        }

        AdManager.instance.hideBanner();
    }

    public void onStartClicked()
    {
        GameUIController.instance.disableUI();
        // The run starts 0.2 seconds after the UI fade ends, so it begins only once the menu is
        // gone.
        Movements.instance.executeWithDelay(startGame, fadeTime+0.2f);
        Destroy(startButton);
    }

    void startGame()
    {
        Destroy(ping);
        running = true;
        TouchController.instance.start();
        Movements.instance.startFadeIn(touch, 0.2f, 1);
        ScoreController.instance.startScore();
        Spawner.instance.start();
        PlayerPrefsManager.increaseAttempt();
        BackgroundController.instance.start();
        // The touch marker starts 3 units above the player.
        touch.transform.position = player.transform.position+Vector3.up*3;

        GoogleAnalyticsScript.instance.LogEvent("Game", "Start", string.Empty, 0);
    }

    void movePlayer(float time, MoveState state)
    {
        Vector3 pos = player.transform.localPosition;
        pos.y = -5.57f;
        Vector3 topPos = pos + Vector3.up * (1.2f); 

        if (state == MoveState.MOVE)
        {
        }
        if (state == MoveState.END)
        {
            BackgroundController.instance.start();
        }
    }
}


public enum MoveState { START, MOVE, END };
