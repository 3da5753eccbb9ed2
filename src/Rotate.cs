using UnityEngine;

public class Rotate : MonoBehaviour {

	public float rotSpeed;
	public float rotTime;
	private float rotTimer;

	// Use this for initialization
	void Start () {
		rotTimer = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (Time.time - rotTimer > rotTime)
		{
			Destroy(this);
		}
		else
		{
			transform.Rotate(Vector3.down, Time.deltaTime * rotSpeed);
		}
	}
}
