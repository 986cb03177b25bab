using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Present in the scene; does nothing yet.
/// </summary>
public class FacebookController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
