/*
 * Shows an edge-of-screen icon for each player the camera cannot see, and removes it once the
 * player is visible again, has a Spike component or has no lives left. LateUpdate builds each icon
 * from a shared background prefab and a per-character foreground prefab. Every frame,
 * UpdateBorderPosition pins the icon inside the nearest screen edge and eases it along that edge
 * toward the player, and FacePlayer turns it to point at the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowDisplayer : MonoBehaviour {

	private float chaseSpeed = 3.0f;

	private List<GameObject> icons;
	private Camera mainCam;
	/// <summary>
	/// Shared placeholder for empty slots; a slot counts as empty when its object is named "null",
	/// so a real icon must never get that name.
	/// </summary>
	private GameObject nullGo;

	// Use this for initialization
	void Start () {
		icons = new List<GameObject>();
		nullGo = new GameObject();
		nullGo.name = "null";

		// One slot per human and AI player, so playerNumber must run from 1 up to this total or
		// the index in LateUpdate goes out of range.
		for(int i = 0; i < (Globals.playerCount+Globals.aiCount); i++)
		  icons.Add(nullGo);

		mainCam = GetComponent<Camera>();

		// On hard difficulty the component removes itself, so no icons are ever shown.
		if(Globals.difficulty == Globals.DifficultyEnum.DIFFICULTY_HARD){
			Destroy(this);
		}
	}
	
	void LateUpdate () {

		if(!GetComponent<CameraMover>().enabled) // in pause or zoom out mode
			return;
		
		foreach(GameObject player in Globals.players){

			int idx = player.GetComponent<InputHandler>().playerNumber - 1;

			if(!player.renderer.IsVisibleFrom(mainCam)){
				if(icons[idx].name.Equals("null") && player.GetComponent<Spike>() == null){

					// The character type is the name up to its first '(', so "X(Clone)" loads
					// "Prefabs/Characters/XTrailer".
					string type = player.name.Substring(0, player.name.IndexOf('('));

					Object followerObjBG = Instantiate(Resources.Load("Prefabs/Characters/follower"));
					GameObject followerGoBG = followerObjBG as GameObject;
					
					Object followerObjFG = Instantiate(Resources.Load("Prefabs/Characters/"+type+"Trailer"));
					GameObject followerGoFG = followerObjFG as GameObject;

					GameObject followerGo = new GameObject();
					followerGo.transform.position = new Vector3(0,0,0);
					followerGo.name = "follower"+(idx+1);

					followerGoBG.name = "followerBG";
					followerGoBG.transform.parent = followerGo.transform;
					followerGoBG.transform.position = new Vector3(0,0,0);
					

					// The foreground sits 0.001 lower in z than the background; it is shrunk and
					// shifted after parenting.
					followerGoFG.transform.position = new Vector3(0,0,-0.001f);
					followerGoFG.transform.localScale *= 0.3f;
					followerGoFG.transform.parent = followerGo.transform;
					followerGoFG.transform.position += new Vector3(0,-46.57684f,0);
					followerGoFG.name = "followerFG";


					icons[idx] = followerGo;
					
					// Starting at the player's position means UpdateBorderPosition only has to
					// clamp the axis that crossed the edge.
					followerGo.transform.position = player.transform.position+new Vector3(0,0,0.001f);
					UpdateBorderPosition(followerGo, player, idx);

					FacePlayer(followerGoBG, player, followerGoFG);
				}else{


					//preexisting case
					if(!icons[idx].name.Equals("null")){
						// Players with a Spike or no lives left lose their icon, and the slot is
						// freed.
						if(player.GetComponent<Spike>() != null || player.GetComponent<PlayerData>().lives <= 0){
							GameObject old = icons[idx];
							DestroyImmediate(old);
							icons[idx] = nullGo;
							continue;
						}
					}
					if(!icons[idx].name.Equals("null")) {

						if(player.GetComponent<Spike>() != null){
							GameObject old = icons[idx];
							DestroyImmediate(old);
							icons[idx] = nullGo;
							continue;
						}

						UpdateBorderPosition(icons[idx], player, idx);
						FacePlayer(icons[idx].transform.FindChild("followerBG").gameObject, player, icons[idx].transform.FindChild("followerFG").gameObject);
					}
				}
			}else{
				if(!icons[idx].name.Equals("null")){

					GameObject old = icons[idx];
					DestroyImmediate(old);
					icons[idx] = nullGo;
				}
			}
		}
	}

	private void UpdateBorderPosition(GameObject follower, GameObject player, int idx){

		float pos = 0;

		// Sides are tested left, right, above, below, and the first match wins, so a player off a
		// corner is tracked on the left or right edge. The icon sits one background width or
		// height inside that edge.
		if(IsLeftOfCamera(player, ref pos)){
			follower.transform.position = new Vector3(pos+follower.transform.FindChild("followerBG").gameObject.renderer.bounds.size.x, follower.transform.position.y, follower.transform.position.z);
			ChaseVertical(follower, player, idx);
		}
		
		else if(IsRightOfCamera(player, ref pos)){
			follower.transform.position = new Vector3(pos-follower.transform.FindChild("followerBG").gameObject.renderer.bounds.size.x, follower.transform.position.y, follower.transform.position.z);
			ChaseVertical(follower, player, idx);
		}
		
		else if(IsAboveCamera(player, ref pos)){
			follower.transform.position = new Vector3(follower.transform.position.x, pos-follower.transform.FindChild("followerBG").gameObject.renderer.bounds.size.y, follower.transform.position.z);
			ChaseHorizontal(follower, player, idx);
		}
		
		else if(IsBelowCamera(player, ref pos)){
			follower.transform.position = new Vector3(follower.transform.position.x, pos+follower.transform.FindChild("followerBG").gameObject.renderer.bounds.size.y, follower.transform.position.z);
			ChaseHorizontal(follower, player, idx);
		}
	}

	private void ChaseHorizontal(GameObject follower, GameObject player, int idx){
		float dist = player.transform.position.x-follower.transform.position.x;

		// Lerp(a, a+dist, t) is a + dist*t; with t = deltaTime*3 at 60 fps, the icon closes 5% of
		// the gap per frame. Because Lerp clamps t at 1, a frame of a third of a second or more
		// snaps it level with the player.
		follower.transform.position = 
			new Vector3(
				Mathf.Lerp(follower.transform.position.x, follower.transform.position.x+dist, Time.deltaTime*chaseSpeed)
				, follower.transform.position.y, follower.transform.position.z);
	}
	private void ChaseVertical(GameObject follower, GameObject player, int idx){
		float dist = player.transform.position.y-follower.transform.position.y;

		follower.transform.position = 
			new Vector3(
				follower.transform.position.x
				, Mathf.Lerp(follower.transform.position.y, follower.transform.position.y+dist, Time.deltaTime*chaseSpeed), follower.transform.position.z);
	}

	private bool IsAboveCamera(GameObject player, ref float pos){
		// Using the player's depth maps the viewport point to the screen edge at that depth; pos
		// receives the edge coordinate whether or not the test passes.
		float zDist = player.transform.position.z - mainCam.transform.position.z;
		pos = mainCam.ViewportToWorldPoint(new Vector3(0,1,zDist)).y;
		return player.transform.position.y > pos;
	}
	private bool IsBelowCamera(GameObject player, ref float pos){
		float zDist = player.transform.position.z - mainCam.transform.position.z;
		pos = mainCam.ViewportToWorldPoint(new Vector3(0,0,zDist)).y;
		return player.transform.position.y < pos;
	}
	private bool IsLeftOfCamera(GameObject player, ref float pos){
		float zDist = player.transform.position.z - mainCam.transform.position.z;
		pos = mainCam.ViewportToWorldPoint(new Vector3(0,0,zDist)).x;
		return player.transform.position.x < pos;
	}
	private bool IsRightOfCamera(GameObject player, ref float pos){
		float zDist = player.transform.position.z - mainCam.transform.position.z;
		pos = mainCam.ViewportToWorldPoint(new Vector3(1,0,zDist)).x;
		return player.transform.position.x > pos;
	}

	/// <summary>
	/// Points the background at the player, using Vector3.back as up plus a 90-degree turn, then
	/// orbits the foreground around the icon's centre by the same change in angle.
	/// </summary>
	void FacePlayer(GameObject followerBG, GameObject player, GameObject followerFG) {
		var lookPos = player.transform.position - followerBG.transform.position;
		var oldQ = new Quaternion(followerBG.transform.rotation.x, followerBG.transform.rotation.y, followerBG.transform.rotation.z, followerBG.transform.rotation.w);
		
		followerBG.transform.rotation = Quaternion.LookRotation(lookPos, Vector3.back);
		followerBG.transform.Rotate (Vector3.up, 90);

		Vector3 oldDir = Quaternion.identity * oldQ * Vector3.forward;
		Vector3 newDir = Quaternion.identity * followerBG.transform.rotation * Vector3.forward;
		
		float oldAngle = Mathf.Atan2 (oldDir.x, oldDir.y) * Mathf.Rad2Deg;
		float newAngle = Mathf.Atan2 (newDir.x, newDir.y) * Mathf.Rad2Deg;
		
		// Angles are measured in the XY plane from +y; DeltaAngle gives the signed shortest turn,
		// so going from 10 to 350 degrees yields -20.
		float offsetAngle = Mathf.DeltaAngle(oldAngle, newAngle);
		
		followerFG.transform.RotateAround (followerFG.transform.parent.position, Vector3.back * 1.0f, offsetAngle);

	}
}
