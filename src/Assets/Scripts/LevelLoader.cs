/*
 * Waits until the given audio source stops playing, then loads a level by name if the string
 * overload of Initialize was used, otherwise by index.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {

	private AudioSource audioSrc;
	private int levelId;
	private string levelString;

	public void Initialize(AudioSource a, int l)
	{
		audioSrc = a;
		levelId = l;
	}

	public void Initialize(AudioSource a, string l)
	{
		audioSrc = a;
		levelString = l;
	}

	// Update is called once per frame
	void Update () 
	{
		if(audioSrc != null && audioSrc.isPlaying == false)
		{
			if(levelString == null) 
			{
				Application.LoadLevel(levelId);
			}
			else
			{
				Application.LoadLevel(levelString);
			}
		}
	}
}
