using UnityEngine;

public class Fall : MonoBehaviour {

	public float gravity = 20;
	public float fastFallGravity = 60;
	private bool falling;
	private bool fastFalling;
	private float fallTimer;

	// Update is called once per frame
	void Update () {
		//pull down, faster the longer the fall has gone on
		if (falling) {
			float fallSpeed = (fastFalling ? fastFallGravity : gravity) * (Time.time - fallTimer);
			transform.position = new Vector3(transform.position.x,
				transform.position.y - fallSpeed,
				transform.position.z);
		}
	}

	public void StartFall() {
		falling = true;
		fallTimer = Time.time;
	}

	public void StopFall() {
		falling = false;
		fastFalling = false;
	}

	public void FastFall() {
		fastFalling = true;
	}

	public void CancelFastFall() {
		fastFalling = false;
	}
}
