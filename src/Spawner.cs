/*
 * Spawns level prefabs one after another at its own position on a fixed cycle of about 14.63
 * seconds, avoiding repeats until every level has been used. lastIndex is the level just spawned
 * and nextIndex is the one queued. The camera background takes the queued level's gradient color.
 * ScoreController.startScore resets the static state for a fresh run and keeps it on a continue,
 * so a continue first spawns the level the player died in. A set GameController.level forces every
 * spawn after the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Spawner : MonoBehaviour
{
    

    public static Spawner instance = null;

    public static int lastIndex;
    public static int nextIndex;
    public static int curIndex;

    public static int levelCount;

    public static List<int> doneLevels;

    public GameObject circle;
    public GameObject square;
    public GameObject backPrefab;

    public GameObject[] levels;

    public Color[,] colors;

    public GameObject levelText;

    GameObject backgroundHolder;

    Coroutine spawn;

    void Awake()
    {
        instance = this;
        // Holds 25 levels with 2 colours each.
        colors = new Color[25,2];
        // Level i, counting from 1, gets the color parsed from entry i-1 in both slots, and its
        // back and gradient sprites are tinted with it. Level 0 keeps its prefab colors. Any
        // lookup that throws is caught and skipped for that level.
        for (int i = 1; i <= EvnelorUtils.colors.Length; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                try
                {
                    colors[i, j] = EvnelorUtils.HexToColor(EvnelorUtils.colors[i-1]);
                }
                catch (System.Exception)
                {
                }
            }

            try
            {
                levels[i].transform.Find("LevelBack").GetComponent<SpriteRenderer>().color = colors[i, 0];
                levels[i].transform.Find("LevelBack/Grad").GetComponent<SpriteRenderer>().color = colors[i, 1];
                levels[i].transform.Find("LevelBack/Grad").gameObject.SetActive(false);
            }
            catch (System.Exception)
            {

            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void start()
    {
        spawn = StartCoroutine(spawner());
    }

    public void stop()
    {
        StopCoroutine(spawn);
    }

    IEnumerator spawner()
    {
        addIndex(0);

        GameObject first = Instantiate(levels[lastIndex]);
        
        first.transform.position = transform.position;

        Camera.main.backgroundColor = first.transform.Find("LevelBack/Grad").GetComponent<SpriteRenderer>().color;

        // BroadcastMessage calls setName on every component under the instance, such as
        // StartValues, so the pieces also carry the level index.
        first.BroadcastMessage("setName", lastIndex.ToString());

        first.name = lastIndex.ToString();

        if (GameController.level!=-1)
        {
            lastIndex = GameController.level;
            nextIndex = GameController.level;
        }

        // On a fresh run the queued level's color is shown at once. On a continue, the camera
        // keeps the current level's color for 12 seconds before switching.
        if (!GameController.contiuned)
        {
            nextIndex = getNextIndex();

            Camera.main.backgroundColor = getNextBackgroundColor();
        }else
        {
            nextIndex = getNextIndex();
            Movements.instance.executeWithDelay(paintBackground, 12);
        }

        if (GameController.level!=-1)
        {
            lastIndex = GameController.level;
            nextIndex = GameController.level;
        }


        // The first spawn also waits a full cycle before the next level appears.
        yield return new WaitForSeconds(14.626866f);

        while (true)
        {
            GameObject temp = Instantiate(levels[nextIndex]);

            addIndex(nextIndex);
            lastIndex = nextIndex;
            temp.BroadcastMessage("setName", nextIndex.ToString());

            temp.transform.position = transform.position;
            temp.name = nextIndex.ToString();

            nextIndex = getNextIndex();

            if (GameController.level!=-1)
            {
                nextIndex = GameController.level;
            }

            Camera.main.backgroundColor = getNextBackgroundColor();

            // levelCount counts the levels spawned after the first one.
            levelCount++;
            levelText.GetComponent<Text>().text = Mathf.Clamp(levelCount, 0, 55).ToString() + " /25";
            yield return new WaitForSeconds(14.626866f);
        }

    }

    /// <summary>
    /// Duplicates are ignored, so the list's Count equals the number of distinct levels used.
    /// </summary>
    public void addIndex(int index)
    {
        if (!doneLevels.Contains(index))
        {
            doneLevels.Add(index);
        }
    }

    public int getNextIndex()
    {
        // Draws random indices until one is not in doneLevels. Once all levels are done, the list
        // is emptied and drawing starts over. Each retry is another recursive call: with 25 levels
        // and 24 done, each draw succeeds 1 time in 25.
        int rand = Random.Range(0, levels.Length);

        if (doneLevels.Count<levels.Length)
        {
            if (!doneLevels.Contains(rand))
            {
                return rand;
            }else
            {
                return getNextIndex();
            }
        }else
        {
            doneLevels = new List<int>();
            return getNextIndex();
        }
    }

    public void lastLevel()
    {
        lastIndex = nextIndex;
    }

    public void paintBackground()
    {
        Camera.main.backgroundColor = getNextBackgroundColor();
    }

    public Color getNextBackgroundColor()
    {
        // Reads the gradient from the prefab asset, not from a spawned instance.
        return levels[nextIndex].transform.Find("LevelBack/Grad").GetComponent<SpriteRenderer>().color;
    }

    public Color getBackgroundColor()
    {
        return levels[lastIndex].transform.Find("LevelBack/Grad").GetComponent<SpriteRenderer>().color;
    }
}
