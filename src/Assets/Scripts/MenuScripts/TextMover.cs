/*
 * Slides an object to targetPos at a fixed speed, then enables the next mover in a chain; the last
 * one groups all title text and makes it pulse.
 */
using UnityEngine;

public class TextMover : MonoBehaviour {

	public Vector3 targetPos;
	public float speed;
	private Vector3 dir;

	public GameObject next;

	void Start () {
		dir = targetPos - transform.position;
		dir.Normalize();
	}
	
	// Update is called once per frame
	void Update () {

		Vector3 dir2 = targetPos - transform.position;
		dir2.Normalize();
		// Passing the target flips a component's sign: with the target at x 10 and a start at x 0,
		// dir.x is positive, and past 10 dir2.x turns negative, so the object snaps to the target.
		if(Mathf.Sign(dir.x) == Mathf.Sign(dir2.x) &&
		   Mathf.Sign(dir.y) == Mathf.Sign(dir2.y) &&
		   Mathf.Sign(dir.z) == Mathf.Sign(dir2.z))
		{
			transform.position += Time.deltaTime*speed*dir;
		}
		else
		{
			transform.position = targetPos;
			if(next != null)
				next.GetComponent<TextMover>().enabled = true;
			else
			{
				Vector3 avg = Vector3.zero;
				GameObject textObj = new GameObject();

				GameObject[] tagged = GameObject.FindGameObjectsWithTag("TitleText");

				for(int i=0;i<tagged.Length;i++)
					avg += tagged[i].transform.position;

				avg /= tagged.Length;

				textObj.transform.position = avg;

				for(int i=0;i<tagged.Length;i++)
					tagged[i].transform.parent = textObj.transform;
				
				BouncyScaler scale = textObj.AddComponent<BouncyScaler>();
				scale.targetScale = 1.03f;
				scale.scaleSpeed  = 0.04f;
				scale.epsilon     = 0.005f;
			}

			Destroy(this);
		}
	}
}
