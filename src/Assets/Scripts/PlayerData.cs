/*
 * Holds per-player match state: lives taken from Globals.stockCount, kill counters and the trailer
 * list that TrailEffect fills. AddKilledCount raises a flag on exactly the third kill
 * (philanthropistCount). The next Update spawns the philanthropy prefab under this player's meter
 * UI if none exists, and resets the count. LateUpdate stores the position after movement so other
 * scripts can read the previous frame's spot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData : MonoBehaviour {

	public int lives;
	public int kills;

	public int killCombo;
	public GameObject aura;

	int killedCount;
	bool activatePhilanthropist;
	GameObject philanthropyObj;
	int philanthropistCount = 3;

	public List<GameObject> trailers;

	public static int maxTrailers = 4;
	public Material followBGMat;
	public Material followFGMat;

	public GameObject followObj;
	public Vector3 lastPos;

	public string charName;

	public void DestroyPhilanthropist()
	{
		if(philanthropyObj != null)
		{
			Destroy(philanthropyObj);
			philanthropyObj = null;
		}
	}

	public void ClearKilledCount()
	{
		this.killedCount = 0;
	}

	public void AddKilledCount()
	{
		this.killedCount++;
		// Equality rather than >= means the flag is set only on the exact hit; Update then zeroes
		// the count.
		if(this.killedCount == this.philanthropistCount)
		{
			activatePhilanthropist = true;
		}
	}

	void Start () {
		this.lastPos = Vector3.zero;
		this.lives = Globals.stockCount;
		this.kills = 0;
		this.killedCount = 0;
		this.activatePhilanthropist = false;
		this.philanthropyObj = null;
		this.trailers = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
		if(this.activatePhilanthropist)
		{
			this.activatePhilanthropist = false;
			if(this.philanthropyObj == null)
			{
				this.philanthropyObj = Instantiate(Resources.Load("Prefabs/philanthropy")) as GameObject;

				// playerNumber is 1-based, so player 1 reads the meter arrays at index 0.
				Vector3 meterpos = Globals.meterUIs[this.GetComponent<InputHandler>().playerNumber - 1].transform.position;

				Renderer rendBG = Globals.meterBGUIs[this.GetComponent<InputHandler>().playerNumber - 1].renderer;

				// Puts the object half the background's width right of the meter and 3.5 heights
				// below it, e.g. meter (0,5) with a 2×0.4 background gives (1,3.6).
				this.philanthropyObj.transform.position = new Vector3(meterpos.x + rendBG.bounds.size.x / 2, meterpos.y - rendBG.bounds.size.y * 3.5f, meterpos.z);
			}
			this.killedCount = 0;
		}
	}

	void LateUpdate()
	{
		if(Globals.difficulty != Globals.DifficultyEnum.DIFFICULTY_HARD)
		{
			Utility.CheckJumpTextDir(this.gameObject, this.transform.localScale);
		}
		this.lastPos = this.transform.position;
	}
}
