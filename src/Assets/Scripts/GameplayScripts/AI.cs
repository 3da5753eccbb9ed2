using UnityEngine;
using System.Collections.Generic;

public class AI : MonoBehaviour {

    private List<GameObject> players;
    private List<GameObject> walls;
    private GameObject curTarget;
    private float width;
    private float height;
    private bool avoiding;
    private float avoidTimer;
    private float avoidTime = 1.0f;
    private bool offense;
    private float offenseTimer;
    private float offenseTime = 1f;
    private bool activated;
    private float activateTimer;
    private float activateTime = 0.5f;
    private float wallHeight;
    private float targetTimer;
    private float targetTime = 3f;
    private float sortWallTimer;
    private float sortWallTime = 2f;
	// Use this for initialization
	void Start () {
        //find all walls
        walls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Wall"));
        walls.Sort((GameObject t1, GameObject t2) => t1.transform.position.x.CompareTo(t2.transform.position.x));
        players = new List<GameObject>(GameObject.FindGameObjectsWithTag("Player"));
        for (int i = 0; i < players.Count; i++)
        {
            if (players[i].GetInstanceID() == gameObject.GetInstanceID())
            {
                players.RemoveAt(i);
                break;
            }
        }
        width = renderer.bounds.size.y / 2f;
        height = renderer.bounds.size.x / 2f;
        avoiding = false;
        offense = true;
        targetTimer = Time.time - targetTime - 1.0f;
        sortWallTimer = Time.time;
	}
    //delete the walls that have fall off
    private void RemoveDeadWalls()
    {
        for(int i = walls.Count - 1; i >= 0; i--)
        {
            if(walls[i].transform.position.y < -500f)
            {
                walls.RemoveAt(i);
            }
        }
    }
	// Update is called once per frame
	void Update () {
        bool walling = false;
        RemoveDeadWalls();
        //make sure ai is still active
        if (!activated || (activated && Time.time - activateTimer < activateTime))
            return;
        TryUpdateTarget();
        if (GetComponent<Jump>().CurJumps() >= 4)
        {
            offense = false;
            MoveToWall();
            avoiding = false;
            walling = true;
        }
        else if(!avoiding)
        {
            if(avoiding = CheckAvoid())
            {
                avoidTimer = Time.time;
                offense = false;
            }
        }
        if(avoiding && Time.time - avoidTimer < avoidTime)
        {
            Avoid();
        }
        else
        {
            avoiding = false;
            if (!walling)
                offense = true;
        }
        if(offense)
        {
            MoveToTarget();
            TryPositionAttack();
            TryAttack();
        }
	}
    //update the target
    private void TryUpdateTarget()
    {
        if (Time.time - targetTimer >= targetTime)
        {
            curTarget = null;
            while (curTarget == null ||
                curTarget.GetInstanceID() == gameObject.GetInstanceID() ||
                curTarget.GetComponent<PlayerData>().lives == 0)
            {
                curTarget = players[UnityEngine.Random.Range(0, players.Count)];
            }
            //update the timer
            targetTimer = Time.time;
        }
    }
    //let ai know that it can start doing things so that there is no choppiness at the beginning of the game
    public void ActivateAI()
    {
        activated = true;
        activateTimer = Time.time;
    }
    //let ai know that it should stop working in the background e.g. when the game is paused
    public void DeactivateAI()
    {
        activated = false;
    }
    //this is the ai's state for when it is stuck in pillar mode
    private void MoveToWall()
    {
        Debug.Log(Time.time + " Moving to wall");
        float dist = float.MaxValue;
        float moveDir = 1;
        GameObject wall = walls[0];
        if (!GetComponent<Fall>().enabled)
        {
            GetComponent<Fall>().enabled = true;
            GetComponent<Fall>().StartFall();
        }
        //find closest wall to land on if the ai wants to stop being in pillarmode
        foreach(GameObject w in walls)
        {
            float curDist = Mathf.Abs(Vector3.Distance(w.transform.position, transform.position));
            if(curDist < dist)
            {
                dist = curDist;
                if (w.renderer != null)
                {
                    wallHeight = w.renderer.bounds.size.x / 2f;
                    wall = w;
                }
            }
        }
        //If the player is to the right of the wall then move left
        if (transform.position.x > wall.transform.position.x)
            moveDir = -moveDir;
        //If the player is above the wall then start falling. If the player is below the wall then jump if able.
        if (transform.position.y < wall.transform.position.y + wallHeight)
        {
            if (GetComponent<Jump>().IsJumping())
            {
                GetComponent<Jump>().ContinueJump();
            }
            else
            {
                GetComponent<Jump>().StartJump();
                Spike s = GetComponent<Spike>();
                if (s != null)
                    s.CancelSpike();
            }
                
        }
        else
        {
            Debug.Log(Time.time + " Moving to wall not jumping");
        }
        GetComponent<Move>().DoMove(moveDir);
    }
    //this is the ai's state for when they want to jump attack
    private void TryAttack()
    {
        if (transform.position.x - width < curTarget.transform.position.x &&
            transform.position.x + width > curTarget.transform.position.x)
        {
            if (transform.position.y - curTarget.transform.position.y > 0f &&
                transform.position.y - curTarget.transform.position.y < height * 2f)
            {
                Debug.Log(Time.time + " Jump Attacking");
                GetComponent<Jump>().StartJump();
            }
        }
    }
    //this is the ai's state for where they are in relative position to their target where they prepare to jump attack
    private void TryPositionAttack()
    {
        if (transform.position.x - width < curTarget.transform.position.x &&
            transform.position.x + width > curTarget.transform.position.x)
        {
            if (transform.position.y - curTarget.transform.position.y > 0f)
            {
                if (transform.position.y - curTarget.transform.position.y > height * 2.5)
                {
                    Debug.Log(Time.time + " Fast falling");
                    GetComponent<Fall>().FastFall();
                    return;
                }
            }
        }
        GetComponent<Fall>().CancelFastFall();
    }
    //this is the ai's state for when they want to engage their target
    private void MoveToTarget()
    {
        float moveDir = -1;
        //If the player is above then start falling. If the player is below then jump if able.
        if (transform.position.y - height * 3f <= curTarget.transform.position.y)
        {
            if (GetComponent<Jump>().IsJumping())
            {
                GetComponent<Jump>().ContinueJump();
            }
            else
            {
                if (!GetComponent<Fall>().enabled)
                {
                    GetComponent<Fall>().enabled = true;
                    GetComponent<Fall>().StartFall();
                }
                GetComponent<Jump>().StartJump();
                Spike s = GetComponent<Spike>();
                if (s != null)
                    s.CancelSpike();
            }
        }
        //if the target is to the left of ai, move left, else move right
        if (curTarget.transform.position.x > transform.position.x)
            moveDir = -moveDir;
        //if the target is really close then move very slowly because you dont want to overshoot
        if (Mathf.Abs(curTarget.transform.position.x - transform.position.x) < width * 1.2f)
        {
            moveDir *= .2f;
        }
        if (!GetComponent<Fall>().enabled)
        {
            GetComponent<Fall>().enabled = true;
            GetComponent<Fall>().StartFall();
        }
        GetComponent<Move>().DoMove(moveDir);
    }
    //this is the ai's state for when they want to stay away from their target
    private void Avoid()
    {
        Debug.Log(Time.time + " Avoiding");
        float moveDir = 1;
        //if the target is to the left of ai, move right, else move left
        if (curTarget.transform.position.x > transform.position.x)
            moveDir = -moveDir;
        //If the player is below then jump if able.
        if (transform.position.y - height * 3f <= curTarget.transform.position.y)
        {
            Debug.Log(Time.time + " Avoid jump");
            if (GetComponent<Jump>().IsJumping())
            {
                GetComponent<Jump>().ContinueJump();
            }
            else
            {
                if (!GetComponent<Fall>().enabled)
                {
                    GetComponent<Fall>().enabled = true;
                    GetComponent<Fall>().StartFall();
                }
                GetComponent<Jump>().StartJump();
                Spike s = GetComponent<Spike>();
                if (s != null)
                    s.CancelSpike();
            }
        }
        if (!GetComponent<Fall>().enabled)
        {
            GetComponent<Fall>().enabled = true;
            GetComponent<Fall>().StartFall();
        }
        GetComponent<Move>().DoMove(moveDir);
    }
    //if target is coming in with their foot, then move away from them
    private bool CheckAvoid()
    {
        if (transform.position.x - width < curTarget.transform.position.x &&
            transform.position.x + width > curTarget.transform.position.x)
        {
            if (curTarget.transform.position.y - transform.position.y > 0f &&
                curTarget.transform.position.y - transform.position.y < height * 2f)
            {
                return true;
            }
        }
        return false;
    }
}
