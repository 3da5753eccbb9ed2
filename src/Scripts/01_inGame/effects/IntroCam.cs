/*
 * Runs an opening camera tour in which the camera visits each player in Globals.players order.
 * Players, and below hard difficulty their jump UIs, start hidden, and each is revealed with four
 * smoke puffs and a spike sound. Update steps through beginPan, reposition and resizeCam: it
 * follows player 0 until the camera settles, then holds on each player for moveTime seconds and
 * glides to the next. After the last player it re-enables CameraMover, spawns ready text carrying
 * ArenaStarter and removes itself.
 */
using UnityEngine;

public class IntroCam : MonoBehaviour {

	private float moveTime = 1;
	private int curPlayerIdx;
	private float moveTimer;

	private float repositionSpeed = 1000f;
	private float resizeCamSpeed = 800f;

	private float orthographicSize;
	private Camera cam;
	private bool didInit;
	private bool reposition;
	private bool resizeCam;

	private Vector3 lastPos;
	private bool beginPan;

	//sound
	private AudioClip jumpSound; AudioSource spikeAudioSource;

	// Use this for initialization
	void Start () {
		beginPan = false;
		// A far-off value makes the first settle check in Update fail, so the camera first snaps
		// to player 0.
		lastPos = new Vector3(10000,10000,10000);
		reposition = false;
		didInit = false;
		resizeCam = false;

		for(int i = 0; i < Globals.players.Count; i++){
			Globals.players[i].renderer.enabled = false;
			if(Globals.difficulty != Globals.DifficultyEnum.DIFFICULTY_HARD){
				Globals.jumpUIs[i].renderer.enabled = false;
			}
		}

		//load sound
		jumpSound = Resources.Load("Audio/spike") as AudioClip;
		// The sound sits on its own new GameObject, so it is not removed when ResetCam destroys
		// this component.
		GameObject soundGameObject = new GameObject();
		soundGameObject.name = "intro sound";
		spikeAudioSource = soundGameObject.AddComponent<AudioSource>();
		spikeAudioSource.clip = jumpSound;
		spikeAudioSource.loop = false;
		spikeAudioSource.playOnAwake = false;
		spikeAudioSource.maxDistance = 10000f;
		spikeAudioSource.minDistance = 0f;
		spikeAudioSource.rolloffMode = AudioRolloffMode.Linear;
		spikeAudioSource.spread = 360f;
	}

	/// <summary>
	/// Runs on the first Update instead of in Start. It disables CameraMover so only this script
	/// moves the camera, zooms the orthographic size to 200 and centres on player 0.
	/// </summary>
	void DoInit(){
		GetComponent<CameraMover>().enabled = false;
		didInit = true;
		curPlayerIdx = 0;
		cam = GetComponent<Camera>();
		orthographicSize = cam.orthographicSize;
		cam.orthographicSize = 200f;
		transform.position = new Vector3(Globals.players[curPlayerIdx].transform.position.x, Globals.players[curPlayerIdx].transform.position.y, transform.position.z);

		// With two combatants the glide is three times faster, 3000 units per second instead of
		// 1000.
		if(Globals.playerCount + Globals.aiCount == 2){
			repositionSpeed*=3;
		}
	}

	void ShowPlayer(){
		// The puffs form a pinwheel around the player. Each sits 70 units along its direction and
		// 20 to one side, and all are shifted 50 down; the upward puff starts at (-20, 20) from
		// the player.
		float mag = 70;
		float small = 20;
		float vertOffset = -50;

		Globals.players[curPlayerIdx].renderer.enabled = true;
		if(Globals.difficulty != Globals.DifficultyEnum.DIFFICULTY_HARD){
			Globals.jumpUIs[curPlayerIdx].renderer.enabled = true;
		}

		Object smokeObj = Instantiate(Resources.Load("Prefabs/SmokeIntro"));
		GameObject go = smokeObj as GameObject;
		go.transform.position = Globals.players[curPlayerIdx].transform.position + new Vector3(-small,mag,-0.1f)+new Vector3(0,vertOffset,0);
		go.GetComponent<SmokeIntro>().dir = Vector3.up;

		smokeObj = Instantiate(Resources.Load("Prefabs/SmokeIntro"));
		go = smokeObj as GameObject;
		go.transform.position = Globals.players[curPlayerIdx].transform.position + new Vector3(small,-mag,-0.1f)+new Vector3(0,vertOffset,0);
		go.GetComponent<SmokeIntro>().dir = Vector3.down;
		
		smokeObj = Instantiate(Resources.Load("Prefabs/SmokeIntro"));
		go = smokeObj as GameObject;
		go.transform.position = Globals.players[curPlayerIdx].transform.position + new Vector3(mag,-small,-0.1f)+new Vector3(0,vertOffset,0);
		go.GetComponent<SmokeIntro>().dir = Vector3.right;
		
		smokeObj = Instantiate(Resources.Load("Prefabs/SmokeIntro"));
		go = smokeObj as GameObject;
		go.transform.position = Globals.players[curPlayerIdx].transform.position + new Vector3(-mag,small,-0.1f)+new Vector3(0,vertOffset,0);
		go.GetComponent<SmokeIntro>().dir = Vector3.left;

		Utility.PlaySFX(spikeAudioSource, 1f);
	}

