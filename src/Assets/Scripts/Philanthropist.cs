/*
 * Blinks the first child's renderer on and off without end, showing it for 1.2 seconds and hiding
 * it for 0.5.
 */
using UnityEngine;

public class Philanthropist : MonoBehaviour {
	float displaytimer;
	float showtime = 1.2f;
	float hidetime = 0.5f;
	float displaytime;
	GameObject text;
	bool showing;
	int showCount;

	// Use this for initialization
	void Start () {
		this.text = this.transform.GetChild(0).gameObject;
		showing = true;
		this.displaytimer = Time.time;
		this.displaytime = this.showtime;
	}
	
	// Update is called once per frame
	void Update () {
		// Each switch restarts the timer and loads the length of the next phase.
		if(Time.time - displaytimer > displaytime) {
			displaytimer = Time.time;
			if(showing) {
				displaytime = hidetime;
				showing = false;
				text.renderer.enabled = false;
			} else {
				displaytime = showtime;
				showing = true;
				text.renderer.enabled = true;
			}
		}
	}
}
