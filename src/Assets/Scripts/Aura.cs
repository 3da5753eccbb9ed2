/*
 * Pulses this object's scale in and out, reversing direction every 0.2 seconds, while scrolling
 * the first child's material "_VOffset" upward over time. After each frame it places itself next
 * to rootXform.
 */
using UnityEngine;

public class Aura : MonoBehaviour {
	private float auratimer;
	private float auratime = 0.2f;
	private int dir;
	private float scaleRate = 6.0f;	
	public Transform rootXform;
	
	private float curV;
	private float vSpeed;
	
	// Use this for initialization
	void Start () 
	{
		auratimer = Time.time;
		dir = 1;
		
		curV = 0.0f;
		vSpeed = 0.15f;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(Time.time - auratimer > auratime)
		{
			auratimer = Time.time;
			dir = -dir;
		}
		
		// At 6 units per second, each 0.2 second phase changes every axis by about 1.2 before the
		// direction flips back.
		transform.localScale = transform.localScale + ( Vector3.one * dir * scaleRate * Time.deltaTime);
		
		curV += Time.deltaTime * vSpeed;
		
		transform.GetChild(0).renderer.material.SetFloat("_VOffset", curV);
	}
	
	void LateUpdate ()
	{
		// Runs in LateUpdate so it follows rootXform's position for the current frame. The
		// downward offset equals the root collider's depth.
		transform.position = rootXform.position + 
			(Vector3.forward + Vector3.down * rootXform.gameObject.GetComponent<BoxCollider>().bounds.size.z) + Vector3.right * 12.5f; 
	}
}
