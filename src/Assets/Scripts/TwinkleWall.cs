/*
 * Finds every object tagged Wall at start and gives each wall its own random wait of 0 to 4
 * seconds. When a wall's wait runs out, a new wait is drawn. Then, if the shared Twinkle counter
 * is below its limit, one random child of that wall gets Twinkle and Rotate components with random
 * rotation settings.
 */
using UnityEngine;
using System.Collections.Generic;

//
// This class is a module that twinkles walls randomly (like some stars)
//
public class TwinkleWall : MonoBehaviour {
	
	private const float maxTimer = 4;
	private const float minTimer = 0;
	
	/// <summary>
	/// walls, twinkleTimers and twinkleRunningTimers are parallel lists: index i in each refers to
	/// the same wall.
	/// </summary>
	private List<GameObject> walls;
	private List<float> twinkleTimers;
	private List<float> twinkleRunningTimers;
	
	// Use this for initialization
	void Start () {
		
		walls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Wall"));
		twinkleTimers = new List<float>();
		twinkleRunningTimers = new List<float>();
		
		foreach (GameObject wall in walls)
		{
			twinkleTimers.Add(Random.Range(minTimer, maxTimer));
			twinkleRunningTimers.Add(Time.time);
		}
	}
	
	// Update is called once per frame
	void Update () {
		for (int i = 0; i < twinkleTimers.Count; i++)
		{
			if (Time.time - twinkleRunningTimers[i] > twinkleTimers[i])
			{
				twinkleRunningTimers[i] = Time.time;
				twinkleTimers[i] = Random.Range(minTimer, maxTimer);
				if (Twinkle.twinkleCounter < Twinkle.maxTwinkles)
				{
					int index = Random.Range(0, walls[i].transform.GetChildCount());
					GameObject spikeToRotate = walls[i].transform.GetChild(index).gameObject;
					// A child that already has either component is skipped, so a second pair is
					// never stacked on it.
					if (spikeToRotate.GetComponent<Rotate>() == null && spikeToRotate.GetComponent<Twinkle>() == null)
					{
						Twinkle twinkleModule = spikeToRotate.AddComponent<Twinkle>();
						twinkleModule.twinkleSpeed = 1.0f;
						Rotate rotModule = spikeToRotate.AddComponent<Rotate>();
						rotModule.rotTime = Random.Range(1f, 2f);
						rotModule.rotSpeed = Random.Range(30f, 70f);
					}
				}
			}
		}
	}
}
