/*
 * Moves a smoke puff along dir at 20 units per second and fades its first child's material alpha
 * by 0.5 per second, then destroys the whole object 1.5 seconds after Start.
 */
using UnityEngine;

public class SmokeIntro : MonoBehaviour {

	private float lifeTimer;
	private float lifeTime = 1.5f;
	private float moveSpeed = 20;
	private float fadeSpeed = 0.5f;
	public Vector3 dir;

	// Use this for initialization
	void Start () {
		lifeTimer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - lifeTimer > lifeTime)
		{
			Destroy(this.gameObject);
		}
		else
		{
			transform.position += dir * Time.deltaTime * moveSpeed;

			Color c = transform.GetChild(0).renderer.material.color;
			if (c.a > 0)
			{
				c.a -= fadeSpeed * Time.deltaTime;
				transform.GetChild(0).renderer.material.color = c;
			}
		}
	}
}
