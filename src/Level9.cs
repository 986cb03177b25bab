using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drops 15 small spinning squares one after another, 0.7 seconds apart, each at a random
/// horizontal offset.
/// </summary>
public class Level9 : MonoBehaviour
{
    public GameObject squarePrefab;

    int count;
    // Start is called before the first frame update
    void Start()
    {
        count = 15;
        StartCoroutine(spawn());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator spawn()
    {
        GameObject temp = Instantiate(squarePrefab);
        temp.transform.localScale = Vector3.one * 0.3f;
        temp.transform.position = transform.position + Vector3.right * Random.Range(-5f, 5f)+Vector3.down*5;
        temp.name = transform.name;
        Rigidbody2D rigidbody = temp.transform.GetComponent<Rigidbody2D>();
        // Speed is the background scroll speed times 1.5; it is set again after 0.1 seconds
        // in case the body changed it.
        rigidbody.velocity = Vector2.down * BackgroundController.speed * 1.5f;


        yield return new WaitForSeconds(0.1f);

        rigidbody.velocity = Vector2.down * BackgroundController.speed * 1.5f;

        rigidbody.angularVelocity = Random.Range(-600f, 600f);
        yield return new WaitForSeconds(0.6f);
        count--;

        if (count>0)
        {
            // Each round starts the next as a new coroutine until count hits zero.
            StartCoroutine(spawn());
        }
    }
}
