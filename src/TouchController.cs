/*
 * Makes its Rigidbody2D follow the pointer while a run is active. It keeps the pointer-to-object
 * offset captured at each press, so the object does not jump to the finger. Each frame it sets a
 * velocity that would cover 80% of the remaining gap within that frame.
 */
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public static TouchController instance;

    Vector3 lastpos;
    Vector3 newpos;

    Vector3 offset;

    void Awake()
    {
        instance = this;
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        lastpos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        {
            var screenPos = Input.mousePosition;
            var worldPos = Camera.main.ScreenToWorldPoint(screenPos);
            lastpos = worldPos;
        }

    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.running)
        {
            calculateTouch();
        }
    }

    public void start()
    {
        
    }


    void calculateTouch()
    {
        

        if (Input.GetMouseButtonDown(0))
        {
            var screenPos = Input.mousePosition;
            var worldPos = Camera.main.ScreenToWorldPoint(screenPos);
            // The offset lasts until the next press. Before any press it is zero, so the object
            // chases the pointer directly.
            offset  = (transform.position - worldPos);

            offset.z = 0;

            worldPos.z = 0;
            worldPos = worldPos + offset;

            lastpos = worldPos;
        }

        var screenPos2 = Input.mousePosition;
        var newPos = Camera.main.ScreenToWorldPoint(screenPos2);
        newPos.z = 0;
        newPos = newPos + offset;

        newpos = newPos;
        newPos = newPos - transform.position;

        // Example: a 1-unit gap with a deltaTime of 0.0167 gives a velocity of 48 units per
        // second, or about 0.8 units covered that frame.
        GetComponent<Rigidbody2D>().velocity = 0.8f *newPos / Time.deltaTime;

        lastpos = newpos;
    }
}
