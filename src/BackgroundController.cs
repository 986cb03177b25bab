/*
 * Scrolls a stack of background tiles downward while a run is active, and uses a coroutine to add
 * a new tile on top at the rate the stack moves. Each tile's gradient strip takes the previous
 * tile's main color, so neighbouring tiles blend. Tiles that have fallen below the view are
 * destroyed as new ones arrive. stop needs the coroutine handle that start stores, so start must
 * run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
    public static BackgroundController instance;

    public GameObject backgroundPrefab;
    public static float speed = 1.34f;

    Coroutine spawning;

    Color bottom;
    Color top;
    int index;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        index = 0;
        // Seed color for the first tile's gradient. Later tiles take the previous tile's random
        // top color instead.
        bottom = EvnelorUtils.Color(243, 207, 212);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.running)
        {
            // Moving the parent scrolls every child tile together at 1.5 times speed, the rate the
            // spawner's wait assumes.
            this.transform.position += Vector3.down * Time.deltaTime * speed *1.5f;
        }
    }

    public void stop()
    {
        StopCoroutine(spawning);
    }

    public void start()
    {
        spawning = StartCoroutine(spawner());
    }

    public void spawnBackground()
    {
        GameObject temp = Instantiate(backgroundPrefab);
        temp.transform.SetParent(this.transform);
        // Tiles sit 12 units apart starting at 12.83 in local space, so index 0 is at 12.83 and
        // index 3 at 48.83.
        temp.transform.localPosition = Vector3.up * (12.83f+12*index);

        temp.transform.Find("Grad").GetComponent<SpriteRenderer>().color = bottom;

        
        top = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));

        temp.GetComponent<SpriteRenderer>().color = top;
        bottom = top;

        // On odd tiles, one time in five (rand 0 out of 0–4), both borders show, and the tile and
        // its gradient turn a fixed red. The next tile's gradient then gets a fresh random color
        // rather than this tile's top color.
        if (index % 2 == 1)
        {
            int rand = UnityEngine.Random.Range(0, 5);

            if (rand==0)
            {
                temp.transform.Find("TopBorder").gameObject.SetActive(true);
                bottom = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
                temp.GetComponent<SpriteRenderer>().color = EvnelorUtils.Color(230, 88, 82);
            }

            if (rand == 0)
            {
                temp.transform.Find("BotBorder").gameObject.SetActive(true);
                temp.transform.Find("Grad").GetComponent<SpriteRenderer>().color = EvnelorUtils.Color(230, 88, 82);
            }
        }

        index++;

        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject go = transform.GetChild(i).gameObject;
            // Tiles are removed by world height once the scroll takes them below y = -20. Destroy
            // takes effect after the frame, so the loop's child indices stay valid.
            if (go.transform.position.y < -20)
            {
                Destroy(go);
            }
        }
        
    }

    IEnumerator spawner()
    {
        while (true)
        {
            spawnBackground();

            // The next tile is due once the stack has scrolled one 12-unit tile, about 6 seconds.
            yield return new WaitForSeconds(12 / (speed * 1.5f));
        }
        
    }
}
