/*
 * Slides the object along world X by dist at speed per second, in the direction of dir's sign.
 * Then it snaps once to the exact end point.
 */
using UnityEngine;

public class PositionCharacterBGs : MonoBehaviour 
{
	public int dir;
	public float speed;
	public float dist;
	private float curDist;
	private Vector3 startPos;
	private bool done;

	// Use this for initialization
	void Start () 
	{
		curDist = 0;
		startPos = transform.position;
		done = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (curDist < dist) {
			curDist += speed * Time.deltaTime;
			transform.position = transform.position + (Vector3.right * dir * speed * Time.deltaTime);
		} else if (!done) {
			done = true;
			// Removes the last frame's overshoot. For example, dist 10 and dir -1 end exactly 10
			// units left of the start.
			startPos = startPos + (Vector3.right * dist * dir);
			transform.position = startPos;
		}
			
	}
}
