using System.Collections;
using UnityEngine;

/// <summary>
/// One persistent instance across scene loads holding the music; fades it out and in.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance;

    public static float fadeTime = 1f;

    AudioSource music;
    Coroutine fading;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this.gameObject);

            // The music starts at the volume that the saved setting says.
            music = GetComponent<AudioSource>();
            music.volume = PlayerPrefsManager.getMusic() ? 1 : 0;
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void startFadeOut()
    {
        startFade(0);
    }

    public void startFadeIn()
    {
        startFade(1);
    }

    void startFade(float volume)
    {
        if (fading != null)
        {
            StopCoroutine(fading);
        }
        fading = StartCoroutine(fade(volume));
    }

    IEnumerator fade(float volume)
    {
        float from = music.volume;
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            music.volume = Mathf.Lerp(from, volume, t / fadeTime);
            yield return null;
        }
        music.volume = volume;
    }
}
