/*
 * Handles the player's death on hitting an Enemy-tagged object. It stops scoring, records the best
 * score, hides the player and slows time. It then bursts the shrapnel children outward with a
 * flash. After a short delay it opens either the continue offer or the game-over menu, chosen by
 * the rewarded flag and by whether a rewarded video is available.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject flash;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnCollisionStay2D(Collision2D coll)
    {
        
    }

    void OnCollisionEnter2D(Collision2D coll)
    {
        if (coll.gameObject.tag=="Enemy")
        {
            #region Google Analytics
            GoogleAnalyticsScript.instance.LogEvent("Game", "Game Over", string.Empty, 0);
            #endregion

            GameController.contiuned = false;

            RaycastHit hitInfo;

            // Casts a 3D ray from the camera through the player's screen position. If it hits a 3D
            // collider, the parent's name, set by Spawner to the level index, becomes
            // Spawner.lastIndex so a continue restarts at that level. int.Parse throws if the name
            // is not a number.
            Ray ray = Camera.main.ScreenPointToRay(Camera.main.WorldToScreenPoint(transform.position));
           
            Debug.Log("raycast");


            if (Physics.Raycast(ray,out hitInfo))
            {            
                Transform temp = hitInfo.transform;
                
                Spawner.lastIndex = int.Parse(temp.parent.name);

                Debug.Log("hit  " + temp.name +"  "+ temp.parent.name+ "   "+ Spawner.lastIndex );
            }

            Debug.Log(Spawner.lastIndex.ToString());

            ScoreController.instance.stopScore();
            PlayerPrefsManager.checkBest((int)ScoreController.score);

            // Disabling the collider stops later contacts from running this handler again.
            GetComponent<CircleCollider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            Time.timeScale = 0.2f;
            // fixedDeltaTime is scaled by the same 0.2 as timeScale, so physics takes as many
            // steps per scaled second in slow motion.
            Time.fixedDeltaTime *= 0.2f;

            GameObject go = transform.Find("Sharpnels").gameObject;
            go.SetActive(true);

            for (int i = 0; i < go.transform.childCount; i++)
            {
                GameObject sharp = go.transform.GetChild(i).gameObject;

                Rigidbody2D rb = sharp.GetComponent<Rigidbody2D>();

                // Each shard is pushed away from the shrapnel root along its own offset, with a
                // force of 100–500 and a spin of up to ±200.
                Vector3 dir = sharp.transform.position - go.transform.position;
                dir.Normalize();
                rb.AddForce(dir*Random.Range(100f, 500f));

                rb.angularVelocity = Random.Range(-200f, 200f);
            }

            flash.SetActive(true);
            Movements.instance.startFadeOut(flash, 0.21f, 0);

            Debug.Log("ads, " + IronSource.Agent.isRewardedVideoAvailable());


            // A continue is offered only when a video is available and GameController.rewarded is
            // still true. A continue clears that flag, so a second death in the same run goes to
            // the menu.
            if (IronSource.Agent.isRewardedVideoAvailable())
            {
                if (!GameController.rewarded)
                {
                    Movements.instance.executeWithDelay(openMenu,0.2f); 
                    GoogleAnalyticsScript.instance.LogEvent("Game", "Level Score", string.Empty, Spawner.levelCount);
                }
                else
                {
                    Movements.instance.executeWithDelay(GameUIController.instance.openContiune, 0.2f);
                }
            }else
            {
                Movements.instance.executeWithDelay(openMenu, 0.2f);
            }
        }
    }


    public void openMenu()
    {
        GameController.fastStart = false;
        GameUIController.restarted = true;
        // Resets rewarded so the next fresh run can offer a continue again.
        GameController.rewarded = true;
        EvnelorUtils.openScene("Game");
    }

}
