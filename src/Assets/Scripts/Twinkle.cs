using UnityEngine;

public class Twinkle : MonoBehaviour {

	public static int maxTwinkles = 5;
	public static int twinkleCounter; // Total number of Twinkle objects in game
	public float twinkleSpeed;

	private float dir;

	// Use this for initialization
	void Start () {
		twinkleCounter++;
		dir = -1;
	}
	
	// Update is called once per frame
	void Update () {

		// Only the red channel decides direction, so green and blue follow whatever offset they
		// started with.
		Color curEmission = renderer.material.GetColor("_Emission");
		if (dir < 0 && curEmission.r <= 0)
			dir = 1;
		else if (dir > 0 && curEmission.r >= 1) {
			// This removes only the component, after this frame's final colour step below.
			Destroy(this);
		}
		
		curEmission.r += twinkleSpeed * Time.deltaTime * dir;
		curEmission.g += twinkleSpeed * Time.deltaTime * dir;
		curEmission.b += twinkleSpeed * Time.deltaTime * dir;
		renderer.material.SetColor("_Emission", curEmission);
	}

	// Count it out however it ends: finished, or its piece or the scene destroyed first
	void OnDestroy () {
		twinkleCounter--;
	}
}
