/*
 * Handles a player falling below the kill line in survival mode. Each frame it checks this
 * object's height. On a fall it marks a stock as spent through the GUI camera's Survival
 * component, clears any Spike, takes a life, and then either respawns the player or removes them
 * from Globals.players. When one player remains, it slows time, freezes that player, shows the
 * winner text and sets either Globals.winner or menu input.
 */
using UnityEngine;

public class SurvivalDeathHandler : MonoBehaviour {

	Camera GUICam;
	GameObject mainCamGO;

	float deathLine = -500;
	bool didVictory;
	void Start () {
		didVictory = false;
		GUICam = GameObject.Find("GUICam").GetComponent<Camera>();
		mainCamGO = GameObject.Find("Main Camera");
	}
	
	// Update is called once per frame
	void Update () {
		if (transform.position.y < deathLine)
		{
			bool isSpike = false;

			Debug.Log(Time.time + " Player " + GetComponent<InputHandler>().playerNumber + " Died");

			// Runs before the decrement, so the slot index equals the lives left after this death;
			// playerNumber starts at 1, hence the minus one.
			GUICam.gameObject.GetComponent<Survival>().UpdateStockIcons(GetComponent<InputHandler>().playerNumber - 1, GetComponent<PlayerData>().lives - 1);
			Time.timeScale = 1.0f;

			// isSpike records that a spike caused this death, because the component is gone by the
			// time the elimination branch picks how to declare the winner.
			if (GetComponent<Spike>() != null)
			{
				isSpike = true;
				DestroyImmediate(GetComponent<Spike>());
			}
			GetComponent<PlayerData>().lives--;


			AI aiScript = GetComponent<AI>();
			if (aiScript != null)
			{
				aiScript.DeactivateAI();
			}

			mainCamGO.GetComponent<Crumbler>().ResetTimer();
			// survival
			if (GetComponent<PlayerData>().lives > 0)
			{
				GetComponent<Invuln>().SetInvuln();
				GetComponent<InputHandler>().isEnabled = true;
				GetComponent<Fall>().enabled = true;
				// The respawn x grows by 200 per player number; for example, player 2 lands at
				// resetPosition plus 400 on x.
				if (Globals.playerCount == 2)
					transform.position = Globals.resetPosition + new Vector3(GetComponent<InputHandler>().playerNumber * 200, 0, 0);
				else
					transform.position = Globals.resetPosition + new Vector3(GetComponent<InputHandler>().playerNumber*200, 0, 0);
				GetComponent<PlayerData>().killCombo = 0;
				GetComponent<Jump>().ResetJumpCount();
				Destroy(GetComponent<PlayerData>().aura);
				GetComponent<PlayerData>().AddKilledCount();
				if (aiScript != null)
				{

					aiScript.ActivateAI();
				}
			}
			else
			{
				bool isFound = false;
				// Finds this player's index in Globals.players by playerNumber; the break leaves i
				// on the match.
				int i = -1;
				GetComponent<PlayerData>().DestroyPhilanthropist();
				foreach (GameObject g in Globals.players)
				{
					i++;
					if (g.GetComponent<InputHandler>().playerNumber == GetComponent<InputHandler>().playerNumber)
					{
						isFound = true;
						break;
					}
				}
				GetComponent<Fall>().enabled = false;
				// Parking the object far above the kill line keeps this Update from handling the
				// same player again.
				transform.position = new Vector3(0,50000,0);
				if (isFound)
					Globals.players.RemoveAt(i);

				if (gameObject.GetComponent<AI>() != null)
					DestroyImmediate(gameObject.GetComponent<AI>());

				if (Globals.players.Count == 1 && !didVictory)
				{
					didVictory = false;
					Time.timeScale = 0.0005f;
					Globals.players[0].GetComponent<Fall>().enabled = false;
					Globals.players[0].GetComponent<InputHandler>().isEnabled = false;

					// isAI is indexed from 0 by player number. If the survivor is an AI, its AI is
					// stopped, and player 1's object, found by tag, either becomes the winner or
					// gets menu input.
					if (Globals.isAI[Globals.players[0].GetComponent<InputHandler>().playerNumber - 1])
					{
						GameObject[] tmpPlayers = GameObject.FindGameObjectsWithTag("Player");
						Globals.players[0].GetComponent<AI>().DeactivateAI();
						for (int j = 0; j < tmpPlayers.Length; j++)
						{
							if (tmpPlayers[j].GetComponent<InputHandler>().playerNumber == 1)
							{
								if (isSpike)
									Globals.winner = tmpPlayers[j];
								else
									tmpPlayers[j].AddComponent<InputHandlerArenaMenu>();
								break;
							}
						}
					}
					else if (isSpike)
					{
						Globals.winner = Globals.players[0];
					}	
					else
					{
						Globals.players[0].AddComponent<InputHandlerArenaMenu>();
					}
					if (GameObject.Find("VictoryText") == null)
					{
						GameObject vT = Utility.CreateTextObject(Resources.Load("Fonts/origami") as Font,
																 Resources.Load("Fonts/origami_mat_red") as Material);
						vT.name = "VictoryText";

						TextMesh tM = vT.GetComponent<TextMesh>();
						tM.text = "Player " + Globals.players[0].GetComponent<InputHandler>().playerNumber + " Wins!";
						tM.anchor = TextAnchor.MiddleCenter;
						vT.transform.position = GUICam.transform.position + new Vector3(0, 300, 10);
						vT.transform.localScale = new Vector3(10,10,10);
					}
				}

				GetComponent<InputHandler>().isEnabled = false;
			}

			// Runs after both the respawn branch and the elimination branch.
			GetComponent<Meter>().CancelUseMeter();
			GetComponent<Fall>().StopFall();
			GetComponent<Fall>().enabled = false;
		}
	}
}
