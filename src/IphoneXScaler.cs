using UnityEngine;

public class IphoneXScaler : MonoBehaviour
{
    /// <summary>
    /// Static so other code can read the last computed factor; stays 1 when the screen is not
    /// narrower.
    /// </summary>
    public static float scale = 1;
    public GameObject top;
    Vector3 leftPos;
    Vector3 rightPos;


    // Use this for initialization
    void Awake()
    {
        scaleScreen();
    }

    // Update is called once per frame
    void Update()
    {
    }

    void scaleScreen()
    {
        float desiredRatio = 750.0f / 1334; //control mobile desired ratio with your intended height
        float currentratio = (float)Screen.width / Screen.height;
        top = transform.Find("TopContainer").gameObject;
        if (currentratio < desiredRatio)
        {
            // Applied only on narrow screens, once in Awake, so the top bar is lowered exactly 70
            // units.
            top.transform.localPosition += Vector3.down * 70f;
            // Ratio below 750/1334 means narrower than the layout; scale shrinks proportionally,
            // e.g. a 1125x2436 screen gives 0.462/0.562 ≈ 0.82.
            scale = currentratio / desiredRatio;
            for (int i = 0; i < transform.childCount; i++)
            {
                GameObject t = transform.GetChild(i).gameObject;
                t.transform.localScale = Vector3.one * scale;
            }
        }
    }
}
