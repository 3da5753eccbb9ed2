/*
 * Freezes and restores a match. Pausing sets the time scale to zero and records, for each player
 * in Globals.players, which of its InputHandler, AI, Jump, Fall and Spike components were active.
 * It turns those off and gives the pausing player a pause menu. Unpausing re-enables only the
 * components recorded as active, clears the records and closes that player's menu. The five lists
 * are parallel, with one entry per player in list order, so the player list must keep its order
 * and count between a pause and the next unpause.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pauser : MonoBehaviour {

	private List<bool> 	inputs;
	private List<bool> 	jumps;
	private List<bool> 	falls;
	private List<bool> 	spikes;
	private List<bool>	AIs;
	public bool isPaused;
	/// <summary>
	/// Zero-based index (playerNumber minus one) of the player who paused, kept so DoUnpause can
	/// close that player's menu.
	/// </summary>
	private int playerIdx;
	void Start () {
		isPaused = false;
		inputs = new List<bool>();
		jumps = new List<bool>();
		falls = new List<bool>();
		spikes = new List<bool>();
		AIs = new List<bool>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// i is the zero-based index of the player who pressed pause; it is ignored when unpausing.
	/// </summary>
	public void TogglePause(int i)
	{
		if (!isPaused)
		{
			DoPause(i);
		}
		else 
		{
			DoUnpause();
		}
	}

	public void DoUnpause()
	{
		int count = 0;
		foreach (GameObject g in Globals.players)
		{
			if (g.GetComponent<InputHandler>() && inputs[count])
				g.GetComponent<InputHandler>().isEnabled = true;
			if (g.GetComponent<AI>() && AIs[count])
				g.GetComponent<AI>().enabled = true;
			if (g.GetComponent<Jump>() && jumps[count])
				g.GetComponent<Jump>().enabled = true;
			if (g.GetComponent<Fall>() && falls[count])
				g.GetComponent<Fall>().enabled = true;
			if (g.GetComponent<Spike>() && spikes[count])
				g.GetComponent<Spike>().enabled = true;
			count = count + 1;
		}

		// DoPause appends to these lists, so without clearing, the next pause would leave stale
		// entries at indices 0..n-1 and DoUnpause would read those.
		inputs.Clear();
		jumps.Clear();
		falls.Clear();
		spikes.Clear();
		AIs.Clear();

		isPaused = false;
		Time.timeScale = 1.0f;
		for (int i = 0; i < Globals.players.Count; i++)
		{
			if (Globals.players[i].GetComponent<InputHandler>().playerNumber -1 == playerIdx)
			{
				Globals.players[i].GetComponent<InputHandlerArenaMenu>().Exit();
				break;
			}
		}
	}

	public void DoPause(int i)
	{
		Time.timeScale = 0.0f;
		isPaused = true;
		playerIdx = i;
	
		foreach (GameObject g in Globals.players)
		{
	
			if (g.GetComponent<InputHandler>() && g.GetComponent<InputHandler>().isEnabled)
			{
				inputs.Add(true);
				g.GetComponent<InputHandler>().isEnabled = false;
			}
			else
				inputs.Add(false);
		
			if (g.GetComponent<AI>() && g.GetComponent<AI>().enabled)
			{
				AIs.Add(true);
				g.GetComponent<AI>().enabled = false;
			}
			else
				AIs.Add(false);

			if (g.GetComponent<Jump>() && g.GetComponent<Jump>().enabled)
			{
				jumps.Add(true);
				g.GetComponent<Jump>().enabled = false;
			}
			else
				jumps.Add(false);

			if (g.GetComponent<Fall>() && g.GetComponent<Fall>().enabled)
			{
				falls.Add(true);
				g.GetComponent<Fall>().enabled = false;
			}
			else
				falls.Add(false);

			if (g.GetComponent<Spike>() && g.GetComponent<Spike>().enabled)
			{
				spikes.Add(true);
				g.GetComponent<Spike>().enabled = false;
			}
			else
				spikes.Add(false);
		}

		Debug.Log(Time.time + " Try spawning pause menu");

		for (int j = 0; j < Globals.allPlayers.Count; j++)
		{
			if (Globals.allPlayers[j].GetComponent<InputHandler>().playerNumber - 1 == i)
			{
				Debug.Log(Time.time + " Spawning pause menu");
				Globals.allPlayers[j].AddComponent<InputHandlerArenaMenu>();
				break;
			}
		}
	}
}
