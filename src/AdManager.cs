/*
 * Keeps a single ad helper alive across scene loads and turns ad events into game flow. When a
 * rewarded video closes, the static rewarded flag decides between resuming the run and reloading
 * the Game scene.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    public static AdManager instance;
    string appID;
    BannerView banner;

    public static bool rewarded;

    public static float interstitialColldown = 120;

    public static float lastInterstitialTime = -99999f;

    private void Awake()
    {
        // The first instance survives scene loads, and any later copy, such as the one in a
        // reloaded scene, destroys itself, so instance keeps pointing at the original.
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }

    }

    void RewardedVideoAdClosed()
    {
        Debug.Log("ads, rewarded closed");
        if (rewarded)
        {
            GameController.rewarded = false;
            GameUIController.instance.contiuneGame();
        }else
        {
            EvnelorUtils.openScene("Game");
        }
        
    }

    void RewardedVideoAdRewarded(IronSourcePlacement placement)
    {
        Debug.Log("ads, rewarded rewarded");
        rewarded = true;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnApplicationPause(bool isPaused)
    {
    }

    public void showBanner()
    {
    }

    public void hideBanner()
    {
    }

    public void showInterstitial()
    {
        // AndroidJavaClass is backed by the JNI, so this call works only in an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.hatred.regret.Dravovan");
        jc.CallStatic("oPopupFull");
    }
}
