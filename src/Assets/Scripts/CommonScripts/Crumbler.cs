using UnityEngine;
using System.Collections.Generic;

public class Crumbler : MonoBehaviour {

    private float crumbleTimer;
    private float crumbleTime = 30f;
    private float fallTimer;
    private float fallTime = 5f;
    private float rotSpeed = .15f;
    private List<GameObject> walls;
    private int wall1;
    private int wall2;
    private bool waitingToCrumble;
    private bool canFall;
    private float gravity = 3f;
	void Start () {
        //get the sidewalls
        walls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Wall"));
        // Sorting by x puts the leftmost wall at index 0 and the rightmost at the end, so the two
        // indices can step inward from both sides.
        walls.Sort((GameObject t1, GameObject t2) => t1.transform.position.x.CompareTo(t2.transform.position.x));        
        crumbleTimer = Time.time;
        wall1 = 0;
        wall2 = walls.Count - 1;
        waitingToCrumble = true;
        canFall = false;
	}
	void Update () {
        //start falling the sidewalls inward after the crumble timer has passed
        if(waitingToCrumble && Time.time - crumbleTimer > crumbleTime)
        {
            waitingToCrumble = false;
            canFall = true;
            fallTimer = Time.time;
            // Added only once, because waitingToCrumble is cleared just above and never set again.
            GameObject.Find("Main Camera").AddComponent<CameraShaker>();
        }
        //a timer to delay walls smoothly going inward
        if(canFall && Time.time - fallTimer > fallTime)
        {
            fallTimer = Time.time;
            wall1++;
            wall2--;
            // Stops once the indices meet or cross. With 5 walls the pairs (0,4) and (1,3) fall,
            // then 2 >= 2 ends it and the middle wall never moves.
            if(wall1 >= wall2)
            {
                canFall = false;
            }
        }
        //fall the walls and rotate them so they dont fall perfectly straight down by themselves
        if (!waitingToCrumble && canFall)
        {
            // Opposite angle signs make the two walls of a pair tilt as mirror images about the z
            // axis.
            walls[wall1].transform.RotateAround(new Vector3(0f, 0f, 1f), rotSpeed * Time.deltaTime);
            walls[wall2].transform.RotateAround(new Vector3(0f, 0f, 1f), -rotSpeed * Time.deltaTime);

            // The drop per frame grows with time since fallTimer. At 2 s it is 2 * 3 = 6 units per
            // frame, and it restarts for each new pair.
            walls[wall1].transform.position = new Vector3(walls[wall1].transform.position.x,
                                        walls[wall1].transform.position.y - (Time.time - fallTimer) * gravity,
                                        walls[wall1].transform.position.z);

            walls[wall2].transform.position = new Vector3(walls[wall2].transform.position.x,
                                        walls[wall2].transform.position.y - (Time.time - fallTimer) * gravity,
                                        walls[wall2].transform.position.z);
        }
        
	}
    //By restarting timer you can wait for a period of interaction with the sidewalls before the sidewalls fall
    public void ResetTimer()
    {
        // This only delays the crumble while waitingToCrumble is still true. Once falling has
        // begun, it has no effect.
        crumbleTimer = Time.time;
    }
}
