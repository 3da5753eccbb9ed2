using UnityEngine;

public class SplashMenu : MonoBehaviour 
{
	private float introTimer;
	private float introTime = 2.0f;
	
	// Use this for initialization
	void Start () 
	{
		// The scene's start time. Update compares elapsed time against it.
		introTimer = Time.time;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Time.time - introTimer > introTime)
		{           
			// Runs once more than 2.0 seconds have passed since Start.
			Application.LoadLevel((int)MenuGlobals.SceneSelectEnum.SceneMainMenu);
		}
	}
}
