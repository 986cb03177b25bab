using UnityEngine;


/// <summary>
/// Removes strays far from the origin, except objects whose name contains "Back"; a falling object
/// with a parent removes the whole parent.
/// </summary>
public class Destroyer : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.position.magnitude>100&&!gameObject.name.Contains("Back"))
        {
            try
            {
                if (transform.parent.childCount <= 1)
                {
                }
            }
            catch (System.Exception)
            {
            }
            
            Destroy(gameObject);
        }
        else if (transform.position.y < -100)
        {
            // Throws if this object has no parent.
            Destroy(transform.parent.gameObject);
        }
    }
}
