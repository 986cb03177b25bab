/*
 * Gives a level piece's Rigidbody2D its starting motion when enabled, then changes it as the piece
 * falls past set heights. Mass changes at massHeight, gravity scale at gravityHeight, and an extra
 * velocity and spin are added at velocityHeight. A collision drops gravity to 0.2 unless the piece
 * is locked.
 */
using UnityEngine;

public class StartValues : MonoBehaviour
{
    public Vector3 velocity;
    public Vector2 additionalVelocity;
    public float angularVelocity;
    public float additionalAngular;
    public float gravityScale;
    public float gravityHeight;

    public float velocityHeight;

    public float mass;
    public float massHeight;
    public bool locked; 

    float grav;
    Rigidbody2D rigidbody;
    bool gravChange;
    bool velChange;

    void OnEnable()
    {
        
        gravChange = false;
        velChange = false;
        grav = gravityScale;
        rigidbody = GetComponent<Rigidbody2D>();
        // The starting velocity is 1.5 times the configured value, the same factor the background
        // scroll uses.
        rigidbody.velocity = velocity*1.5f;
        rigidbody.angularVelocity = angularVelocity;
        
    }

    // Update is called once per frame
    void Update()
    {
        // A massHeight of 0 turns this step off. Below that height the mass is reapplied every
        // frame and the piece is unlocked.
        if (transform.position.y <= massHeight&&massHeight!=0)           //MASS CHANGE
        {
            rigidbody.mass = mass;
            
            locked = false;
            

        }

        // The gravity and velocity changes each fire only once, guarded by their flags. The extra
        // velocity and spin are also zeroed after use.
        if (transform.position.y <= gravityHeight&&!gravChange)         //GRAVITY CHANGE
        {
            gravChange = true;
            rigidbody.gravityScale = grav;
        }

        if (transform.position.y <= velocityHeight && !velChange)       //VELOCITY CHANGE
        {
            velChange = true;

            rigidbody.velocity += additionalVelocity;
            rigidbody.angularVelocity += additionalAngular;
            additionalAngular = 0;
            additionalVelocity = Vector2.zero;
        }
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (!locked)
        {
            rigidbody.gravityScale = 0.2f;
        }
    }

    public void setName(string name)
    {
        transform.name = name;
    }
}
