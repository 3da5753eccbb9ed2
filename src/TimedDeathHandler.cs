/*
 * Handles a player falling below the kill line in timed mode, where there are no lives. On a fall
 * it credits any spiker with a kill on the GUI camera's TimedArena display. It then always
 * respawns the player with invulnerability and resets jump count, combo and aura.
 */
using UnityEngine;

public class TimedDeathHandler : MonoBehaviour {

	Camera GUICam;

	float deathLine = -500;
	void Start () {
		GUICam = GameObject.Find("GUICam").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.y < deathLine)
		{
			Debug.Log(Time.time + " Player " + GetComponent<InputHandler>().playerNumber + " Died");
			if (GetComponent<Spike>() != null)
			{
				// The kill count is passed with a player index that starts at 0, one less than
				// playerNumber.
				GameObject spiker = GetComponent<Spike>().spiker;
				spiker.GetComponent<PlayerData>().kills++;
				GUICam.gameObject.GetComponent<TimedArena>().UpdateKillCount(spiker.GetComponent<InputHandler>().playerNumber - 1, spiker.GetComponent<PlayerData>().kills);
			}

			Time.timeScale = 1.0f;
			DestroyImmediate(GetComponent<Spike>());
			AI aiScript = GetComponent<AI>();
			if (aiScript != null)
			{
				aiScript.DeactivateAI();
			}

			GameObject.Find("Main Camera").GetComponent<Crumbler>().ResetTimer();
			GetComponent<Invuln>().SetInvuln();
			GetComponent<InputHandler>().isEnabled = true;
			GetComponent<Fall>().enabled = true;
			GetComponent<PlayerData>().AddKilledCount();
			// The respawn x is resetPosition plus 200 per player number, so players 1 and 2 land
			// 200 apart.
			if (Globals.playerCount == 2)
				transform.position = Globals.resetPosition + new Vector3(GetComponent<InputHandler>().playerNumber * 200, 0, 0);
			else
				transform.position = Globals.resetPosition + new Vector3(GetComponent<InputHandler>().playerNumber*200, 0, 0);
			GetComponent<PlayerData>().killCombo = 0;
			GetComponent<Jump>().ResetJumpCount();
			Destroy(GetComponent<PlayerData>().aura);
			if (aiScript != null)
			{
				aiScript.ActivateAI();
			}
			// These steps run after the respawn steps, on every fall.
			GetComponent<Meter>().CancelUseMeter();
			GetComponent<Fall>().StopFall();
			GetComponent<Fall>().enabled = false;
		}
	}
}
