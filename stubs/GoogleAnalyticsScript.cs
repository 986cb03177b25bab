// Stand-in for the analytics front (GoogleAnalyticsScript): one instance kept across scene loads
// that only logs the screens and events it is given.
using UnityEngine;

public class GoogleAnalyticsScript : MonoBehaviour
{
    public static GoogleAnalyticsScript instance;

    void Awake()
    {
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

    public void LogScreen(string title)
    {
        Debug.Log("analytics screen " + title);
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("analytics event " + category + ", " + action + ", " + label + ", " + value);
    }
}
