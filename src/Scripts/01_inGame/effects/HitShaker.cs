/*
 * Shakes its object with 10-unit diagonal steps every frame for at least half a second, then
 * removes this component.
 */
using UnityEngine;

public class HitShaker : MonoBehaviour {

	private int moveCount;
	private int maxMoveCount = 2;
	private int moveDirX;
	private int moveDirY;
	private float moveDist = 10;

	private float lifetimer;
	private float lifetime = 0.5f;

	// Use this for initialization
	void Start () {
		moveCount = 0;
		moveDirX = -1;
		moveDirY = -1;
		lifetimer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		moveCount++;
		transform.position += new Vector3(moveDirX * moveDist, moveDirY * moveDist, 0);
		moveDirX = -moveDirX;
		if(moveCount == maxMoveCount) {
			moveCount = 0;
			moveDirY = -moveDirY;
		}
		// The cycle (-10,-10), (+10,-10), (-10,+10), (+10,+10) sums to zero, so stopping only at a
		// cycle start leaves the object where it began.
		if(Time.time - lifetimer > lifetime && moveCount == 0 && moveDirY < 0) {
			Destroy(this);
		}
	}
}
