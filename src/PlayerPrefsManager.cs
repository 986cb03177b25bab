using UnityEngine;

/// <summary>
/// Attempts, best score and the music setting, saved in PlayerPrefs.
/// </summary>
public static class PlayerPrefsManager
{
    public static void increaseAttempt()
    {
        PlayerPrefs.SetInt("attempt", getAttempt() + 1);
    }

    public static int getAttempt()
    {
        return PlayerPrefs.GetInt("attempt", 0);
    }

    public static int getBest()
    {
        return PlayerPrefs.GetInt("best", 0);
    }

    /// <summary>
    /// Keeps the higher of the saved best and this score.
    /// </summary>
    public static void checkBest(int score)
    {
        if (score > getBest())
        {
            PlayerPrefs.SetInt("best", score);
        }
    }

    /// <summary>
    /// Music is on until it is turned off.
    /// </summary>
    public static bool getMusic()
    {
        return PlayerPrefs.GetInt("music", 1) == 1;
    }

    public static void setMusic(bool on)
    {
        PlayerPrefs.SetInt("music", on ? 1 : 0);
    }
}