	// Update is called once per frame
	void Update () {

		if(!didInit)
			DoInit();
		else{
			if(beginPan){
				// After moveTime seconds on a player, the index advances. Reaching the player
				// count ends the tour through resizeCam instead of revealing anyone.
				if(!resizeCam && !reposition && Time.time - moveTimer > moveTime) {
					//GO TO NEXT PLAYER
					reposition = true;
					curPlayerIdx++;
					if(curPlayerIdx == Globals.players.Count){

						//to go back and trigger start
						resizeCam = true;
						reposition = false;
					}else{
						ShowPlayer();
					}
					
					
				}else if(reposition){
					//move to player
					MoveToPlayer();
				}else if(!resizeCam){
					//update follow player
					transform.position = new Vector3(Globals.players[curPlayerIdx].transform.position.x, Globals.players[curPlayerIdx].transform.position.y, transform.position.z);
				}else if(resizeCam){
					//resize cam
					ResetCam();
				}
			}else if(Mathf.Abs(Vector3.Distance(transform.position, lastPos)) < 10){
				// The camera counts as settled once it moved under 10 units since the previous
				// frame; the first player is then revealed and its hold timer started.
				beginPan = true;
				ShowPlayer();
				moveTimer = Time.time;
			}else{
				// Until then it stores this frame's position and snaps to player 0 again, so the
				// check passes once player 0 moves under 10 units per frame.
				lastPos = transform.position;
				transform.position = new Vector3(Globals.players[curPlayerIdx].transform.position.x, Globals.players[curPlayerIdx].transform.position.y, transform.position.z);
				
			}
		
	 	}
	}

	/// <summary>
	/// Destroy takes effect after this frame's update, so the lines below still run.
	/// </summary>
	void ResetCam(){
		Destroy(this);
		GetComponent<CameraMover>().enabled = true;

		GameObject readyText = Utility.CreateTextObject(Resources.Load("Fonts/origami") as Font, Resources.Load("Fonts/origami_mat") as Material);
		readyText.renderer.material.color = Color.red;
		readyText.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		readyText.AddComponent<ArenaStarter>();
		readyText.transform.position = GameObject.Find("GUICam").transform.position + new Vector3(0,0,10);
	}

	/// <summary>
	/// Steps toward the player at repositionSpeed per second using deltaTime. Within 20 units it
	/// snaps onto the player and restarts the hold timer, which returns Update to following.
	/// </summary>
	void MoveToPlayer(){
		Vector2 camPos = new Vector2(transform.position.x, transform.position.y);
		Vector2 playerPos = new Vector2(Globals.players[curPlayerIdx].transform.position.x, Globals.players[curPlayerIdx].transform.position.y);
		if(Mathf.Abs(Vector2.Distance(camPos, playerPos)) > 20) {
			//do move to player
			Vector2 dirVec = playerPos - camPos;
			dirVec.Normalize();
			Vector3 dirVec3 = new Vector3(dirVec.x, dirVec.y, 0);
			transform.position += dirVec3 * Time.deltaTime * repositionSpeed;
		}else{
			transform.position = new Vector3(Globals.players[curPlayerIdx].transform.position.x, Globals.players[curPlayerIdx].transform.position.y, transform.position.z);
			moveTimer = Time.time;
			reposition = false;
		}
	}

}
