/*
 * Animates shader reveal properties in three phases. First _LeftX and _RightX rise together at 0.8
 * per second, with _RightX trailing by 0.005. Next _RightY rises with acceleration. Finally both X
 * values are held at 1.
 */
using UnityEngine;

public class ShowPickPlayerBG : MonoBehaviour {

	private float x1;
	private float x2;
	private float y2;
	private float incRate = 0.8f;
	private float incRate2 = 0.01f;
	
	// Use this for initialization
	void Start () 
	{
		x1 = 0.005f;
		x2 = 0f;
		y2 = 0.01f;
		renderer.material.SetFloat("_Progress", 0.0f);
		renderer.material.SetFloat("_LeftX", x1);
		renderer.material.SetFloat("_LeftY", 0f);
		renderer.material.SetFloat("_RightX", x2);
		renderer.material.SetFloat("_RightY", y2);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (x1 < 1.0f) {
			x1 += incRate * Time.deltaTime;
			x2 += incRate * Time.deltaTime;

			renderer.material.SetFloat("_LeftX", x1);
			renderer.material.SetFloat("_RightX", x2);
		} else if (y2 < 1.0f) {
			y2 += incRate2 * Time.deltaTime;
			renderer.material.SetFloat("_RightY", y2);

			// The rate itself grows by 0.8 per second, so _RightY speeds up the longer this phase
			// runs.
			incRate2 += incRate * Time.deltaTime;
		} else {
			// Clamps away any overshoot past 1 left by the first phase's last step.
			renderer.material.SetFloat("_LeftX", 1.0f);
			renderer.material.SetFloat("_RightX", 1.0f);
		}
	}
}
