using UnityEngine;

public class CameraMover : MonoBehaviour {

	//maximum dist on x axis before fail safe kicks in
	float xSizeThreshold = 1100f;
	//maximum size on y and z axis before fail safe kicks in
	float ySizeThreshold = 1000f;

	float maxSize = 1100;
	
	private float startY;
	private float startSize;
	
	private Camera cam;
	private bool failSafeVictory;
	
	// Use this for initialization
	void Start () {
	
		cam = this.GetComponent<Camera>();
		startSize = cam.orthographicSize;
		startY = transform.position.y;
		failSafeVictory = false;
	
	}
	
	// Update is called once per frame
	void Update () {

		//do NOT preform extensive calculations in start, as AI get spawned off screen inside start
		float minX = Mathf.Infinity;
		float maxX = -Mathf.Infinity;
		float maxZ = -Mathf.Infinity;
		float minZ = Mathf.Infinity;

		float avgX = 0;
		float avgZ = 0;
		foreach(GameObject player in Globals.players)
		{
			avgX += player.transform.position.x;
			avgZ += player.transform.position.y;

			//get dist to fail safe
			if (player.transform.position.x < minX)
			 	minX = player.transform.position.x;
			if (player.transform.position.x > maxX)
				maxX = player.transform.position.x;
			if (player.transform.position.y > maxZ)
				maxZ = player.transform.position.y;
			if (player.transform.position.y < minZ)
				minZ = player.transform.position.y;

		}
		avgX /= Globals.players.Count;
		avgZ /= Globals.players.Count;
		
		//clamp the values if it goes too low or high
		if (avgZ < startY)
		{
			avgZ = startY;
		}
		
		if(avgZ > 2000)
		{
			avgZ = 2000;
		}
		
		if (avgX < -400)
		{
			avgX = -400;
		}
		
		if (avgX > 400)
		{
			avgX = 400;
		}


		//fail safe
		if (maxX - minX > xSizeThreshold || maxZ - minZ > ySizeThreshold)
		{		
			float effSizeX = maxX - minX - xSizeThreshold;
			float effSizeZ = maxZ - minZ - ySizeThreshold;
			
			float maxDist;
			if (effSizeX > effSizeZ)
				maxDist = effSizeX;
			else //set it to the larger of x and y
				maxDist = effSizeZ;

			float newCamSize = startSize;
			
			//increase camera size 0.05% per whole unit of distance
			while (maxDist > 0)
			{
				maxDist--;
				newCamSize *= 1.0005f;
			}
			
			if (newCamSize > maxSize)
				newCamSize = maxSize;
				
			//lerp to that
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, newCamSize, Time.deltaTime * 10.0f);

		}
		else
		{
			//lerp to that
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, startSize, Time.deltaTime * 30.0f);
		}

		Vector3 newPos = new Vector3(avgX, avgZ, transform.position.z);
		transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * 10.0f);
	
	}
}
