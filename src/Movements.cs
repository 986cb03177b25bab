/*
 * Gives other scripts one shared instance, set in Awake, on which timed work runs as coroutines.
 * executeWithDelay waits the given seconds and then calls the action, and both fade starters run
 * the same fade toward the given alpha. Delays and fades advance with Time.deltaTime, so they slow
 * down with Time.timeScale.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs actions after a delay and fades objects, both in game time.
/// </summary>
public class Movements : MonoBehaviour
{
    public static Movements instance;

    void Awake()
    {
        instance = this;
    }

    public void executeWithDelay(Action action, float delay)
    {
        StartCoroutine(delayed(action, delay));
    }

    IEnumerator delayed(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public Coroutine startFadeIn(GameObject target, float time, float alpha)
    {
        return StartCoroutine(fade(target, time, alpha));
    }

    public Coroutine startFadeOut(GameObject target, float time, float alpha)
    {
        return StartCoroutine(fade(target, time, alpha));
    }

    /// <summary>
    /// Brings the alpha of the object's Image, Text or SpriteRenderer colour to the given value.
    /// </summary>
    IEnumerator fade(GameObject target, float time, float alpha)
    {
        Graphic graphic = target.GetComponent<Graphic>();
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();
        // With neither component, the start equals the target and setAlpha changes nothing.
        float from = graphic != null ? graphic.color.a : sprite != null ? sprite.color.a : alpha;

        // A zero or negative time skips the loop and sets the target at once; fading from 1 to 0
        // over 0.5 s at 60 frames a second, alpha falls by about 1/30 per frame.
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            setAlpha(graphic, sprite, Mathf.Lerp(from, alpha, t / time));
            yield return null;
        }
        setAlpha(graphic, sprite, alpha);
    }

    void setAlpha(Graphic graphic, SpriteRenderer sprite, float alpha)
    {
        if (graphic != null)
        {
            EvnelorUtils.changeAlpha(graphic, alpha);
        }
        if (sprite != null)
        {
            Color color = sprite.color;
            color.a = alpha;
            sprite.color = color;
        }
    }
}
