using UnityEngine;

public class BouncyScaler : MonoBehaviour {

	public float targetScale;
	public float scaleSpeed;
	public float epsilon;
	private Vector3 startScale;
	private float goal;

	void Start () {
		startScale = transform.localScale;
		goal = targetScale;
	}

	// Update is called once per frame
	void Update () {
		//grow toward the target scale, then shrink back, turning when close enough
		float cur = transform.localScale.x / startScale.x;
		cur += Mathf.Sign(goal - cur) * scaleSpeed * Time.deltaTime;
		transform.localScale = startScale * cur;
		if (Mathf.Abs(goal - cur) < epsilon) {
			goal = (goal == targetScale) ? 1.0f : targetScale;
		}
	}
}
