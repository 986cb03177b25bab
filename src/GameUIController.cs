/*
 * Drives the menu, game-over and continue screens of the Game scene, and the scene reloads between
 * them. On Awake it makes sure an analytics object exists. If the previous scene set restarted,
 * Awake also fills the game-over panel with level, attempt, best and last score. The navigation
 * methods set static flags on GameController and on this class before reloading the scene. The
 * next scene's Awake and GameController.init read those flags to choose a fresh menu, a restart or
 * a fast continue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public class GameUIController : MonoBehaviour
{

    public static GameUIController instance = null;

    public GameObject logo;
    public GameObject begin;
    public GameObject gav4prefab;

    public static bool restarted;

    public GameObject infoButton;
    public GameObject musicButton;
    public GameObject leaderboardButton;
    public GameObject startButton;

    public GameObject logoUI;
    public GameObject contiune;
    public GameObject restart;
    public GameObject bigScore;
    public GameObject debug;
    
    Coroutine fading;

    private void Awake()
    {
        // The analytics object is created only when none exists yet, so reloading the scene does
        // not make duplicates.
        if (GoogleAnalyticsScript.instance == null)
        {
            Instantiate(gav4prefab).name = "GoogleAnalytics";
        }
        QualitySettings.vSyncCount = 0;
        // TouchController's Awake sets the frame rate to 60, so which value holds depends on which
        // Awake runs last.
        Application.targetFrameRate = 100;
        instance = this;
        if (!PlayerPrefsManager.getMusic())
        {
            EvnelorUtils.changeAlpha(musicButton.GetComponent<Image>(), 0.2f);
        }

        // openMenu here and in PlayerController sets restarted before reloading, and disableUI
        // clears it once the panel fades.
        if (restarted)
        {
            restart.SetActive(true);
            logoUI.SetActive(false);
            // Shows levelCount over a fixed 25, for example "7 /25".
            restart.transform.Find("Level/LVL").GetComponent<Text>().text = Spawner.levelCount+" /25";
            restart.transform.Find("Score/Score").GetComponent<Text>().text ="#"+PlayerPrefsManager.getAttempt().ToString();
            restart.transform.Find("Trophy/Best").GetComponent<Text>().text = PlayerPrefsManager.getBest().ToString();
            bigScore.GetComponent<Text>().text = ScoreController.score.ToString("F0");

        }else
        {
            restart.SetActive(false);
            logoUI.SetActive(true);
        }

        GoogleAnalyticsScript.instance.LogScreen("Game");
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void disableUI()
    {
        Movements.instance.startFadeOut(logo, GameController.fadeTime,0);
        Movements.instance.startFadeOut(logoUI, GameController.fadeTime, 0);
        Movements.instance.startFadeOut(startButton, GameController.fadeTime, 0);

        Movements.instance.startFadeOut(restart.transform.Find("Level/Line").gameObject, GameController.fadeTime, 0);
        Movements.instance.startFadeOut(restart.transform.Find("Level/LVL").gameObject, GameController.fadeTime, 0);
        Movements.instance.startFadeOut(restart.transform.Find("Level/Level").gameObject, GameController.fadeTime, 0);

        Movements.instance.startFadeOut(restart.transform.Find("Score/Line").gameObject, GameController.fadeTime, 0);
        Movements.instance.startFadeOut(restart.transform.Find("Score/Score").gameObject, GameController.fadeTime, 0);
        Movements.instance.startFadeOut(restart.transform.Find("Score/Attempt").gameObject, GameController.fadeTime, 0);

        Movements.instance.startFadeOut(restart.transform.Find("Trophy").gameObject, GameController.fadeTime, 0);
        Movements.instance.startFadeOut(restart.transform.Find("Trophy/Best").gameObject, GameController.fadeTime, 0);

        Movements.instance.startFadeOut(restart.transform.Find("GameOver").gameObject, GameController.fadeTime, 0);

        // An exception from fading the big score is caught here, so the score fade-in and button
        // steps below still run.
        try
        {
            Movements.instance.startFadeOut(bigScore, GameController.fadeTime, 0);
        }
        catch (Exception)
        {

        }

        // The score UI fades in once the menu fade has had its full duration.
        Movements.instance.executeWithDelay(ScoreController.instance.enableScore, GameController.fadeTime);

        startButton.GetComponent<Button>().enabled = false;

        // Clearing restarted means a later reload, such as a continue, opens with the game-over
        // panel hidden.
        restarted = false;
    }

    public void hideUI()
    {
        logo.SetActive(false);
        leaderboardButton.SetActive(false);
        logoUI.SetActive(false);
        startButton.SetActive(false);
        startButton.GetComponent<Button>().enabled = false;
    }

    public void toggleMusic()
    {
        // Any fade still running on the button is stopped first so two fades do not fight over its
        // alpha. A muted button rests at 0.2 alpha, the same value Awake applies.
        if (PlayerPrefsManager.getMusic())
        {
            if (fading!=null)
            {
                StopCoroutine(fading);
            }
            fading = Movements.instance.startFadeOut(musicButton, GameController.fadeTime, 0.2f);
            SoundManager.instance.startFadeOut();
            PlayerPrefsManager.setMusic(false);
        }
        else
        {
            if (fading!=null)
            {
                StopCoroutine(fading);
            }
            fading = Movements.instance.startFadeIn(musicButton, GameController.fadeTime, 1);
            SoundManager.instance.startFadeIn();
            PlayerPrefsManager.setMusic(true);
        }
    }

    public void openContiune()
    {
        contiune.SetActive(true);
        Time.fixedDeltaTime = EvnelorUtils.defaultFixedDeltaTime;
        // A near-zero time scale all but stops physics and scaled time while the continue panel is
        // up. The spawner and background coroutines are stopped and running is cleared, so
        // scrolling and touch stop too.
        Time.timeScale = 0.001f;
        Spawner.instance.stop();
        BackgroundController.instance.stop();
        GameController.running = false;

        GoogleAnalyticsScript.instance.LogEvent("Rewarded", "Screen", string.Empty, 0);
    }

    public void noThanksClicked()
    {
        GoogleAnalyticsScript.instance.LogEvent("Game", "No Thanks", string.Empty, 0);
    }

    public void openMenu()
    {
        restarted = true;
        GameController.fastStart = false;
        EvnelorUtils.openScene("Game");
    }

    public void openMenuWithInterstitial()
    {
        openMenu();
        AdManager.instance.showInterstitial();
    }

    /// <summary>
    /// With no network, the Android class shows a message and nothing else happens. Otherwise the
    /// video is requested, GameController.rewarded is cleared so a second death goes to the menu,
    /// and the game continues at once.
    /// </summary>
    public void rewardedClicked()
    {        
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {           
            AndroidJavaClass jc0 = new AndroidJavaClass("com.hatred.regret.Dravovan");
            jc0.CallStatic("oPushMessage", "No Internet!");
            return;
        }
        AndroidJavaClass jc1 = new AndroidJavaClass("com.hatred.regret.Dravovan");
        jc1.CallStatic("oVideo");
        GameController.rewarded = false;
        instance.contiuneGame();
    }

    public void contiuneGame()
    {
        // fastStart makes init skip the menu and start the run immediately. contiuned makes
        // startScore keep score, level count and done levels, and makes init hide the start
        // background.
        GameController.fastStart = true;
        GameController.contiuned = true;
        GameController.rewarded = false;
        Debug.Log("contiuned");
        EvnelorUtils.openScene("Game");
    }

    public void openTutorial()
    {
        // int.Parse throws on a non-number, leaving the scene as it is. A set level makes Spawner
        // keep spawning that level.
        GameController.level = int.Parse(debug.transform.Find("InputField").GetComponent<InputField>().text);
        GameController.rewarded = false;
        EvnelorUtils.openScene("Game");
    }
}
