/*
 * Freezes players for pauseTime seconds of real time on a hit. DoHitPause turns off each player's
 * InputHandler, Jump, Fall and Spike where they were on and records which ones. Update turns
 * exactly those back on when the time is up. The four lists are read by position in
 * Globals.players, so that list must keep its order and length between the two calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class HitPause : MonoBehaviour {

	private float pauseTimer;
	private float pauseTime = 0.15f;

	private bool doHitPause;

	private List<bool> inputs;
	private List<bool> jumps;
	private List<bool> falls;
	private List<bool> spikes;

	// Use this for initialization
	void Start () {
		doHitPause = false;

		inputs = new List<bool>();
		jumps = new List<bool>();
		falls = new List<bool>();
		spikes = new List<bool>();
	}
	
	// Update is called once per frame
	void Update () {

		if(doHitPause && Time.realtimeSinceStartup-pauseTimer >= pauseTime) {
			doHitPause = false;

			int idx = 0;
			foreach(GameObject go in Globals.players){
				if(go.GetComponent<InputHandler>() && inputs[idx])
					go.GetComponent<InputHandler>().isEnabled = true;
				if(go.GetComponent<Jump>() && jumps[idx])
					go.GetComponent<Jump>().enabled = true;
				if(go.GetComponent<Fall>() && falls[idx])
					go.GetComponent<Fall>().enabled = true;
				if(go.GetComponent<Spike>() && spikes[idx])
					go.GetComponent<Spike>().enabled = true;
				idx++;
			}

			// Emptied so the next DoHitPause records from index zero again.
			inputs.Clear();
			jumps.Clear();
			falls.Clear();
			spikes.Clear();

		}


	}

	/// <summary>
	/// A second call before the restore appends a new set after the first and restarts the timer.
	/// Components the first call turned off are recorded as false, and the restore reads only the
	/// first set.
	/// </summary>
	public void DoHitPause() {
		doHitPause = true;
		pauseTimer = Time.realtimeSinceStartup;

		foreach(GameObject go in Globals.players){
			if(go.GetComponent<InputHandler>() && go.GetComponent<InputHandler>().isEnabled){
				inputs.Add(true);
				go.GetComponent<InputHandler>().isEnabled = false;
			}else{
				inputs.Add(false);
			}
			if(go.GetComponent<Jump>() && go.GetComponent<Jump>().enabled){
				jumps.Add(true);
				go.GetComponent<Jump>().enabled = false;
			}else{
				jumps.Add(false);
			}
			if(go.GetComponent<Fall>() && go.GetComponent<Fall>().enabled){
				falls.Add(true);
				go.GetComponent<Fall>().enabled = false;
			}else{
				falls.Add(false);
			}
			if(go.GetComponent<Spike>() && go.GetComponent<Spike>().enabled){
				spikes.Add(true);
				go.GetComponent<Spike>().enabled = false;
			}else{
				spikes.Add(false);
			}
		}
	}

}
