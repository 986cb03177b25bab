/*
 * Counts a time-based score while a run is active and shows it beside the level progress.
 * startScore resets the score and Spawner's level state only for a fresh run, so a continue keeps
 * them. stopScore freezes the count at death. score is static, so the game-over screen still reads
 * it after the scene reloads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour
{
    public static ScoreController instance = null;
    public static float score;

    public GameObject scoreObject;
    public GameObject levelObject;
    public GameObject levelText;


    Text scoreText;
    bool running;
    float speed = 0.75f;

    void Awake()
    {
        DontDestroyOnLoad(scoreObject);
        instance = this;
        running = false;
        scoreText = scoreObject.transform.Find("Score").GetComponent<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (running)
        {
            // The score grows by 0.75 per second of scaled time. With the 1.2 time scale set in
            // init, that is 0.9 per real second, so reaching 60 takes about 67 real seconds.
            score += speed * Time.deltaTime;
            scoreText.text = score.ToString("F0");
        }
    }

    public void enableScore()
    {
        Movements.instance.startFadeIn(levelObject.transform.Find("LVL").gameObject, 0.2f, 1);
        // Caption labels fade to about 0.59 alpha (150 of 255), and value labels fade to full
        // alpha.
        Movements.instance.startFadeIn(levelObject.transform.Find("Line").gameObject, 0.2f, 0.5882353f);
        Movements.instance.startFadeIn(levelObject.transform.Find("Level").gameObject, 0.2f, 0.5882353f);

        Movements.instance.startFadeIn(scoreObject.transform.Find("Score").gameObject, 0.2f, 1);
        Movements.instance.startFadeIn(scoreObject.transform.Find("Line").gameObject, 0.2f, 0.5882353f);
        Movements.instance.startFadeIn(scoreObject.transform.Find("Distance").gameObject, 0.2f, 0.5882353f);
    }

    public void startScore()
    {
        if (!GameController.contiuned)
        {
            score = 0;
            Spawner.levelCount = 0;
            Spawner.lastIndex = 0;
            Spawner.doneLevels = new List<int>();
        }
        
        // levelCount is clamped to 0–55 for display against a fixed "/25".
        levelText.GetComponent<Text>().text = Mathf.Clamp(Spawner.levelCount,0,55).ToString()+" /25";
        scoreText.text = score.ToString("F0");

        running = true;
    }

    public void stopScore()
    {
        running = false;
    }
}
