/*
 * Plays the final-hit camera effect. DoLastHit centres this object on the target, sets the main
 * camera's orthographic size to 300 and starts a shake. Update then re-centres on the target every
 * frame and adds the current shakeOrder offset, advancing to the next offset every shakeTime
 * seconds of real time. After the last offset it stops and gives InputHandlerArenaMenu to the
 * winner, or without one to the player numbered 1. While active it sets Globals.lastSpikeAudio to
 * pitch 0.4.
 */
using UnityEngine;
using System.Collections.Generic;

public class LastHit : MonoBehaviour {

	private float shakeTime = 0.2f;
	private GameObject target;
	private GameObject mainCamGO;
	private Camera GUICam;
	private enum LastHitEnum {ZOOM_IN, SHAKE, NONE};
	private LastHitEnum state;
	private List<Vector3> shakeOrder;
	float shakeTimer;
	private int shakePos;
	public bool didLastHit;

	void Start () {

		// Fifteen offsets in five groups of three, each a normal, hard then soft push in one
		// direction.
		float shake = 65f;
		float shakeHard = 90f;
		float shakeSoft = 35f;

		didLastHit = false;
		mainCamGO = GameObject.Find("Main Camera");
		GUICam = GameObject.Find("GUICam").GetComponent<Camera>();

		state = LastHitEnum.NONE;
		shakeOrder = new List<Vector3>();

		shakeOrder.Add(new Vector3(shake, 0, 0));
		shakeOrder.Add(new Vector3(shakeHard, 0, 0));
		shakeOrder.Add(new Vector3(shakeSoft, 0, 0));

		shakeOrder.Add(new Vector3(-shake, -shake, 0));
		shakeOrder.Add(new Vector3(-shakeHard, -shakeHard, 0));
		shakeOrder.Add(new Vector3(-shakeSoft, -shakeSoft, 0));

		shakeOrder.Add(new Vector3(shake, shake, 0));
		shakeOrder.Add(new Vector3(shakeHard, shakeHard, 0));
		shakeOrder.Add(new Vector3(shakeSoft, shakeSoft, 0));
		
		shakeOrder.Add(new Vector3(-shake, 0, 0));
		shakeOrder.Add(new Vector3(-shakeHard, 0, 0));
		shakeOrder.Add(new Vector3(-shakeSoft, 0, 0));

		shakeOrder.Add(new Vector3(shake, 0, 0));
		shakeOrder.Add(new Vector3(shakeHard, 0, 0));
		shakeOrder.Add(new Vector3(shakeSoft, 0, 0));



	}
	
	void Update () {

		if(state != LastHitEnum.NONE) {
			if(Globals.lastSpikeAudio != null) {
				Globals.lastSpikeAudio.pitch = 0.4f;
			}
			if(state == LastHitEnum.SHAKE){
				transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);

				// The size guard stops shakePos at Count. Indices 1 to 14 are each held 0.2
				// seconds, about 2.8 seconds in all.
				if(Time.realtimeSinceStartup - shakeTimer >= shakeTime && shakePos < shakeOrder.Count) {
					shakePos++;
					shakeTimer = Time.realtimeSinceStartup;
				}

				// At Count the last offset is applied once more and the effect ends; this script
				// no longer re-centres afterwards.
				if(shakePos == shakeOrder.Count){
					transform.position += shakeOrder[shakePos-1];
					state = LastHitEnum.NONE;

					if(Globals.winner != null){
						Globals.winner.AddComponent<InputHandlerArenaMenu>();
					}else{
						GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
						for(int i = 0; i < players.Length; i++){
							if(players[i].GetComponent<InputHandler>().playerNumber == 1){
								players[i].AddComponent<InputHandlerArenaMenu>();
								break;
							}
						}
					}

				}else{
					transform.position += shakeOrder[shakePos];
				}
			}else{
				//INIT SHAKE
				transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);

				mainCamGO.GetComponent<Camera>().orthographicSize = 200;
				state = LastHitEnum.SHAKE;
				shakeTimer = Time.realtimeSinceStartup - 2.0f*shakeTime;
				shakePos = 0;

			}
			
		}
	}

	public void DoLastHit(GameObject _target) {
		didLastHit = true;
		target = _target;

		state = LastHitEnum.ZOOM_IN;
		transform.position = new Vector3(target.transform.position.x, target.transform.position.y, transform.position.z);
		mainCamGO.GetComponent<Camera>().orthographicSize = 300;
		state = LastHitEnum.SHAKE;
		// Backdating by two shakeTimes makes the first Update step at once from 0 to 1. Calling
		// again restarts the shake on the new target.
		shakeTimer = Time.realtimeSinceStartup - 2.0f*shakeTime;
		shakePos = 0;

	}
}
